namespace Dordenor.Sdk.Portable.Sentry.Logging
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Masks the values of passwords, tokens and card numbers in an event's text, also where they
    /// stand in a JSON body quoted inside the event's JSON. A quoted value is masked up to its own
    /// closing quote, whatever characters it holds.
    /// </summary>
    public class LogScrubber
    {
        private const string Mask = "********";

        private static readonly Regex SecretValue = new Regex(
            @"((?:password|token|card_?number)\\?""?\s*[:=]\s*)(?:(\\"")(?:\\\\(?:\\.|[^\\])|\\[^""\\]|[^""\\])*\\""|("")(?:\\.|[^""\\])*""|[^""\\&,}\r\n]+)",
            RegexOptions.IgnoreCase);

        public string Scrub(string text)
        {
            return SecretValue.Replace(text, "$1$2$3" + Mask + "$2$3");
        }
    }
}
