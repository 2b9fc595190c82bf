/*
 * Holds a CheckVersionAction, which reads AllowToContinue until it is set.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    public class CheckVersionData
    {
        public CheckVersionAction Action { get; set; }
    }
}
