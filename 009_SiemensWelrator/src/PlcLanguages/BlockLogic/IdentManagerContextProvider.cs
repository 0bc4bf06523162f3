using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary> Provides an implementation of the IIdentManagerContextProvider interface. </summary>
	internal sealed class IdentManagerContextProvider : DlcBase, IIdentManagerContextProvider
	{
		/// <summary>
		/// Identifies the compiler that owns this context.
		/// </summary>
		private const string CompilerId = "256E1960-4E24-4683-B45C-42199F207B31";

		/// <summary> Returns an instance of the identifier manager context. </summary>
		public IIdentManagerContext GetIdentManagerContext(ICoreObject identManagerHost)
		{
			// The cast to object makes this a reference-null check, so no == operator overloaded
			// on the interface's runtime type can change the outcome.
			if(null == (object)identManagerHost)
				throw new System.ArgumentNullException("identManagerHost");

			// Transient globals are always enabled for this context, whatever the host is.
			const bool hasTransGlobals = true;

			// Optional globals apply only when the host is transient or an online object.
			bool hasOptGlobals = (identManagerHost.IsTransient || identManagerHost.IsOnlineObject());

			// Check if the object is a block object
			bool isBlock = identManagerHost.IsBlock();

			// Create instance of the identifier manager context
			return new IdentManagerContext(CompilerId,
				identManagerHost,
				IdentManagerContextType.Default,
				false,
				isBlock,
				hasOptGlobals,
				hasTransGlobals);
		}
	}
}
