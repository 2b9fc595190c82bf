/*
 * Shows an alert by writing its title, message and cancel label as one console line, then finishes
 * at once.
 */
namespace Example
{
    using System;
    using System.Threading.Tasks;

    using Dordenor.Sdk.Abstractions.Services;

    public class ConsoleAlertService : IAlertService
    {
        public Task DisplayAlertAsync(string title, string message, string cancel)
        {
            Console.WriteLine($"[alert] {title} {message} [{cancel}]");
            return Task.CompletedTask;
        }
    }
}
