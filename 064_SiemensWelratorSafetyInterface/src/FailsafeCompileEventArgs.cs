/*
 * Event data carrying one IFCpu instance, set by the constructor and read-only.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    public class FailsafeCompileEventArgs : EventArgs
    {
        public FailsafeCompileEventArgs(IFCpu fCpu)
        {
            FCpu = fCpu;
        }

        public IFCpu FCpu { get; }
    }
}
