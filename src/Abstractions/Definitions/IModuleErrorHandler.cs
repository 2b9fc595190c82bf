/*
 * Takes an ErrorDefinition and the raw exception object, returning a Task.
 */
namespace Dordenor.Sdk.Abstractions.Definitions
{
    using System.Threading.Tasks;

    public interface IModuleErrorHandler
    {
        Task HandleAsync(ErrorDefinition errorDefinition, object exception);
    }
}
