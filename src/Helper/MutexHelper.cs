using System;
using System.Threading;
using System.Threading.Tasks;

namespace taldario.PDFCreator.Setup.GUI.Helper
{
    public class MutexHelper : IMutexHelper
    {
        public bool Exists(string mutexName)
        {
            try
            {
                if (!Mutex.TryOpenExisting(mutexName, out var mutex))
                    return false;
                mutex.Dispose();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                // The mutex exists but belongs to another user, e.g. the MSI service's.
                return true;
            }
        }

        /// <summary>
        /// Completes once no process holds the mutex open any more; checked every 500 ms.
        /// </summary>
        public async Task WaitForMutex(string mutexName)
        {
            while (Exists(mutexName))
                await Task.Delay(500);
        }
    }
}
