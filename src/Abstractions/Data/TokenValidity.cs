/*
 * NotValid is 0, so an unset TokenValidity reads as NotValid.
 */
namespace Dordenor.Sdk.Abstractions.Data
{
    public enum TokenValidity
    {
        NotValid,
        Valid
    }
}
