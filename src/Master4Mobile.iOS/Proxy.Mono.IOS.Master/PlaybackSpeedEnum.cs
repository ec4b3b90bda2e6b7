/*
 * The playback speeds plus pause. Play1x is an alias with the same value as PlaybackSpeed1X.
 */
namespace Proxy.Mono.IOS.Master
{
    public enum PlaybackSpeedEnum
    {
        PlaybackSpeed1X = 0,
        PlaybackSpeed2X = 1,
        PlaybackSpeed4X = 2,
        Pause = 3,
        Play1x = PlaybackSpeed1X
    }
}
