namespace Dordenor.Sdk.Portable.Services.Implementations.PluralServices
{
    using Dordenor.Sdk.Abstractions.Services;

    /// <summary>
    /// One takes the main form, every other number the first other form.
    /// </summary>
    public class StandardPluralTextService : IPluralTextService
    {
        public string PluralizeText(int number, string mainForm, string[] otherForms)
        {
            return number == 1 ? mainForm : otherForms[0];
        }
    }
}
