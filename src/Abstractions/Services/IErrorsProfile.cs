/*
 * Supplies a sequence of ErrorDefinition, the type that IErrorsManager.RegisterErrors takes.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Collections.Generic;

    using Dordenor.Sdk.Abstractions.Definitions;

    public interface IErrorsProfile
    {
        IEnumerable<ErrorDefinition> LoadErrorDefinitions();
    }
}
