/*
 * Times a block of code. The stopwatch starts on construction. On the first Dispose it stops and
 * passes one line with the name and the elapsed milliseconds to the given callback, so a using
 * block reports its own duration.
 */
using System;
using System.Diagnostics;

namespace RFIDCardService.Models
{
    public class DisposableStopwatch : IDisposable
    {
        /// <summary>
        /// Guards against a second report, so repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed;
        private readonly Stopwatch stopwatch;
        private readonly Action<string> action;
        private readonly string name;

        public DisposableStopwatch(Action<string> action, string name)
        {
            this.name = name;
            this.action = action;
            this.stopwatch = Stopwatch.StartNew();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    stopwatch.Stop();

                    var msg = String.Format(
                        "ActionName: {0} | Took: {1}ms", name, stopwatch.ElapsedMilliseconds);

                    // A null callback fails here, at dispose time, not in the constructor.
                    action.Invoke(msg);
                }

                disposed = true;
            }
        }              
    }
}
