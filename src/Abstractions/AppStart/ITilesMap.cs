/*
 * Returns a map from string keys to Type, the shape that
 * ITilesManager.RegisterSerializationTypesMap takes.
 */
namespace Dordenor.Sdk.Abstractions.AppStart
{
    using System;
    using System.Collections.Generic;

    public interface ITilesMap
    {
        Dictionary<string, Type> LoadSerializationTypesMap();
    }
}
