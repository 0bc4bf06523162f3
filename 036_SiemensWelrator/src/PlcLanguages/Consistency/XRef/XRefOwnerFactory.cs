/*
 * Builds cross-reference owners for compile units, block-interface objects and variable tables by
 * loading kind-specific factories through the working context. A compile unit gets a factory
 * chosen by its programming language unless its parent's know-how protection is active; in that
 * case, or for an unlisted language, it falls back to an XRefOwnerProxy holding only the unit's
 * RefID. A factory that cannot be loaded or lacks the expected interface raises
 * InvalidOperationException.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
	public static class XRefOwnerFactory
	{
		public static IXRefOwner CreateForCompileUnit(ICompileUnit cu, IWorkingContext workingContext)
		{
			if (cu == null)
			{
				throw new ArgumentNullException("cu");
			}
			IXRefOwner xrefOwner;
			IXRefOwnerFactoryCompileUnit ixrefOwnerFactoryCompileUnit = null;
			// The test passes when the parent is not know-how protected or its protection is
			// inactive; only an active protection skips the language switch.
			if (!cu.Parent.IsKnowHowProtected || !cu.Parent.IsKnowHowProtectionActive(false))
			{
				switch (cu.ProgrammingLanguage)
				{
				case ProgrammingLanguage.STL:
					ixrefOwnerFactoryCompileUnit = XRefOwnerFactory.LoadXRefOwnerFactoryByDlc(workingContext, "Siemens.Welrator.PlcLanguages.BlockLogic.XRef.STLXRefOwnerFactory");
					break;
				case ProgrammingLanguage.BRIVOBEX:
					ixrefOwnerFactoryCompileUnit = XRefOwnerFactory.LoadXRefOwnerFactoryByDlc(workingContext, "Siemens.Welrator.PlcLanguages.BrivobexPLL.Consistency.XRef.BrivobexXRefOwnerFactoryDlc");
					break;
				case ProgrammingLanguage.FDB:
				// Several language values share one factory; for example FBD and FUP both load the
				// FLD factory.
				case ProgrammingLanguage.FBD:
				case ProgrammingLanguage.FUP:
				case ProgrammingLanguage.SHA300:
					ixrefOwnerFactoryCompileUnit = XRefOwnerFactory.LoadXRefOwnerFactoryByDlc(workingContext, "Siemens.Welrator.PlcLanguages.BlockLogic.XRef.FLDXRefOwnerFactory");
					break;
				case ProgrammingLanguage.CEM:
					ixrefOwnerFactoryCompileUnit = XRefOwnerFactory.LoadXRefOwnerFactoryByDlc(workingContext, "Siemens.Welrator.Lang.Cem.Logic.DOL.Consistency.XRefOwner.CemXRefOwnerDlc");
					break;
				case ProgrammingLanguage.GRAPH:
				case ProgrammingLanguage.SHACON:
				case ProgrammingLanguage.SHAGEN:
				case ProgrammingLanguage.UDFBLOCK:
				case ProgrammingLanguage.BID:
					ixrefOwnerFactoryCompileUnit = XRefOwnerFactory.LoadXRefOwnerFactoryByDlc(workingContext, "Siemens.Welrator.PlcLanguages.GraphBlockLogic.GraphXRefOwnerFactory");
					break;
				}
			}
			// The factory is null here for protected parents and for languages without a case,
			// which leads to the proxy.
			if (ixrefOwnerFactoryCompileUnit != null)
			{
				xrefOwner = ixrefOwnerFactoryCompileUnit.CreateXRefOwner(cu);
			}
			else
			{
				xrefOwner = new XRefOwnerProxy(cu.RefID);
			}
			return xrefOwner;
		}

		public static IXRefOwner CreateForBIS(ICoreObject co, IWorkingContext workingContext)
		{
			// Loaded through WorkingContextExtensionFacade rather than DlcManager.Load; a null
			// result throws instead of returning.
			IXRefOwnerFactory xrefOwnerFactory = WorkingContextExtensionFacade.Instance.LoadDlc<IXRefOwnerFactory>(workingContext, "Iecpl.BlockInterface.XRefOwnerFactory");
			if (xrefOwnerFactory == null)
			{
				throw new InvalidOperationException("Could not retrieve Dlc BISXRefOwnerFactoryDlc.");
			}
			return xrefOwnerFactory.CreateXRefOwner(co);
		}

		public static IXRefOwner CreateForVAT(ICoreObject co, IWorkingContext workingContext)
		{
			// The as cast turns a Dlc of the wrong type into null, so a missing and a mismatched
			// Dlc end in the same exception.
			IXRefOwnerFactory xrefOwnerFactory = workingContext.DlcManager.Load("PlcLanguages.VatServiceXRefOwnerFactory") as IXRefOwnerFactory;
			if (xrefOwnerFactory == null)
			{
				throw new InvalidOperationException("Could not retrieve Dlc VatServiceXRefOwnerFactory or the Dlc does not implement interface IXRefOwnerFactory.");
			}
			return xrefOwnerFactory.CreateXRefOwner(co);
		}

		private static IXRefOwnerFactoryCompileUnit LoadXRefOwnerFactoryByDlc(IWorkingContext workingContext, string dlcId)
		{
			// Never returns null: callers get either a factory or an exception.
			IXRefOwnerFactoryCompileUnit ixrefOwnerFactoryCompileUnit = workingContext.DlcManager.Load(dlcId) as IXRefOwnerFactoryCompileUnit;
			if (ixrefOwnerFactoryCompileUnit == null)
			{
				throw new InvalidOperationException(string.Format("Could not retrieve Dlc {0} or the Dlc does not implement interface IXRefOwnerFactoryCompileUnit.", dlcId));
			}
			return ixrefOwnerFactoryCompileUnit;
		}
	}
}
