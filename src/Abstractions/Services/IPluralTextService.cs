/*
 * Takes a number, a main form and other forms, returning one string.
 */
namespace Dordenor.Sdk.Abstractions.Services
{
    public interface IPluralTextService
    {
        string PluralizeText(int number, string mainForm, string[] otherForms);
    }
}
