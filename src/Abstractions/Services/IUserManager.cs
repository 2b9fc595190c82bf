/*
 * Declares one user's session. UserInfo and UserProfile are settable, and four IObservable streams
 * carry RegisterResponse, GetProfileResponse, UserInfo and bool values. IsLoggedIn and IsLogged
 * are separate read-only flags. Authenticate, log in again and register return bool results
 * asynchronously. Fetching the profile, logging out and updating the password return a plain Task,
 * and handling an expired session returns nothing.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Dordenor.Go.Contracts.Messages;
    using Dordenor.Sdk.Abstractions.Data;

    public interface IUserManager
    {
        UserInfo UserInfo { get; set; }

        GetProfileResponse UserProfile { get; set; }

        IObservable<RegisterResponse> WhenRegistrationCompleted { get; }

        IObservable<GetProfileResponse> WhenUserProfileReady { get; }

        IObservable<UserInfo> WhenUserStateChanged { get; }

        IObservable<bool> WhenUserLoggedOut { get; }

        bool IsLoggedIn { get; }

        bool IsLogged { get; }

        Task GetUserProfileAsync();

        Task<bool> AuthenticateAsync(string login, string password, Dictionary<string, string> additionalInfo, bool saveCredentials);

        Task<bool> LogInAgainAsync();

        Task LogoutAsync();

        Task<bool> RegisterAsync(string email, string password, Dictionary<string, bool> agreements);

        Task UpdateUserPasswordAsync(string password);

        void HandleExpiredSession();
    }
}
