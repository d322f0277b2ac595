// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage, which MonoGame does not have: only the
// members the game calls. A container is a folder that lasts between runs, one per name, under
// $VELLALIN_STORAGE, else $XDG_DATA_HOME, else ~/.local/share, in VellaLin/<container name>.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("VELLALIN_STORAGE");
            if (string.IsNullOrEmpty(root)) root = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            if (string.IsNullOrEmpty(root)) root = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(root, "VellaLin", titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        private readonly string path;

        public StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        // The files stay: the game keeps only their paths and opens them later.
        public void Dispose()
        {
        }
    }
}
