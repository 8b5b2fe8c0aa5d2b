// Stands in for Windows.Foundation of the Windows Runtime: the async action with progress that
// the transcoder returns, awaitable like the Windows Runtime one.
using System.Runtime.CompilerServices;

namespace Windows.Foundation
{
    public delegate void AsyncActionProgressHandler<TProgress>(IAsyncActionWithProgress<TProgress> asyncInfo, TProgress progressInfo);

    public interface IAsyncActionWithProgress<TProgress>
    {
        AsyncActionProgressHandler<TProgress> Progress { get; set; }

        TaskAwaiter GetAwaiter();
    }
}
