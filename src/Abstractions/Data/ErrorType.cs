/*
 * Sdk is value 0, the default and IErrorHandler.HandleAsync's default argument.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public enum ErrorType
    {
        Sdk,
        Backend,
        Native
    }
}
