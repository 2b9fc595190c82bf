namespace Dordenor.Sdk.Abstractions.Definitions
{
    /// <summary>
    /// Gives one tag that the error reporter puts on every event.
    /// </summary>
    public interface ITagPlugin
    {
        string Key { get; }

        string Value { get; }
    }
}
