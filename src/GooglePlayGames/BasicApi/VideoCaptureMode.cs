/*
 * Video capture target, file (0) or stream (1), with -1 for an unknown mode.
 */
namespace GooglePlayGames.BasicApi
{
    public enum VideoCaptureMode
    {
        Unknown = -1,
        File = 0,
        Stream = 1
    }
}
