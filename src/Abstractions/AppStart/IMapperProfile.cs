/*
 * Declares a single parameterless Configure method that returns nothing.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    public interface IMapperProfile
    {
        void Configure();
    }
}
