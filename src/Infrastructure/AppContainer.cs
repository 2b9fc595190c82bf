/*
 * Holds one process-wide Autofac container in a settable static property.
 */
namespace Dordenor.Sdk.Portable.Infrastructure
{
    using Autofac;

    public static class AppContainer
    {
        /// <summary>
        /// Null until some code assigns the built container.
        /// </summary>
        public static IContainer Container { get; set; }
    }
}
