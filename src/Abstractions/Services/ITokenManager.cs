/*
 * Exposes a read-only TokenValidity, either NotValid or Valid.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using Dordenor.Sdk.Abstractions.Data;

    public interface ITokenManager
    {
        TokenValidity TokenValidity { get; }
    }
}
