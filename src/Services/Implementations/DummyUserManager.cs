/*
 * Stands in for a user manager without any network. Authentication, re-login, logout, registration
 * and password update each wait 100 ms and report success, while login state is read only from the
 * token manager's validity. Registration and profile fetch push fresh empty responses through
 * subjects exposed as observables. The state-change and logout streams complete at once with no
 * values.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Dordenor.Go.Contracts.Messages;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
  public class DummyUserManager : IUserManager
  {
    private readonly ITokenManager tokenManager;

    /// <summary>
    /// Plain subjects do not replay, so a subscriber to WhenRegistrationCompleted or
    /// WhenUserProfileReady sees only values pushed after it subscribed.
    /// </summary>
    private readonly ISubject<RegisterResponse> whenRegistrationCompleted = new Subject<RegisterResponse>();
    private readonly ISubject<GetProfileResponse> whenUserProfileReady = new Subject<GetProfileResponse>();

    public DummyUserManager(ITokenManager tokenManager)
    {
      this.tokenManager = tokenManager;

      UserInfo = new UserInfo();
      UserProfile = new GetProfileResponse();
    }

    public UserInfo UserInfo { get; set; }

    public GetProfileResponse UserProfile { get; set; }


    /// <summary>
    /// AsObservable hides the subject, so callers can subscribe but cannot push values into it.
    /// </summary>
    public IObservable<RegisterResponse> WhenRegistrationCompleted { get { return whenRegistrationCompleted.AsObservable(); } }

    public IObservable<GetProfileResponse> WhenUserProfileReady { get { return whenUserProfileReady.AsObservable(); } }

    public IObservable<UserInfo> WhenUserStateChanged { get { return Observable.Empty<UserInfo>(); } }

    public IObservable<bool> WhenUserLoggedOut { get { return Observable.Empty<bool>(); } }

    /// <summary>
    /// There is no await in the body, so it runs synchronously: the profile is replaced by a new
    /// empty response and emitted before the returned task completes.
    /// </summary>
    public async Task GetUserProfileAsync()
    {
      UserProfile = new GetProfileResponse();
      whenUserProfileReady.OnNext(UserProfile);
    }

    /// <summary>
    /// True for any validity other than NotValid, so it follows the token manager and not calls to
    /// AuthenticateAsync or LogoutAsync here.
    /// </summary>
    public bool IsLoggedIn { get => this.tokenManager.TokenValidity != TokenValidity.NotValid;  }

    public bool IsLogged => IsLoggedIn;

    public async Task<bool> AuthenticateAsync(string login, string password, System.Collections.Generic.Dictionary<string, string> additionalInfo, bool saveCredentials)
    {
      await Task.Delay(100);
      return true;
    }

    public async Task<bool> LogInAgainAsync()
    {
      await Task.Delay(100);
      return true;
    }

    public async Task LogoutAsync()
    {
      await Task.Delay(100);
    }

    public async Task<bool> RegisterAsync(string email, string password, System.Collections.Generic.Dictionary<string, bool> agreements)
    {
      await Task.Delay(100);
      whenRegistrationCompleted.OnNext(new RegisterResponse());
      return true;
    }

    public async Task UpdateUserPasswordAsync(string password)
    {
      await Task.Delay(100);
    }

    public void HandleExpiredSession()
    {
    }
  }
}
