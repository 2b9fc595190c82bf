/*
 * Keeps a registry of error definitions keyed by enum code and hands out clones of them. It falls
 * back to a clone of a NotSpecified definition when a code or filter finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dordenor.Sdk.Abstractions.Data;
using Dordenor.Sdk.Abstractions.Definitions;
using Dordenor.Sdk.Abstractions.Services;

namespace Dordenor.Sdk.Portable.Services.Implementations
{
  public class ErrorsManager : IErrorsManager
  {
    private Dictionary<Enum, ErrorDefinition> errorDefinitions = new Dictionary<Enum, ErrorDefinition>();
    private ErrorDefinition unknownErrorDefinition = new ErrorDefinition(DordenorSdkErrorCode.NotSpecified, "sdk.unhandledException");

    public ErrorDefinition GetErrorDefinition(Enum code)
    {
      // Checking null first keeps a null key away from TryGetValue, which would throw on it.
      if (code == null || code.Equals(DordenorSdkErrorCode.NotSpecified))
        return unknownErrorDefinition.Clone();

      if (!errorDefinitions.TryGetValue(code, out ErrorDefinition errorDefinition))
        errorDefinition = unknownErrorDefinition;

      return errorDefinition?.Clone();
    }

    public ErrorDefinition GetErrorDefinition(Func<ErrorDefinition, bool> filter)
    {
      // Dictionary order is unspecified, so when several definitions match, this class does not
      // define which one is returned.
      return (errorDefinitions.Values.FirstOrDefault(filter) ?? unknownErrorDefinition).Clone();
    }

    public void RegisterErrors(IEnumerable<ErrorDefinition> errorDefinitions)
    {
      foreach (var ed in errorDefinitions)
      {
        // The indexer replaces an earlier definition with the same code instead of throwing on
        // duplicates.
        this.errorDefinitions[ed.Code] = ed;
      }
    }
  }
}
