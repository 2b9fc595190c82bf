/*
 * One file in the video test: its download address and its stated size.
 */
namespace Dordenor.Ipott.VideoTest.Contracts
{
    public class VideoTestFile
    {
        public string FileUrl { get; set; }

        public long FileSize { get; set; }
    }
}
