/*
 * An interface that declares no members, so it serves only as a type.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    public interface IParallelTaskService
    {
    }
}
