// Stand-in for AsyncAwaitBestPractices' SafeFireAndForget: lets a task run unawaited and observes its exception.
using System;
using System.Threading.Tasks;

namespace AsyncAwaitBestPractices
{
    public static class SafeFireAndForgetExtensions
    {
        /// <summary>
        /// The task is not awaited by the caller; it is awaited here, off the captured context, so a
        /// fault is caught and dropped instead of going unobserved.
        /// </summary>
        public static async void SafeFireAndForget(this Task task)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
        }
    }
}
