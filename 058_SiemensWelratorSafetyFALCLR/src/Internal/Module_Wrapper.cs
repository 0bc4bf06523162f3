using System;
using System.Runtime.InteropServices;

using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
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
        unsafe private IModule m_module;
		unsafe private ICyclicLedFlashManager m_cyclicLedFlashManager;

		#endregion
		
		#region ctor and dtor
		
		/// <summary>
		/// Holds an F-Module.
		/// </summary>
		unsafe public Module_Wrapper( IF_AL_Factory factory, IModule module, ICyclicLedFlashManager cyclicLedFlashManager)
		{
            m_factory = factory;
            m_module = module;
			m_cyclicLedFlashManager = cyclicLedFlashManager;
		}

		private void BeforeDestruct( )
		{
		}

		public virtual IModuleInformation_Wrapper LoadModuleInformation( )
		{
			return m_factory.CreateModuleInformation_Wrapper( m_module.LoadModuleInformation() );
		}

		/// <summary>
		/// Reads the F-parameter record of the F-Module from the given record index and compares it
		/// with the addresses of this module and the given CRC.
		/// </summary>
		public virtual IOnlineOfflineComparisonResult_Wrapper CompareOnlineOfflineParameters( System.UInt32 fParameterDataRecordIndex, System.UInt32 fParCrc )
		{
			return m_factory.CreateOnlineOfflineAddressesComparisonResult_Wrapper(
				m_module.CompareOnlineOfflineParameters( fParameterDataRecordIndex, fParCrc ) );
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LedFlash( )
		{
			return m_module.LedFlash();
		}

		/// <summary>
		/// Flashes the LED once and, when that worked, hands this module to the cyclic LED flash
		/// manager.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Blink( )
		{
			bool isSuccessful = LedFlash();

			if( isSuccessful )
				m_cyclicLedFlashManager.AddModule( this );

			return isSuccessful;
		}

		/// <summary>
		/// Stops the cyclic flashing first, then cancels the address assignment on the F-Module.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Cancel( )
		{
			m_cyclicLedFlashManager.RemoveModule( this );

			return m_module.Cancel();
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
