// Stands in for XNA 3.1's Microsoft.Xna.Framework.Storage.StorageDevice (MonoGame has none):
// the one storage device of this machine, a folder under the user's data folder,
// or under the folder named by the environment variable PLATYPUS_SAVE_DIR.
using System;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal static readonly StorageDevice machine = new StorageDevice();

        StorageDevice()
        {
        }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("PLATYPUS_SAVE_DIR");
            if (string.IsNullOrEmpty(root))
                root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Platypus");
            return new StorageContainer(System.IO.Path.Combine(root, titleName));
        }
    }
}
