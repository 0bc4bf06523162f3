using System;
using System.Runtime.InteropServices;

using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{ 
	/// <summary>
	/// This is the ModuleInformation_Wrapper class. It informs about the status of one F-Module.
    /// It can't configured. It is only a wrapper that delegate the call to the 
    /// unmanaged native part of the wrapper.
	/// </summary>
    public class ModuleInformation_Wrapper : IModuleInformation_Wrapper, IDisposable
	{
        /// <summary>
        /// Stored pointer only; no path shown ever frees it.
        /// </summary>
        unsafe private IModuleInformation m_moduleInformation;

		/// <summary>
		/// Creates the wrapper for the given native module information.
		/// </summary>
        unsafe public ModuleInformation_Wrapper( IModuleInformation moduleInformation )
		{
			m_moduleInformation = moduleInformation;
		}

        /// <summary>
        /// The command version the F-Module supports; all commands later sent to it use it.
        /// </summary>
        public virtual System.UInt16 CommandVersion
        {
            get { return m_moduleInformation.CommandVersion; }
        }

        public virtual System.UInt32 SessionId
        {
            get { return m_moduleInformation.SessionId; }
        }

        public virtual ModuleStatus ModuleStatus
        {
            get { return m_moduleInformation.ModuleStatus; }
        }

        private void BeforeDestruct()
        {
        }

        private void BeforeFinalize()
        {
        }

        /// <summary>
        /// The disposing flag only chooses between two hooks, and both are empty.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose ( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
            if (disposing)
                BeforeDestruct();
            else
                BeforeFinalize();
		}

		/// <summary>
		/// Suppresses finalization even though no finalizer is declared here, which keeps Dispose
		/// consistent with the other wrappers.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}

	};
}// namespace Siemens.Welrator.Safety.FAL.CLR.Internal
