/*
 * Picks the cross-reference check object for a core object by its type and subtype, trying the
 * cases in a fixed order and returning null when none applies. Code blocks need a business-logic
 * block whose language is supported, and supervision containers under a code block are split by
 * whether that block is ProDiag.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.Consistency.XRef
{
	public static class XRefCheckObjectFactory
	{
		public static IXRefCheckObject CreateXRefCheckObject(ICoreObject coreObject, IWorkingContext workingContext)
		{
			// Subtype must be non-null for code and data blocks, since StartsWith is called on it
			// for them.
			string subtype = coreObject.GetAttributeSet<ICoreAttributes>().Subtype;
			// The OB.SMC exclusion overrides the OB prefix, so such blocks fall through to the
			// remaining type tests.
			if (coreObject.IsTypeOf(CodeBlockData.FullName) && (subtype.StartsWith("FB") || subtype.StartsWith("FC") || subtype.StartsWith("OB") || subtype.StartsWith("SFB") || subtype.StartsWith("SFC")) && !subtype.StartsWith("OB.SMC"))
			{
				ICodeBlock codeBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject) as ICodeBlock;
				// ProDiag blocks, and CEM blocks that report no support, get no code-block check
				// object.
				if (codeBlock == null || codeBlock.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.ProDiag || (codeBlock.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.CEM && !codeBlock.IsSupported(true)))
				{
					return null;
				}
				return new XRefCheckObjectCodeBlock(coreObject, workingContext);
			}
			// Data blocks whose subtype starts with DB.TO are excluded, while user types are taken
			// regardless of subtype.
			if ((coreObject.IsTypeOf(DataBlockData.FullName) && !subtype.StartsWith("DB.TO")) || coreObject.IsTypeOf(UserTypeData.FullName))
			{
				return new XRefCheckObjectBIS(coreObject, workingContext);
			}
			if (coreObject.IsTypeOf(VarTableData.FullName))
			{
				return new XRefCheckObjectVAT(coreObject, workingContext);
			}
			if (coreObject.IsTypeOf(SupervisionContainerData.FullName) && coreObject.GetParent().IsTypeOf(CodeBlockData.FullName))
			{
				ICodeBlock codeBlock2 = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(coreObject.GetParent()) as ICodeBlock;
				if (codeBlock2 == null)
				{
					return null;
				}
				// The parent block's language chooses between the global and the block-type
				// supervision container checks.
				if (codeBlock2.Language == Lang.BlockHandling.DOLExternal.ProgrammingLanguage.ProDiag)
				{
					return new XRefCheckObjectGlobalSupervisionContainer(coreObject, workingContext);
				}
				return new XRefCheckObjectBlockTypeSupervisionContainer(coreObject, workingContext);
			}
			if (coreObject.IsTypeOf(BlockInstSupervisionContainerData.FullName))
			{
				return new XRefCheckObjectBlockInstanceSupervisionContainer(coreObject, workingContext);
			}
			if (coreObject.IsTypeOf(UDTTypeSupervisionContainerData.FullName))
			{
				return new XRefCheckObjectUdtTypeSupervisionContainer(coreObject, workingContext);
			}
			if (coreObject.IsTypeOf(UDTInstSupervisionContainerData.FullName))
			{
				return new XRefCheckObjectUdtInstanceSupervisionContainer(coreObject, workingContext);
			}
			return null;
		}
	}
}
