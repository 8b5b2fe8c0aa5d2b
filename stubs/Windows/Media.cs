// Stands in for Windows.Media.MediaProperties and Windows.Media.Transcoding of the Windows Runtime.
// There are no Windows media codecs here: the transcoder writes the source audio into the
// destination file unchanged, reporting progress, and refuses a source it cannot read.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using NAudio.Wave;
using Windows.Foundation;
using Windows.Media.MediaProperties;
using Windows.Storage;

namespace Windows.Media.MediaProperties
{
    public enum AudioEncodingQuality
    {
        Low = 3
    }

    public sealed class AudioEncodingProperties
    {
        public uint ChannelCount { get; set; }
    }

    public sealed class MediaEncodingProfile
    {
        public AudioEncodingProperties Audio { get; set; }

        public static MediaEncodingProfile CreateM4a(AudioEncodingQuality quality)
        {
            return new MediaEncodingProfile { Audio = new AudioEncodingProperties { ChannelCount = 2 } };
        }
    }
}

namespace Windows.Media.Transcoding
{
    public enum TranscodeFailureReason
    {
        None = 0,
        Unknown = 1,
        InvalidProfile = 2,
        CodecNotFound = 3
    }

    public sealed class MediaTranscoder
    {
        /// <summary>
        /// A source that is no readable audio file has no codec here (CodecNotFound); one that
        /// cannot be opened at all fails with Unknown.
        /// </summary>
        public Task<PrepareTranscodeResult> PrepareFileTranscodeAsync(StorageFile source, StorageFile destination, MediaEncodingProfile profile)
        {
            return Task.Run(() =>
            {
                try
                {
                    using (new WaveFileReader(source.Path))
                    {
                    }
                }
                catch (FormatException)
                {
                    return new PrepareTranscodeResult(source, destination, TranscodeFailureReason.CodecNotFound);
                }
                catch (Exception)
                {
                    return new PrepareTranscodeResult(source, destination, TranscodeFailureReason.Unknown);
                }
                return new PrepareTranscodeResult(source, destination, TranscodeFailureReason.None);
            });
        }
    }

    public sealed class PrepareTranscodeResult
    {
        private readonly StorageFile source;
        private readonly StorageFile destination;

        internal PrepareTranscodeResult(StorageFile source, StorageFile destination, TranscodeFailureReason reason)
        {
            this.source = source;
            this.destination = destination;
            FailureReason = reason;
        }

        public bool CanTranscode
        {
            get { return FailureReason == TranscodeFailureReason.None; }
        }

        public TranscodeFailureReason FailureReason { get; private set; }

        public IAsyncActionWithProgress<double> TranscodeAsync()
        {
            return new TranscodeAction(source.Path, destination.Path);
        }
    }

    /// <summary>
    /// Copies the source into the destination on a worker thread, reporting percent done.
    /// </summary>
    internal sealed class TranscodeAction : IAsyncActionWithProgress<double>
    {
        private readonly Task task;

        public AsyncActionProgressHandler<double> Progress { get; set; }

        internal TranscodeAction(string sourcePath, string destinationPath)
        {
            task = Task.Run(() =>
            {
                using (FileStream input = File.OpenRead(sourcePath))
                using (FileStream output = File.Create(destinationPath))
                {
                    byte[] buffer = new byte[64 * 1024];
                    long done = 0;
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        output.Write(buffer, 0, read);
                        done += read;
                        Progress?.Invoke(this, done * 100.0 / input.Length);
                    }
                }
            });
        }

        public TaskAwaiter GetAwaiter()
        {
            return task.GetAwaiter();
        }
    }
}
