/*
 * Base for startup modules. When the module is added to a container builder, Load registers the
 * subclass assembly's controllers, its services and its mapper profiles, then idiom-specific
 * services chosen from the builder property "DeviceIdiom". The bootstrap also reads the module's
 * keys and string files and calls its start action.
 */
namespace Dordenor.Sdk.Portable.AppStart
{
    using System.Reflection;
    using System.Threading.Tasks;

    using Autofac;

    using Dordenor.Sdk.Abstractions.AppStart;
    using Dordenor.Sdk.Portable.Logging;

    public abstract class StartupModule : Autofac.Module, IStartupModule
    {
        public abstract string ModuleName { get; }

        /// <summary>
        /// Null unless overridden, and ConfigureModulesShared skips null values for both this and
        /// StringFilesDefinitions.
        /// </summary>
        public virtual string[] ConfigurationSettingsKeys { get; }

        public virtual Abstractions.Data.StringFileDefinition[] StringFilesDefinitions { get; }

        public virtual async Task OnModuleStartActionAsync(ILifetimeScope scope)
        {
            await Task.FromResult(0);
        }

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Idiom-specific services are registered last, so under Autofac's
            // last-registration-wins rule they replace common defaults for the same service.
            RegisterControllers(builder);
            RegisterServices(builder);

            RegisterMapperProfiles(builder);

            builder.Properties.TryGetValue("DeviceIdiom", out object deviceIdiom);

            // Requires the DeviceIdiom property to be present and not Unsupported. The null check
            // runs first, so the cast never receives null.
            Contract.Requires<System.ArgumentException>(
                deviceIdiom != null && ((Plugin.DeviceInfo.Abstractions.Idiom)deviceIdiom) != Plugin.DeviceInfo.Abstractions.Idiom.Unsupported,
                "Make sure that DeviceIdiom is properly set in Bootstrap");

            // Only Phone and Tablet get extra registrations; any other idiom passes the check and
            // adds nothing.
            switch (deviceIdiom)
            {
                case Plugin.DeviceInfo.Abstractions.Idiom.Phone:
                    this.RegisterServicesForPhone(builder);
                    break;

                case Plugin.DeviceInfo.Abstractions.Idiom.Tablet:
                    this.RegisterServicesForTablet(builder);
                    break;
            }
        }

        protected virtual void RegisterControllers(ContainerBuilder builder)
        {
            // GetType returns the derived module's type, so the scan covers that module's
            // assembly. Each match is registered as its own type, one instance per scope.
            builder
                .RegisterAssemblyTypes(this.GetType().GetTypeInfo().Assembly)
                .Where(t => t.Namespace != null && t.Namespace.EndsWith(".Controllers") &&
                            t.Name.EndsWith("Controller"))
                .InstancePerLifetimeScope();
        }

        protected virtual void RegisterServices(ContainerBuilder builder)
        {
        }

        protected virtual void RegisterServicesForPhone(ContainerBuilder builder)
        {
        }

        protected virtual void RegisterServicesForTablet(ContainerBuilder builder)
        {
        }

        protected virtual void RegisterMapperProfiles(ContainerBuilder builder)
        {
            // These are the IMapperProfile registrations that RegisterMappers later resolves and
            // adds to the AutoMapper configuration.
            builder
                .RegisterAssemblyTypes(this.GetType().GetTypeInfo().Assembly)
                .Where(t => !t.IsAbstract && !t.IsInterface &&
                            t.Namespace != null && t.Namespace.EndsWith(".Mappers") &&
                            t.Name.EndsWith("Profile"))
                .As<IMapperProfile>()
                .InstancePerLifetimeScope();
        }
    }
}
