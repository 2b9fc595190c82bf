/*
 * Implements ILiveSearchConfiguration without declaring any members of its own.
 */
namespace Dordenor.Sdk.Portable.Services.Implementations
{
    using Dordenor.Sdk.Abstractions.Services;

    public class LiveSearchConfiguration : ILiveSearchConfiguration
    {
    }
}
