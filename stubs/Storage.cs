// Stands in for the Xbox's Microsoft.Xna.Framework.Storage: the storage device is a folder on disk.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The storage device: the folder RootPath, holding one folder per container.
    /// </summary>
    public class StorageDevice
    {
        /// <summary>
        /// The device's folder; a test may point it elsewhere.
        /// </summary>
        public static string RootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Avatar_Jetpack");

        /// <summary>
        /// Opens the container of that name, creating its folder if needed.
        /// </summary>
        public StorageContainer OpenContainer(string displayName)
        {
            return new StorageContainer(Path.Combine(RootPath, displayName));
        }
    }

    /// <summary>
    /// A container on the storage device: a folder of files.
    /// </summary>
    public class StorageContainer
    {
        string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>
        /// Whether the container holds that file.
        /// </summary>
        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        /// <summary>
        /// Opens a file of the container in the given mode.
        /// </summary>
        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(Path.Combine(folder, file), mode);
        }
    }
}
