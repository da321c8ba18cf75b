using System;
using System.Threading.Tasks;

namespace QUANOVAN
{
    /// <summary>
    /// Runs async work to completion for synchronous callers.
    /// </summary>
    public static class TaskRunner
    {
        /// <summary>
        /// The work starts on the thread pool, so its awaits never need the caller's thread (a UI
        /// thread blocked here would otherwise deadlock); the first exception is rethrown as is.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> work)
        {
            return Task.Run(work).GetAwaiter().GetResult();
        }
    }
}
