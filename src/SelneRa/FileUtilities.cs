using System.IO;

namespace SelneRa
{
    public static class FileUtilities
    {
        /// <summary>
        /// Writes inBytes to inPath under the persistent data path, making its folders.
        /// </summary>
        public static void WriteToFile(string inPath, byte[] inBytes)
        {
            string path = Path.Combine(PlatformUtilities.GetPersistentDataPath(), inPath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, inBytes);
        }
    }
}
