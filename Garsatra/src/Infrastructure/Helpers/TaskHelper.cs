using System.Threading;
using System.Threading.Tasks;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Stops waiting for a task that may never end (a browser sign-in, an upload the user
    /// cancelled); the task itself runs on.
    /// </summary>
    public static class TaskHelper
    {
        /// <summary>
        /// Throws OperationCanceledException when the token is cancelled before the task ends.
        /// </summary>
        public static Task<T> CancelAfter<T>(this Task<T> task, CancellationToken token)
        {
            return task.WaitAsync(token);
        }

        /// <summary>
        /// Throws OperationCanceledException after millisecondsDelay.
        /// </summary>
        public static async Task<T> CancelAfter<T>(this Task<T> task, int millisecondsDelay)
        {
            using (var tokenSource = new CancellationTokenSource(millisecondsDelay))
            {
                return await task.WaitAsync(tokenSource.Token);
            }
        }
    }
}
