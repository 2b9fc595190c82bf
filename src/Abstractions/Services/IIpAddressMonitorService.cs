/*
 * Exposes the current IP result and a parameterless Init.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    using Dordenor.Sdk.Abstractions.Data;

    public interface IIpAddressMonitorService
    {
        CheckMyIpResult CurrentIp { get; }

        void Init();
    }
}
