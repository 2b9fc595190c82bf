namespace Example
{
    using Autofac;
    using Dordenor.Sdk.Abstractions.Services;
    using Dordenor.Sdk.Portable.AppStart;

    /// <summary>
    /// The host's part: the services that a platform app implements, here for a console.
    /// </summary>
    public class ExampleModule : StartupModule
    {
        public override string ModuleName => "Example";

        protected override void RegisterServices(ContainerBuilder builder)
        {
            builder.RegisterType<ConsoleAlertService>().As<IAlertService>().SingleInstance();
            builder.RegisterType<ConsoleDevicePlatform>().As<IDevicePlatform>().SingleInstance();
            builder.RegisterType<ConsoleLocalizationService>().As<ILocalizationService>().SingleInstance();
            builder.RegisterType<ConsoleDeviceInfo>().As<IExtendedDeviceInfo>().SingleInstance();
        }
    }
}
