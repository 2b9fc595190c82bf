/*
 * Settings for a video download test: the files, how many iterations, the time allowed per
 * download, and the speed steps.
 */
namespace Dordenor.Ipott.VideoTest.Contracts
{
    using System.Collections.Generic;

    public class VideoTestConfiguration
    {
        public List<VideoTestFile> FileArray { get; set; }

        public int NumberOfIterations { get; set; }

        /// <summary>
        /// Seconds that one download may take.
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Each step pairs an upper speed bound with the message for that band.
        /// </summary>
        public List<VideoTestSpeedStep> SpeedSteps { get; set; }
    }
}
