namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using Dordenor.Sdk.Abstractions.Data;
    using Dordenor.Sdk.Abstractions.Services;

    /// <summary>
    /// Validity of the session token. The sign-in stand-in (DummyUserManager) stores no token, so it
    /// is never valid.
    /// </summary>
    public class TokenManager : ITokenManager
    {
        public TokenValidity TokenValidity { get; } = TokenValidity.NotValid;
    }
}
