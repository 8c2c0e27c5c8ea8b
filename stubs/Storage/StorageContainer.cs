// Stands in for XNA 3.1's Microsoft.Xna.Framework.Storage.StorageContainer (MonoGame has none):
// a folder on this machine, created if missing; the caller reads and writes its files with System.IO.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}
