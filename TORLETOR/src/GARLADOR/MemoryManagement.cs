/*
 * Frees memory held by the current process. FlushMemory forces a full garbage collection and waits
 * for finalizers to run. Then, on Windows NT platforms only, it calls SetProcessWorkingSetSize
 * with -1 for both limits, which asks Windows to trim the process working set.
 */
using System;
using System.Runtime.InteropServices; //For DLL Support
using System.Diagnostics;

namespace GARLADOR
{
    public class MemoryManagement
    {
        #region SetProcessWorkingSetSize
        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall, PreserveSig = true)]
        private static extern int SetProcessWorkingSetSize(System.IntPtr process, int minimumWorkingSetSize, int maximumWorkingSetSize);
        #endregion
        public static void FlushMemory()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(System.Diagnostics.Process.GetCurrentProcess().Handle, -1, -1);
            }
        }
    }

}
