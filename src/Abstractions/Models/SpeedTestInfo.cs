/*
 * Holds a text message, a measured speed as a double and an integer SpeedTo.
 */
namespace Dordenor.Sdk.Abstractions.Models
{
    public class SpeedTestInfo
    {
        public string Message { get; set; }

        public double MeasuredSpeed { get; set; }

        public int SpeedTo { get; set; }
    }
}
