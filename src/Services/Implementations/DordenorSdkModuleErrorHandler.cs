/*
 * Reports an error through IAlertService as a dialog whose texts all come from IStringsService.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Definitions;
    using Dordenor.Sdk.Abstractions.Services;

    /// <summary>
    /// Shows the message of an SDK error definition to the user.
    /// </summary>
    public class DordenorSdkModuleErrorHandler : IModuleErrorHandler
    {
        private readonly IAlertService alertService;
        private readonly IStringsService stringsService;

        public DordenorSdkModuleErrorHandler(IAlertService alertService, IStringsService stringsService)
        {
            this.alertService = alertService;
            this.stringsService = stringsService;
        }

        public Task HandleAsync(ErrorDefinition errorDefinition, object exception)
        {
            // The title is empty. The message is the definition's MessageKey formatted by the
            // strings service, and the button shows the sdk.ok text. The returned task completes
            // when the alert service's task does.
            return this.alertService.DisplayAlertAsync(string.Empty, this.stringsService.Format(errorDefinition.MessageKey), this.stringsService.Format("sdk.ok"));
        }
    }
}
