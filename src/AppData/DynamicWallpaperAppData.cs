namespace IXVEVO.DynamicWallpaper.AppData
{
    /// <summary>
    /// The app data that the wallpaper program and the watchdog share.
    /// </summary>
    public class DynamicWallpaperAppData
    {
        public bool IsDynamicWallpaperOn { get; set; }
    }
}
