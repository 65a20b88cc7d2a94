/*
 * Stand-in for Microsoft.Xna.Framework.Storage.StorageContainer from XNA 4.0, which MonoGame lacks:
 * one folder on disk per container, holding its files.
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        /// <summary>
        /// Does nothing here, so the container stays usable afterwards, whereas in XNA disposing
        /// closes it and later calls throw.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
