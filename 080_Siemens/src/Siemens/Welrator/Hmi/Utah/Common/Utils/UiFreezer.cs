using System;
using System.ComponentModel.Design;

using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Common.Utils
{
	/// <summary>
	/// A simple class that freezes the command update UI of the editor and unfreezes it
	/// on disposal. This class could possibly be usefull when you encounter
	/// situations that requires a small period of synch, like overwriting etc.
	/// </summary>
	/// <example>
	/// Using (UiFreezer freezer = new UiFreezer())
	/// {
	///		//do thy stuff
	///		//UI command updates are frozen for this scope
	/// }
	/// </example>
	public class UiFreezer : IDisposable
	{
		//-----------------------------------------------------------------------

        /// <summary>
        /// ServiceProvider made available on Construction of this type.
        /// </summary>
        private IServiceProvider provider;
        
		/// <summary>
		/// Default ctor.
		/// </summary>
		public UiFreezer()
		{
            // Freezing happens during construction, so the freeze is in force from the start of a
            // using block. The two-argument constructor chains here first and stores the provider
            // afterwards.
            ReFreeze();
		}
		
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="freezeChangeLog">not evaluated</param>
		/// <param name="provider">The ServiceProvider for HMi change-log services.</param>
		public UiFreezer(bool freezeChangeLog, IServiceProvider provider)
		: this()
		{
            this.provider = provider;
		}

		//-----------------------------------------------------------------------
		/// <summary>
		/// Unfreezes the command update UI.
		/// </summary>
		public void Unfreeze()
		{
			UIFreezeHandler.UnFreezeCommandUpdateUI();
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// Freezes the command update UI again.
		/// </summary>
		public void ReFreeze()
		{
			UIFreezeHandler.FreezeCommandUpdateUI();
		}
		//-----------------------------------------------------------------------
		/// <summary>
		/// A helper that unfreezes all UI services
		/// </summary>
		private void UnfreezeAll()
		{
			Unfreeze();
		}
		//-----------------------------------------------------------------------

		#region IDisposable Members

		/// <summary>
		/// Resets the UI freezer state.
		/// </summary>
		public void Dispose()
		{
			// Dispose unfreezes once, regardless of earlier Unfreeze or ReFreeze calls on this
			// instance. There is no finalizer, so UnFreezeCommandUpdateUI is only reached through
			// Dispose or an explicit Unfreeze.
			UnfreezeAll();
            GC.SuppressFinalize(this);
		}
		#endregion
	}

}
