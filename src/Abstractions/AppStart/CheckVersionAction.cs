/*
 * An enum with a single value, AllowToContinue, which is also its default of 0.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    public enum CheckVersionAction
    {
        AllowToContinue
    }
}
