/*
 * Stand-in for Microsoft.Xna.Framework.Storage.StorageDevice from XNA 4.0, which MonoGame lacks.
 * There is one device here: a folder on disk. The selector picks it at once, and containers open at
 * once, each calling back before it returns.
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// Names the folder that holds every container; unset, the folder is under the user's home.
        /// </summary>
        public const string RootVariable = "XNA_STORAGE_ROOT";

        readonly string root;

        StorageDevice(string root)
        {
            this.root = root;
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            string root = Environment.GetEnvironmentVariable(RootVariable);
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".xna-storage");
            }
            return CompletedAsyncResult.Finish(new StorageDevice(root), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedAsyncResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return CompletedAsyncResult.Finish(new StorageContainer(Path.Combine(root, displayName)), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedAsyncResult)result).Value;
        }
    }
}
