using System;

using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR
{
	public partial class F_AL_Factory
	{
		/// <summary>
		/// Wraps the caller's termination request so that an exception it throws reaches the layer
		/// as "do not terminate".
		/// </summary>
		public TerminationRequest CreateTermination_Wrapper( ITerminationRequest terminationRequestWrapper )
		{
			return new TerminationRequest( terminationRequestWrapper );
		}

		public virtual IBackplaneBusMaster_Wrapper CreateBackplaneBusMaster_Wrapper( )
		{
			return CreateNewBackplaneBusMaster_Wrapper( this, m_factory.CreateBackplaneBusMaster(), m_cyclicLedFlashManager );
		}

		public virtual IModule_Wrapper CreateModule_Wrapper( IBackplaneBusMaster backplaneBusMaster, System.Int32 slot, System.Int32 slotOffset,
			System.Int32 fSourceAdress, System.Int32 fDestinationAdress, ICyclicLedFlashManager cyclicLedFlashManager )
		{
			IModule module = backplaneBusMaster.CreateModule( (byte)slot, (byte)slotOffset, (ushort)fSourceAdress, (ushort)fDestinationAdress );
			return new Siemens.Welrator.Safety.FAL.CLR.Internal.Module_Wrapper( this, module, cyclicLedFlashManager );
		}

		public virtual IModule_Wrapper CreateModule_Wrapper( IBackplaneBusMaster backplaneBusMaster, System.Int32 slot, System.Int32 slotOffset,
			System.Int32 fSourceAdress, System.Int32 fDestinationAdress, System.Int32 numberOfFModule, System.Int32 numberOfAllFModules,
			ICyclicLedFlashManager cyclicLedFlashManager )
		{
			IModule module = backplaneBusMaster.CreateModule( (byte)slot, (byte)slotOffset, (ushort)fSourceAdress, (ushort)fDestinationAdress,
				(byte)numberOfFModule, (byte)numberOfAllFModules );
			return new Siemens.Welrator.Safety.FAL.CLR.Internal.Module_Wrapper( this, module, cyclicLedFlashManager );
		}

		/// <summary>
		/// Lets go of the layer's factory and of the wrapped device access and termination request;
		/// the cyclic LED flash manager is the caller's.
		/// </summary>
		private void ReleaseAllObjects( )
		{
			m_factory = null;
			m_DeviceOnlineAccess = null;
			m_TerminationRequest_Wrapper = null;
		}
	}
}
