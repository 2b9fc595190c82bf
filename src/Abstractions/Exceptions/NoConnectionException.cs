/*
 * An Exception subclass that adds no members; only the parameterless constructor exists.
 */
namespace Dordenor.Sdk.Abstractions.Exceptions
{
    using System;

    public class NoConnectionException : Exception
    {
    }
}
