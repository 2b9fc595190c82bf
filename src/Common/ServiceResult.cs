/*
 * Holds a success flag, a code, a message codename, a display message and a log id;
 * BackendApiException builds its message from the code and codename.
 */
namespace Dordenor.Common
{
    public class ServiceResult
    {
        public bool Success { get; set; }

        public string Code { get; set; }

        public string MessageCodename { get; set; }

        public string DisplayMessage { get; set; }

        public string LogId { get; set; }
    }
}
