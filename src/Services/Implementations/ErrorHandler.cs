/*
 * Resolves an error, given as an enum code, a backend code string or a native code string, to a
 * definition from the errors manager. The definition is then sent to a module handler chosen by
 * the enum type of its code. Each entry point sets the error type on the returned definition, plus
 * extra data or a log id when given. When the lookup yields the NotSpecified definition, the error
 * goes to the unknown-error path instead. That path reports a fatal event to Sentry and then shows
 * an alert whose localized text names the numeric code.
 */
using System;
using System.Threading.Tasks;
using Autofac.Features.Indexed;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Definitions;
using Dordenor.Sdk.Abstractions.Services;
using Dordenor.Sdk.Portable.Extensions;
using Dordenor.Sdk.Portable.Sentry.Data;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
  public class ErrorHandler : IErrorHandler
  {
    private readonly IErrorsManager errorsManager;
    /// <summary>
    /// Keyed by enum type, so one handler serves every code of the same enum.
    /// </summary>
    private readonly IIndex<Type, IModuleErrorHandler> moduleErrorHandlers;
    private readonly IAlertService alertService;
    private readonly IStringsService stringsService;

    public ErrorHandler(
        IErrorsManager errorsManager,
        IIndex<Type, IModuleErrorHandler> moduleErrorHandlers,
        IAlertService alertService,
        IStringsService stringsService)
    {
      this.errorsManager = errorsManager;
      this.moduleErrorHandlers = moduleErrorHandlers;
      this.alertService = alertService;
      this.stringsService = stringsService;
    }

    /// <summary>
    /// Forwards with null additional data, which leaves the definition's own AdditionalData
    /// untouched.
    /// </summary>
    public Task HandleAsync(Enum code, object exception, ErrorType errorType = ErrorType.Sdk)
    {
      return HandleAsync(code, exception, null, errorType);
    }

    public Task HandleAsync(Enum code, object exception, object additionalData, ErrorType errorType = ErrorType.Sdk)
    {
      // With ErrorsManager this is a clone, so the assignments below do not change the registered
      // definition.
      ErrorDefinition errorDefinition = errorsManager.GetErrorDefinition(code);

      if (additionalData != null)
        errorDefinition.AdditionalData = additionalData;
      // Sdk is the parameter default, so it never overrides the stored type; any other value does.
      if (errorType != ErrorType.Sdk)
        errorDefinition.ErrorType = errorType;

      // An unregistered code falls back to NotSpecified; the caller's code, not the fallback's, is
      // passed on, so an unregistered member with value 42 shows as "42" in the alert.
      if (errorDefinition.Code.Equals(DordenorSdkErrorCode.NotSpecified))
        return HandleUnknownErrorAsync(code, exception);

      return HandleAsync(errorDefinition, exception);
    }

    protected virtual async Task HandleAsync(ErrorDefinition errorDefinition, object exception)
    {
      // If no handler is registered for that enum type, nothing further happens with the error.
      if (moduleErrorHandlers.TryGetValue(errorDefinition.Code.GetType(), out IModuleErrorHandler handler))
      {
        await (handler?.HandleAsync(errorDefinition, exception));
      }
    }

    public Task HandleBackendErrorAsync(string backendCode, object exception, string logId)
    {
      return HandleBackendErrorAsync(backendCode, exception, logId, null);
    }

    public Task HandleBackendErrorAsync(string backendCode, object exception, string logId, object additionalData)
    {
      // Matched on BackendCode; the first matching registered definition is used.
      ErrorDefinition errorDefinition = errorsManager.GetErrorDefinition(ed => ed.BackendCode == backendCode);
      errorDefinition.LogId = logId;
      errorDefinition.ErrorType = ErrorType.Backend;

      if (additionalData != null)
        errorDefinition.AdditionalData = additionalData;

      if (errorDefinition.Code.Equals(DordenorSdkErrorCode.NotSpecified))
        return HandleUnknownErrorAsync(errorDefinition.Code, backendCode, exception, logId);

      return HandleAsync(errorDefinition, exception);
    }

    public Task HandleNativeErrorAsync(string nativeCode, object exception)
    {
      return HandleNativeErrorAsync(nativeCode, exception, null);
    }

    public Task HandleNativeErrorAsync(string nativeCode, object exception, object additionalData)
    {
      // A native string matches a definition through either its Android or its iOS code.
      ErrorDefinition errorDefinition = errorsManager.GetErrorDefinition(ed => ed.AndroidNativeCode == nativeCode || ed.IosNativeCode == nativeCode);
      errorDefinition.ErrorType = ErrorType.Native;

      if (additionalData != null)
        errorDefinition.AdditionalData = additionalData;

      if (errorDefinition.Code.Equals(DordenorSdkErrorCode.NotSpecified))
        return HandleUnknownErrorAsync(errorDefinition.Code, nativeCode, exception);

      return HandleAsync(errorDefinition, exception);
    }

    protected virtual async Task HandleUnknownErrorAsync(string errorCode, string originalCode, object exception, string logId = null)
    {
      // The Sentry report is awaited before the alert is shown.
      await LogToSentryAsync(errorCode, originalCode, exception, logId);

      string message;
      // A null or empty log id selects the message without it; otherwise both code and log id are
      // formatted in.
      if (string.IsNullOrEmpty(logId))
      {
        message = stringsService.Format("sdk.unhandledException", new { errorCode });
      }
      else
      {
        message = stringsService.Format("sdk.unhandledExceptionWithLogId", new { errorCode, logId });
      }

      // Empty title; the button text is the localized sdk.ok string.
      await alertService.DisplayAlertAsync(string.Empty, message, stringsService.Format("sdk.ok"));
    }

    protected virtual Task HandleUnknownErrorAsync(string errorCode, object exception, string logId = null)
    {
      return HandleUnknownErrorAsync(errorCode, null, exception, logId);
    }

    protected virtual Task HandleUnknownErrorAsync(Enum errorCode, string originalCode, object exception, string logId = null)
    {
      // Convert.ToInt32 yields the enum's underlying number, so a member with value 3 becomes "3".
      return HandleUnknownErrorAsync(Convert.ToInt32(errorCode).ToString(), originalCode, exception, logId);
    }

    protected virtual Task HandleUnknownErrorAsync(Enum errorCode, object exception, string logId = null)
    {
      return HandleUnknownErrorAsync(Convert.ToInt32(errorCode).ToString(), null, exception, logId);
    }

    private async Task LogToSentryAsync(string errorCode, string originalCode, object exception, string logId)
    {
      // Anything that is not an Exception, including null, is wrapped in a new Exception that
      // records the original type name, or null when there was none.
      Exception ex = exception as Exception;
      if (ex == null)
      {
        ex = new Exception();
        ex.Data.Add("Original exception type", exception?.GetType().FullName);
      }
      // Set by key, so an exception reported a second time gets its values overwritten.
      ex.Data["Error code"] = errorCode;
      ex.Data["Original code"] = originalCode;

      if (logId != null)
        ex.Data["Log id"] = logId;

      // Unknown errors are always reported at Fatal level.
      await ex.SendToSentryAsync(ErrorLevel.Fatal);
    }
  }
}
