namespace Dordenor.Ipott.VideoTest.Contracts
{
    public class VideoTestSpeedStep
    {
        /// <summary>
        /// The highest speed, in KiB/s, that this step describes.
        /// </summary>
        public int SpeedTo { get; set; }

        public string Message { get; set; }
    }
}
