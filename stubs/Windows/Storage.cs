// Stands in for Windows.Storage and Windows.Storage.FileProperties of the Windows Runtime: folders
// and files over System.IO; a recording's duration is read from its WAV header (NAudio).
using System;
using System.IO;
using System.Threading.Tasks;
using NAudio.Wave;
using Windows.Storage.FileProperties;

namespace Windows.Storage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting = 1
    }

    public sealed class StorageFolder
    {
        public string Path { get; private set; }

        public static Task<StorageFolder> GetFolderFromPathAsync(string path)
        {
            return Task.Run(() =>
            {
                if (!Directory.Exists(path))
                {
                    throw new FileNotFoundException("Folder not found", path);
                }
                return new StorageFolder { Path = path };
            });
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            return Task.Run(() =>
            {
                string path = System.IO.Path.Combine(Path, name);
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("File not found", path);
                }
                return new StorageFile(path);
            });
        }

        public Task<StorageFile> CreateFileAsync(string desiredName, CreationCollisionOption options)
        {
            return Task.Run(() =>
            {
                string path = System.IO.Path.Combine(Path, desiredName);
                // The collision option is not read: File.Create always empties an existing file,
                // which is what ReplaceExisting asks for.
                File.Create(path).Dispose();
                return new StorageFile(path);
            });
        }
    }

    public sealed class StorageFile
    {
        public string Path { get; private set; }

        public StorageItemContentProperties Properties { get; private set; }

        internal StorageFile(string path)
        {
            Path = path;
            Properties = new StorageItemContentProperties(path);
        }
    }
}

namespace Windows.Storage.FileProperties
{
    public sealed class StorageItemContentProperties
    {
        private readonly string path;

        internal StorageItemContentProperties(string path)
        {
            this.path = path;
        }

        public Task<MusicProperties> GetMusicPropertiesAsync()
        {
            return Task.Run(() =>
            {
                // Only a WAV file gives a duration here, while the Windows Runtime reads music
                // properties from any media format it supports.
                using (var reader = new WaveFileReader(path))
                {
                    return new MusicProperties { Duration = reader.TotalTime };
                }
            });
        }
    }

    public sealed class MusicProperties
    {
        public TimeSpan Duration { get; internal set; }
    }
}
