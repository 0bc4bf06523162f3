using System;

using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR
{
	/// <summary>
	/// Flashes the LED of the F-Modules added to it once a cycle, until they are removed or it is
	/// disposed.
	/// </summary>
	public interface ICyclicLedFlashManager : IDisposable
	{
		void AddModule( IInternalModule_Wrapper moduleWrapper );

		/// <summary>
		/// Returns whether the F-Module was added.
		/// </summary>
		bool RemoveModule( IInternalModule_Wrapper moduleWrapper );
	}
}
