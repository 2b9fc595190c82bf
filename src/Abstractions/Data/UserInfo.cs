/*
 * Holds one user id string; IUserManager exposes it and an IObservable of it.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public class UserInfo
    {
        public string UserId { get; set; }
    }
}
