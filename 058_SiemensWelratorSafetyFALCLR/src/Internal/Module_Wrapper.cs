using System;
using System.Runtime.InteropServices;

using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// Holds an F-Module.
	/// </summary>
    public class Module_Wrapper  : IInternalModule_Wrapper, IDisposable
	{
		#region data members

        private IF_AL_Factory m_factory;
        /// <summary>
        /// Native module pointer; never freed by this wrapper.
        /// </summary>
        unsafe private IModule* m_module;
		unsafe private ICyclicLedFlashManager m_cyclicLedFlashManager;

		#endregion
		
		#region ctor and dtor
		
		/// <summary>
		/// Holds an F-Module.
		/// </summary>
		unsafe public Module_Wrapper( IF_AL_Factory factory, IModule* module, ICyclicLedFlashManager cyclicLedFlashManager)
		{
            m_factory = factory;
            m_module = module;
			m_cyclicLedFlashManager = cyclicLedFlashManager;
		}

		private void BeforeDestruct( )
		{
		}

		/// <summary>
		/// Touches no native memory, and does nothing when called without disposing.
		/// </summary>
		protected virtual void Dispose ( [MarshalAs(UnmanagedType.U1)] bool disposing )
		{
			if(disposing)
				BeforeDestruct();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
		             
		#endregion
	};

}
