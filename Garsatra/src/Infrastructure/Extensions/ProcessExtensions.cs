/*
 * Starts the given process and returns a task that completes with its exit code. A non-zero code
 * is also passed to onException. The Exited handler is attached before Start so that an early exit
 * is not missed. The process must have standard error redirected, because BeginErrorReadLine needs
 * it.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Garsatra.Infrastructure.Extensions;

public static class ProcessExtensions
{
    public static Task<int> WaitForExitAsync(this Process process, Action<int> onException, CancellationToken cancellationToken = default)
    {
        var tcs = new TaskCompletionSource<int>();

        // A default token can never be cancelled, so registration is skipped.
        if (cancellationToken != default) {
            cancellationToken.Register(() => {
                try {
                    // Writes "q" to the process's standard input. This throws
                    // InvalidOperationException when input is not redirected, and that exception
                    // is swallowed.
                    process.StandardInput.Write("q");
                }
                catch (InvalidOperationException) {
                }
                finally {
                    try {
                        // SetCanceled throws if the process already exited and set a result, so
                        // the exception is ignored.
                        tcs.SetCanceled();
                    }
                    catch (Exception) {
                    }
                }
            });
        }

        process.EnableRaisingEvents = true;
        process.Exited += (_, _) => {
            // The parameterless wait lets asynchronous error-stream reading finish before ExitCode
            // is read.
            process.WaitForExit();
            if (process.ExitCode != 0)
                onException?.Invoke(process.ExitCode);
            
            // TrySetResult is used because cancellation may already have completed the task.
            tcs.TrySetResult(process.ExitCode);
        };

        if(!process.Start())
            tcs.TrySetException(new InvalidOperationException($"Could not start process {process}"));
        
        process.BeginErrorReadLine();
        
        return tcs.Task;
    }
}
