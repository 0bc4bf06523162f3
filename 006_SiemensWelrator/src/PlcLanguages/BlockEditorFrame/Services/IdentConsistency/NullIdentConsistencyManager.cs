/*
 * A do-nothing IIdentConsistencyManager: edit calls report depth 0, every object counts as
 * consistent, adapt and flag calls are ignored, and ConsistencyChanged never fires.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.IdentConsistency
{
	using System;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	internal class NullIdentConsistencyManager : IIdentConsistencyManager
	{
		void IIdentConsistencyManager.BeginAdapt( IIECPLObject iecplObject, bool invalidIdents )
		{
		}

		int IIdentConsistencyManager.BeginEdit( IIECPLObject iecplObject )
		{
			return 0;
		}

		/// <summary>
		/// The empty accessors keep no handlers, so subscribing and unsubscribing have no effect.
		/// </summary>
		event EventHandler<IdentConsistencyChangedEventArgs> IIdentConsistencyManager.ConsistencyChanged
		{
			add {}
			remove {}
		}

		void IIdentConsistencyManager.EndAdapt( IIECPLObject iecplObject, bool anythingChanged )
		{
		}

		int IIdentConsistencyManager.EndEdit( IIECPLObject iecplObject )
		{
			return 0;
		}

		bool IIdentConsistencyManager.IsConsistent( IIECPLObject iecplObject )
		{
			return true;
		}

		void IIdentConsistencyManager.SetUndoKhpInconsistencyFlag( IIECPLObject iecplObject )
		{
		}

		void IIdentConsistencyManager.RemoveUndoKhpInconsistencyFlag( IIECPLObject iecplObject )
		{
		}

	}
}
