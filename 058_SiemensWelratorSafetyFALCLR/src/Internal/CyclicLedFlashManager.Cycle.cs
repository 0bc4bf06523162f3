using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	public partial class CyclicLedFlashManager
	{
		private delegate void TimerProcessorDelegate( object syncObject );

		/// <summary>
		/// Flashes the LED of each F-Module added, once. A callback still running after the
		/// release finds no modules.
		/// </summary>
		private void ExecuteFunction( )
		{
			IDictionary<IModule_Wrapper, bool> modulesToCall = m_modulesToCall;

			if( Object.ReferenceEquals( modulesToCall, null ) )
				return;

			foreach( IModule_Wrapper module in new List<IModule_Wrapper>( modulesToCall.Keys ) )
				module.LedFlash();
		}
	}
}
