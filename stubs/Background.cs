// Stand-in for IXVEVO.DynamicWallpaperBackground.exe, the wallpaper program,
// which is not part of this repo: it only stays running until it is ended.
using System.Threading;

internal class Background
{
    private static void Main()
    {
        Thread.Sleep(Timeout.Infinite);
    }
}
