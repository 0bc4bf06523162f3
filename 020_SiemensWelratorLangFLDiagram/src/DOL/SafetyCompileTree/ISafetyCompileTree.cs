/*
 * Declares three contracts for a classic tree: a factory that creates one from an ICompileUnit,
 * the dependencies it can query, and the tree's own operations. GetNewClassicTree returns the
 * internal tree. Its TryGetClassicRootNode reports through its bool result whether a root is
 * available, and FreeAllocatedNativeTemps takes that root back.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree
{
	internal interface IFLDClassicTreeDlc
	{
		IFLDClassicTreeInternal GetNewClassicTree(ICompileUnit compileUnit);
	}

	internal interface IFLDClassicTreeDependency
	{
		ProgrammingLanguage CompileUnitLanguage { get; }
		IBlock Parent { get; }
		IIdentManager IdentManager { get; }
		IIECPLBlockCompiler BlockCompiler { get; }
		bool IsPlusPLC { get; }
		IFLDNet GetNewFLDNetInstance();
		TargetType GetTargetType(IFLDNet net);
	}

	internal interface IFLDClassicTreeInternal
	{
		bool TryGetClassicRootNode(out IClassicNode root);
		/// <summary>
		/// lastStatementUsingTemps defaults to null, so callers may free temps without naming a
		/// last statement.
		/// </summary>
		void FreeAllocatedNativeTemps(IClassicNode root, IPlusStatement lastStatementUsingTemps = null);
	}
}
