using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using Siemens.Welrator.Safety.FAL.CLR.Internal;

namespace Siemens.Welrator.Safety.FAL.CLR.Internal
{
	/// <summary>
	/// Calls the registered F-Modules cyclically by means of a timer. If an <c>ISynchronizeInvoke</c>
	/// object is given, the call is passed to its thread when required.
	/// </summary>
	public partial class CyclicLedFlashManager : ICyclicLedFlashManager
	{
		#region data members

		// these objects ares necessary for handling one periodic signal. The member m_cycleTime shows the required periodic
		// duration.

        private volatile int m_cycleTime;
        /// <summary>
        /// May be null, in which case the timer callback runs ExecuteFunction directly on a
        /// thread-pool thread.
        /// </summary>
        private ISynchronizeInvoke m_synchronizeInvoke;
        private System.Threading.Timer m_timer;
        private TimerCallback m_timerCallback;
		
		/// <summary>
		/// Holds the F-Modules that are called cyclically.
		/// </summary>
        private IDictionary<IModule_Wrapper, bool> m_modulesToCall;

		/// <summary>
		/// Called by the timer on each cycle.
		/// </summary>
		private void TimerProcessor( object syncObject )
		{
			// The timer state is the object passed at timer creation, so it is m_synchronizeInvoke
			// and may be null.
			ISynchronizeInvoke syncCtrl  = (ISynchronizeInvoke)syncObject;

			if( !Object.ReferenceEquals( syncCtrl, null ) )
			{
				// Invoke blocks until the UI thread has run the callback, so a slow UI thread
				// holds up this timer thread. Inside that call InvokeRequired is false, so the
				// callback re-enters only once.
				if( syncCtrl.InvokeRequired )
				{
					// to handle control of graphical user interface, use sync object and invoke to communicate
					syncCtrl.Invoke( new TimerProcessorDelegate( TimerProcessor ), new object[]{ syncObject } );
				}
				else
					ExecuteFunction();
			}
			else
				ExecuteFunction();
		}

		#endregion

		#region ctor and dtor
		
		/// <summary>
		/// Default constructor for the class <c>CyclicLedFlashManager</c>.
		/// </summary>
		/// <param name="cycleTime">
		/// Shows the cycle time for the periodic LedFlash signal.
		/// </param>
		/// <param name="synchronizeInvoke">
		/// With cooperation of the <c>ISynchronizeInvoke</c> interface im possible to communicate with the controls
		/// of a graphical user intrface.
		/// </param>
		public CyclicLedFlashManager( ISynchronizeInvoke synchronizeInvoke, System.Int32 cycleTime )
		{ 
			m_cycleTime = cycleTime;
			m_synchronizeInvoke = synchronizeInvoke;
			// Only the keys are used for membership; the bool stored is always true.
			m_modulesToCall = new Dictionary<IModule_Wrapper, bool>();
		}

		private void BeforeDestruct( )
		{
			ReleaseAllObjects( );
		}

		private void ReleaseAllObjects( )
		{
            // Disposes the timer before clearing the map, so no further cycle starts against a
            // cleared map; a callback already running can still finish.
            if (!Object.ReferenceEquals(m_timer, null))
            {
                m_timer.Dispose();
                m_timer = null;
            }

			if( !Object.ReferenceEquals( m_modulesToCall, null ) )
			{
				m_modulesToCall.Clear();
				// After this, AddModule and RemoveModule would dereference null, so the manager
				// cannot be reused after release.
				m_modulesToCall = null;
			}
		}
		
		#endregion
	
		#region public member functions
		
		/// <summary>
		/// Adds a module that has to be called cyclic.
		/// </summary>
		/// <param name="moduleWrapper">
		/// One module holds an F-Module.
		/// </param>
		public virtual void AddModule( IInternalModule_Wrapper moduleWrapper )
		{
			// A module that is already registered is ignored, so adding it twice has no effect. A
			// null key throws ArgumentNullException from the dictionary.
			if( !m_modulesToCall.ContainsKey( moduleWrapper ) )
				m_modulesToCall.Add( moduleWrapper, true );

			// The timer is created lazily on the first registration, with the first tick after one
			// cycle and then one tick per cycle.
			if( Object.ReferenceEquals( m_timer, null ) )
			{
                m_timerCallback = new TimerCallback( TimerProcessor );

                m_timer = new System.Threading.Timer(m_timerCallback, m_synchronizeInvoke, m_cycleTime, m_cycleTime);
			}
		}

		/// <summary>
		/// This function removes a F-Module from the internal cyclic LedFlash indication.
		/// </summary>
		/// <param name="moduleWrapper">
		/// The F-Module is removed based on the reference.
		/// </param>
		/// <returns>
		/// Shows the value stored for the F-Module, or <c>false</c> if it was not registered.
		/// </returns>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public virtual bool RemoveModule( IInternalModule_Wrapper moduleWrapper )
		{
			bool removed = false;

			if( m_modulesToCall.ContainsKey( moduleWrapper ) )
			{
				// Returns the stored value, which AddModule always sets to true.
				removed = m_modulesToCall[moduleWrapper];
				m_modulesToCall.Remove( moduleWrapper );

				// end calling the function
				if( m_modulesToCall.Count == 0 )
				{
					// Stops further ticks before disposing. Dispose alone does not wait for a
					// callback that is already running.
					m_timer.Change( -1, -1 );
          
                    m_timerCallback = null;

                    m_timer.Dispose();
                    m_timer = null;
				}
			}

			return removed;
		}

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            ReleaseAllObjects();
        }

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
			System.GC.KeepAlive(this);
		}
             
		#endregion
	};
}// namespace Siemens.Welrator.Safety.FAL.CLR.Internal
