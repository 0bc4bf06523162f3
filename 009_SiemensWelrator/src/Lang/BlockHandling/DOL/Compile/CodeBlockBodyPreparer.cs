using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.Types.DOLExternal.Docking;
using Siemens.Welrator.PlcLanguages.BlockLogic;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile;

/// <summary>
///     Responsible to prepare compiler body. In us case mostly to perform identman checks.
/// </summary>
public class CodeBlockBodyPreparer : IEntityBodyPreparer
{
    public bool Prepare(ICompileEntity entity, bool deepCheckNeeded)
    {
        // We don't need to check entity type as is already declared on the interface.
        var codeBlock = (entity as IBlockCompileEntity)?.IecplObject as ICodeBlock
                        ?? throw new ArgumentException("Entity is not a CodeBlock!", nameof(entity));

        // Registration lasts only for the using scope, so all ident checks below must run inside
        // it.
        var identManager = (IIdentManager)codeBlock.IdentManager;

        using (identManager.Register(IdentManagerRegisterMode.Online))
        {
            // This sets compilation context,
            // the same is done in foreground for other compilers (H7, Statement list, Structured text).
            using var activateCompileForUpdateCalls = new ActivateUnitCompilerForUpdateCalls(codeBlock);
            {
                // Deep check applies only to this run and is reset before returning. If
                // UpdateIdentsAndNetworks throws, the flag is not reset.
                identManager.DeepCheckForMake = deepCheckNeeded;
                var result = UpdateIdentsAndNetworks(identManager, codeBlock);
                identManager.DeepCheckForMake = false;
                return result;
            }
        }
    }

    /// <summary>
    /// Performs all updates like done in the foreground part of compiling
    /// </summary>
    private bool UpdateIdentsAndNetworks(IIdentManager identManager, ICodeBlock codeBlock)
    {
        // Clears leftover state when called while compile procedures are already active, so stale
        // idents do not leak into this check.
        if (identManager.InsideCompileProcedures)
        {
            identManager.Purge();
        }

        // The target must be current before idents are checked, since the checks depend on it.
        CompilerSettingsUpdateTarget(codeBlock);

        var resultList = identManager.CheckIdentsForMake();
        IDictionary<int, List<OperandUpdateInfo>> identsChanged;
        // No ident problems: an empty change map still lets every compile unit run UpdateMake, and
        // the cross-target copy flag is cleared.
        if (resultList.Count == 0)
        {
            identsChanged = new PEDictionary<int, List<OperandUpdateInfo>>();
            identManager.ResetCrossTargetCopyFlagAfterCompile();
        }
        else
        {
            identsChanged = identManager.AdaptIdents(resultList);
            if (identsChanged.Count > 0)
            {
                // Adjust the modif-timestamp if network changes have been determined.
                codeBlock.TimeStamps.Set(TimestampType.Modified);
            }
        }

        // Runs even without ident changes so each unit is refreshed. Pre-compile procedures come
        // after the units are updated.
        var result = UpdateCompileUnits(codeBlock, identsChanged);
        identManager.DoPreCompileProcedures();
        return result;
    }

    /// <summary>
    /// Informs the compile unit about changes, sets timestamp if necessary, resets idlist,...
    /// </summary>
    private bool UpdateCompileUnits(
        ICodeBlock codeBlock,
        IDictionary<int, List<OperandUpdateInfo>> originIdentsChanged,
        bool updateCalls = true)
    {
        // Any single unit failing makes the whole result false, but the loop still updates all
        // remaining units.
        var compileUnitsUpdated = true;
        var noString = Array.Empty<OperandUpdateInfo>();
        if (originIdentsChanged is null)
        {
            throw new ArgumentNullException(nameof(originIdentsChanged));
        }

        foreach (var unit in codeBlock.CompileUnits)
        {
            if (originIdentsChanged.TryGetValue(unit.RefID, out List<OperandUpdateInfo>? updateInfos))
            {
                if (unit.UpdateMake(updateInfos.ToArray(), updateCalls) is false)
                {
                    compileUnitsUpdated = false;
                }

                // A change limited to local symbols marks the block only as modified; anything
                // else, such as call updates, marks a logic change.
                var changedTimeStamp = IsOnlyLocalSymbolChange(updateInfos)
                    ? TimestampType.Modified
                    : TimestampType.LogicChanged;
                codeBlock.TimeStamps.Set(changedTimeStamp);
            }
            else
            {
                if (!unit.UpdateMake(noString, updateCalls))
                {
                    compileUnitsUpdated = false;
                }
            }
        }

        return compileUnitsUpdated;
    }

    private void CompilerSettingsUpdateTarget(ICodeBlock codeBlock)
    {
        var compilerSettings = codeBlock.GetCompilerSettings();
        if (!compilerSettings.CheckTarget())
        {
            compilerSettings.UpdateTarget();
        }
    }

    /// <summary>
    /// Only OperandUpdateReason LocalSymbolOutOfDate in target compilationUnit, but no Call-UpdateInfos. 
    /// </summary>
    private static bool IsOnlyLocalSymbolChange(List<OperandUpdateInfo> updateInfos)
        => updateInfos.TrueForAll(x => x.Reason == PlcLanguages.PLInterface.SyntaxCheckReason.LocalSymbolOutOfDate);
}
