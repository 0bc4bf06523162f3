using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.Logging;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient
{
    /// <summary>
    /// SlcCore Wrapper for calls by the Engineering Station
    /// </summary>
    internal class SLCCoreWrapper : IDisposable, ISLCCoreWrapper
    {

        private bool disposedValue;
        private List<IntPtr> m_slcOutputXmlPtrs = new List<IntPtr>();

        [DllImport("Siemens.Welrator.Hwcn.PNFunctions.Extensions.dll", EntryPoint = "StartScfCalculationWithSLCAllocatedBuffer")]
        private static extern int StartScfCalculationWithSLCAllocatedBuffer(IntPtr inputXml, ref IntPtr outputXml, ref uint outputLength);

        [DllImport("Siemens.Welrator.Hwcn.PNFunctions.Extensions.dll", EntryPoint = "StartReductionPhaseCalculationWithSLCAllocatedBuffer")]
        private static extern int StartReductionPhaseCalculationWithSLCAllocatedBuffer(IntPtr inputXml, ref IntPtr outputXml, ref uint outputLength, int mode);

        [DllImport("Siemens.Welrator.Hwcn.PNFunctions.Extensions.dll", EntryPoint = "CleanSLCAllocatedBuffer")]
        private static extern void CleanSLCAllocatedBuffer(IntPtr outputXml);

        protected virtual void Dispose(bool disposing)
        {
            // This flag makes repeated Dispose calls do nothing, so each stored pointer reaches
            // CleanSLCAllocatedBuffer at most once.
            if (!this.disposedValue)
            {
                // Native buffers are released only on an explicit Dispose. The finaliser path only
                // sets the flag.
                if (disposing)
                {
                    // The results allocate data within SLCCore, which need manual deallocation
                    foreach (var m_slcOutputXmlPtr in m_slcOutputXmlPtrs)
                    {
                        CleanSLCAllocatedBuffer(m_slcOutputXmlPtr);
                    }
                }

                disposedValue = true;
            }
        }

        // Finaliser for wrapper
        ~SLCCoreWrapper()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The native buffers are already released, so the finaliser need not run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// SLCCore StartReductionPhaseCalculation() wrapper
        /// </summary>
        /// <param name="slcInputXml" type="string">Input XML string</param>
        /// <param name="mode" type="int">Calulation mode</param>
        /// <returns type="StringBuilder">Output XML wrapped in StringBuilder, to match SLCCore atm</returns>
        public StringBuilder StartReductionPhaseCalculation(string slcInputXml, int mode)
        {
            // UTF-16 gives two bytes per character, so 10 characters become 20 bytes, and the
            // buffer holds these bytes followed by a two-byte null terminator.
            var inputXmlBytes = Encoding.Unicode.GetBytes(slcInputXml + "\0");
            var inputXmlPtr = Marshal.AllocHGlobal(inputXmlBytes.Length);
            Marshal.Copy(inputXmlBytes, 0, inputXmlPtr, inputXmlBytes.Length);
            var sizeOut = 0u;
            var outputXmlPtr = IntPtr.Zero;
            var result = StartReductionPhaseCalculationWithSLCAllocatedBuffer(inputXmlPtr, ref outputXmlPtr, ref sizeOut, mode);

            // The result code is only logged, and the output is read whatever it is.
            SLCCoreWrapperEventSource.Logger.StartReductionPhaseCalculation(result);

            // Clean up input data
            Marshal.FreeHGlobal(inputXmlPtr);
            // The pointer is kept until Dispose whatever the result code, so every output from
            // this wrapper stays allocated until then.
            m_slcOutputXmlPtrs.Add(outputXmlPtr);

            // PtrToStringAnsi copies up to the first zero byte into a managed string, and sizeOut
            // is not used. If the library leaves the pointer at IntPtr.Zero, the string is null
            // and the StringBuilder is empty.
            return new StringBuilder(Marshal.PtrToStringAnsi(outputXmlPtr));
        }

        public StringBuilder StartScfCalculation(string slcInputXml)
        {
            var xmlPtr = IntPtr.Zero;
            var intputXmlBytes = Encoding.Unicode.GetBytes(slcInputXml + "\0");
            var inptXml = Marshal.AllocHGlobal(intputXmlBytes.Length);
            Marshal.Copy(intputXmlBytes, 0, inptXml, intputXmlBytes.Length);

            uint sizeOut = 0u;

            var result = StartScfCalculationWithSLCAllocatedBuffer(inptXml, ref xmlPtr, ref sizeOut);

            SLCCoreWrapperEventSource.Logger.StartScfCalculation(result);

            // Clean up input data
            Marshal.FreeHGlobal(inptXml);

            // xmlptr has to be freed afterwards
            m_slcOutputXmlPtrs.Add(xmlPtr);

            // Convert back to StringBuilder to match interface of C# SLC
            // The unmanaged memory of outputXmlPtr needs to be freed afterwards
            return new StringBuilder(Marshal.PtrToStringAnsi(xmlPtr));
        }
    }
}
