/*
 * Chooses the force overlay icon for a variable from its mark flags. Forced takes precedence over
 * P1Forced, which takes precedence over P0Forced. When the chosen flag is set but none of the
 * ident's debug mark values carries the Forces job flag, Error is shown instead. Without any of
 * the three flags the result is None.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using JobFlags = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.DebugValueJobFlags;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Stelle den Wert des Force-Icons sicher
	/// </summary>
	internal static class ForceIconTypeEvaluator
	{
		/// <summary>
		/// Selecter des Icons
		/// </summary>
		/// <param name="markFlags">Mark Flags</param>
		/// <param name="ident">Ident</param>
		/// <returns>Overlay Icons Type</returns>
		public static OverlayIcons GetForceIconType(Marks markFlags, IIdent ident)
		{
			OverlayIcons iconType = OverlayIcons.None;

			// The branches are ordered, so if both Forced and P1Forced are set, only Forced is
			// evaluated.
			if ((markFlags & Marks.Forced) == Marks.Forced)
			{
				iconType = IsForceOk(ident) ? OverlayIcons.Forced : OverlayIcons.Error;
			}
			else if ((markFlags & Marks.P1Forced) == Marks.P1Forced)
			{
				iconType = IsForceOk(ident) ? OverlayIcons.P1Forced : OverlayIcons.Error;
			}
			else if ((markFlags & Marks.P0Forced) == Marks.P0Forced)
			{
				iconType = IsForceOk(ident) ? OverlayIcons.P0Forced : OverlayIcons.Error;
			}

			return iconType;
		}

		private static bool IsForceOk(IIdent ident)
		{
			// An ident that is not ISimpleAccess, or has null mark values, yields false, so a
			// forced mark then shows Error.
			ISimpleAccess simpleAccess = (ident) as ISimpleAccess;
			IDebugMarkValue[] debugMarkValues = simpleAccess?.DebugMarkValues;
			if (debugMarkValues != null)
			{
				foreach (IDebugMarkValue valueElement in debugMarkValues)
				{
					// A single value with the Forces bit is enough to confirm the force.
					if ((valueElement.JobFlags & JobFlags.Forces) != 0)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
