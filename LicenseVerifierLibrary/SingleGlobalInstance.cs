using System;
using System.Threading;
using LicenseVerifierLibrary.Interfaces;

namespace LicenseVerifierLibrary
{
    /// <summary>
    /// Holds the one named mutex that every process touching the licence files shares, until
    /// Dispose.
    /// </summary>
    public class SingleGlobalInstance : IDisposable
    {
        private readonly Mutex _mutex;
        private readonly bool _hasHandle;

        /// <summary>
        /// timeOut in ms, -1 waits without limit; a mutex not taken in time throws
        /// TimeoutException.
        /// </summary>
        public SingleGlobalInstance(int timeOut, ILogService log)
        {
            _mutex = new Mutex(false, @"Global\LicenseVerifierLibrary");
            try
            {
                _hasHandle = _mutex.WaitOne(timeOut, false);
            }
            catch (AbandonedMutexException)
            {
                // The previous owner ended without releasing it; the mutex is now ours.
                log?.LogInfo("Licence file lock was abandoned by another process, taking it over");
                _hasHandle = true;
            }

            if (!_hasHandle)
            {
                _mutex.Dispose();
                throw new TimeoutException("Timeout waiting for exclusive access to the licence files");
            }
        }

        public void Dispose()
        {
            _mutex.ReleaseMutex();
            _mutex.Dispose();
        }
    }
}
