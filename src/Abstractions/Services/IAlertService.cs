namespace Dordenor.Sdk.Abstractions.Services
{
    using System.Threading.Tasks;

    /// <summary>
    /// Shows a message to the user; the host app implements it.
    /// </summary>
    public interface IAlertService
    {
        Task DisplayAlertAsync(string title, string message, string cancel);
    }
}
