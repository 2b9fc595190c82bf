namespace Dordenor.Sdk.Portable.Services.Implementations.PluralServices
{
    using Dordenor.Sdk.Abstractions.Services;

    /// <summary>
    /// One takes the main form; numbers ending in 2-4, but not in 12-14, the first other form
    /// (pliki); the rest the second (plików).
    /// </summary>
    public class PolishPluralTextService : IPluralTextService
    {
        public string PluralizeText(int number, string mainForm, string[] otherForms)
        {
            if (number == 1)
            {
                return mainForm;
            }

            var lastDigit = number % 10;
            var lastTwoDigits = number % 100;

            return lastDigit >= 2 && lastDigit <= 4 && (lastTwoDigits < 12 || lastTwoDigits > 14)
                ? otherForms[0]
                : otherForms[1];
        }
    }
}
