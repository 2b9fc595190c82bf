/*
 * Precondition helper that throws a chosen exception type when a condition is false.
 */
namespace Dordenor.Sdk.Portable.Logging
{
    using System;

    public static class Contract
    {
        public static void Requires<TException>(bool condition, string message) where TException : Exception
        {
            if (!condition)
            {
                // TException needs a public constructor that takes one string. For example,
                // Requires<ArgumentException>(false, "bad") throws ArgumentException("bad"). For a
                // type without such a constructor, Activator throws MissingMethodException
                // instead.
                throw (TException)Activator.CreateInstance(typeof(TException), message);
            }
        }
    }
}
