using System.IO;
using System.Xml.Serialization;
using IXVEVO.DynamicWallpaper.Logging;

namespace IXVEVO.DynamicWallpaper.AppData
{
    /// <summary>
    /// Reads and writes the app data in one XML file in the product's data folder.
    /// </summary>
    internal static class DynamicWallpaperStorageDataHelper
    {
        private static readonly string FilePath = Path.Combine(LogHelper.DataFolder, "AppData.xml");
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(DynamicWallpaperAppData));

        public static DynamicWallpaperAppData GetAppData()
        {
            if (!File.Exists(FilePath))
            {
                return new DynamicWallpaperAppData();
            }

            using (FileStream stream = File.OpenRead(FilePath))
            {
                return (DynamicWallpaperAppData)Serializer.Deserialize(stream);
            }
        }

        public static void SetAppData(DynamicWallpaperAppData data)
        {
            Directory.CreateDirectory(LogHelper.DataFolder);
            using (FileStream stream = File.Create(FilePath))
            {
                Serializer.Serialize(stream, data);
            }
        }
    }
}
