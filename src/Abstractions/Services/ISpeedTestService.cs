/*
 * A parameterless call that returns a SpeedTestInfo asynchronously.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Models;

    public interface ISpeedTestService
    {
        Task<SpeedTestInfo> MeasureConnectionSpeedAsync();
    }
}
