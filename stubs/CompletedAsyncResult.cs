/*
 * Stand-in for part of XNA 4.0 that MonoGame lacks: the finished asynchronous call that the
 * GamerServices and Storage stand-ins hand back. Every such call here ends at once, so its wait
 * handle is already set and its value is ready for the matching End method.
 */
using System;
using System.Threading;

namespace Microsoft.Xna.Framework
{
    internal sealed class CompletedAsyncResult : IAsyncResult
    {
        public CompletedAsyncResult(object value, object state)
        {
            Value = value;
            AsyncState = state;
            AsyncWaitHandle = new ManualResetEvent(true);
        }

        public object Value { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle { get; private set; }

        public bool CompletedSynchronously { get { return true; } }

        public bool IsCompleted { get { return true; } }

        /// <summary>
        /// Calls the callback, if any, with the finished result and returns it.
        /// </summary>
        public static IAsyncResult Finish(object value, AsyncCallback callback, object state)
        {
            CompletedAsyncResult result = new CompletedAsyncResult(value, state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }
    }
}
