/*
 * Supplies the compile workflow with the parts needed for code blocks. Each method first verifies
 * that the entity is a block entity of type "CodeBlock" whose object is a code block. It then
 * returns a part: the interface compiler, code compiler, body preparer, environment restorer,
 * foreground compiler or result synchronizer. It also reports which compile steps run. Locked KHP
 * blocks get separate or no-op parts and only the foreground step. Environment restorers are
 * created per programming language and cached in this instance. The injected preparer and
 * foreground compiler are shared by every entity.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOL.Compile.Interface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Build.DOLInternal.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.Logging;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Infrastructure.DI.BlockHandling;
using Siemens.Welrator.Lang.SharedServices;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.PlcLanguages.BlockLogic;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile;

internal class CodeBlockCompilerFactory : ICompilerPlugIn
{
    private readonly IBlockDataCollector m_BlockDataCollector;
    private readonly ICompileUnitDataCollector m_CompileUnitDataCollector;
    private readonly ICodeBlockCompileResultSynchronizer m_CompileResultDataSynchronizer;
    /// <summary>
    /// Keyed by language. A null restorer is cached too, so the bootstrap is asked only once per
    /// language and later calls fall back to a no-op.
    /// </summary>
    private readonly IDictionary<ProgrammingLanguage, IEntityEnvironmentRestorer?> m_CodeBlockCompileEntityEnvironmentRestorers;
    private readonly IEntityForegroundCompiler m_CodeBlockEntityForegroundCompiler;
    private readonly IEntityBodyPreparer m_EntityBodyPreparer;

    public CodeBlockCompilerFactory(
        IBlockDataCollector blockDataCollector,
        ICompileUnitDataCollector compileUnitDataCollector,
        ICodeBlockCompileResultSynchronizer compileResultDataSynchronizer,
        IEntityForegroundCompiler entityCodeBlockForegroundCompiler,
        IEntityBodyPreparer entityBodyPreparer)
    {
        m_BlockDataCollector = blockDataCollector ?? throw new ArgumentNullException(nameof(blockDataCollector));
        m_CompileUnitDataCollector = compileUnitDataCollector ?? throw new ArgumentNullException(nameof(compileUnitDataCollector));
        m_CompileResultDataSynchronizer = compileResultDataSynchronizer ?? throw new ArgumentNullException(nameof(compileResultDataSynchronizer));
        m_CodeBlockCompileEntityEnvironmentRestorers = new Dictionary<ProgrammingLanguage, IEntityEnvironmentRestorer?>();
        // Returned unchanged by CreateForegroundCompiler for every supported language.
        m_CodeBlockEntityForegroundCompiler = entityCodeBlockForegroundCompiler;
        m_EntityBodyPreparer = entityBodyPreparer ?? throw new ArgumentNullException(nameof(entityBodyPreparer));
    }

    public IEntityInterfaceCompiler CreateInterfaceCompiler(ICompileEntity compileEntity)
    {
        var codeBlock = VerifyAndGetCodeBlock(compileEntity);
        // Locked KHP blocks compile their interface through a separate compiler.
        if (CompilerUtilities.IsLockedKhpBlock(codeBlock))
        {
            return new KhpBlockInterfaceCompiler(codeBlock);
        }

        return new CodeBlockInterfaceCompiler(codeBlock);
    }

    public IEntityCompiler CreateCodeCompiler(ICompileEntity compileEntity, ICompileSession compileSession)
    {
        var codeBlock = VerifyAndGetCodeBlock(compileEntity);

        // Block-level and per-compile-unit data are collected here, and the created compiler
        // receives them as inputs together with the session.
        var blockDataProvider = m_BlockDataCollector.Collect(codeBlock);
        var compileUnitDataCollection = m_CompileUnitDataCollector.Collect(codeBlock);

        return CodeBlockCompilerBootstrap.CreateCodeBlockCompiler(blockDataProvider, compileSession, compileUnitDataCollection);
    }

    public ICompileResultSynchronizer CreateResultSynchronizer(ICompileLogger? logger, ICompileEntity compileEntity, CompileResult compileResult)
    {
        if (compileResult is null)
        {
            throw new ArgumentNullException(nameof(compileResult));
        }

        // Payload may not be an ICodeBlockCompileResultReader; then null is passed on and Synchronize
        // fails on its first access.
        var codeBlockCompileResult = compileResult.Payload as ICodeBlockCompileResultReader;

        var codeBlock = VerifyAndGetCodeBlock(compileEntity);
        // Checked after the entity is verified, so a wrong entity is reported before a missing
        // logger. The logger is not passed on to the synchronizer.
        if (logger is null)
        {
            throw new ArgumentNullException(nameof(logger));
        }

        return new CodeBlockCompileResultSynchronizer(codeBlockCompileResult!, m_CompileResultDataSynchronizer, codeBlock);
    }

    public IEntityCompileWorkflow GetEntityCompileWorkflow(ICompileEntity compileEntity)
    {
        var codeBlock = VerifyAndGetCodeBlock(compileEntity);

        if (CompilerUtilities.IsLockedKhpBlock(codeBlock))
        {
            // Locked KHP blocks run only the foreground step, whatever the feature toggles say.
            return EntityCompileWorkflow.ForegroundCompileOnly;
        }

        var executeBackgroundCompile = ShouldExecuteBackgroundCompile(codeBlock);

        // Foreground compile needs both a supported language and its feature toggle. For example,
        // an STL block with both toggles on gets both steps, while a language outside the
        // supported list gets neither.
        return EntityCompileWorkflow.Create(
            executeForegroundCompile: IsProgrammingLanguageSupportedInForeground(codeBlock.Language) && FeatureBuildParallelCompile.ForegroundCompile.IsEnabled(),
            executeBackgroundCompile: executeBackgroundCompile);
    }

    public IEntityBodyPreparer CreateBodyPreparer(ICompileEntity compileEntity)
    {
        var codeBlock = VerifyAndGetCodeBlock(compileEntity);
        if (CompilerUtilities.IsLockedKhpBlock(codeBlock))
        {
            return NoOpCompiler.CreateEntityBodyPreparer();
        }

        var programmingLanguage = codeBlock.Language;
        if (programmingLanguage is ProgrammingLanguage.LADDER or ProgrammingLanguage.H7)
        {
            // H7 and LD code blocks do not use m_EntityBodyPreparer
            return NoOpCompiler.CreateEntityBodyPreparer();
        }

        return m_EntityBodyPreparer;
    }

    public IEntityEnvironmentRestorer? CreateEnvironmentRestorer(ICompileEntity compileEntity)
    {
        var codeBlock = VerifyAndGetCodeBlock(compileEntity);
        // The working context is read before the KHP check. For each language, only the first
        // block asked about supplies the context for the cached restorer that all later blocks of
        // that language reuse.
        var workingContext = ((IBusinessLogicObject)codeBlock).CoreObject.GetWorkingContext();

        if (CompilerUtilities.IsLockedKhpBlock(codeBlock))
        {
            return NoOpCompiler.CreateEntityEnvironmentRestorer();
        }

        // The first request for a language creates and stores the restorer. Later requests for
        // that language return the stored one.
        if (!m_CodeBlockCompileEntityEnvironmentRestorers.ContainsKey(codeBlock.Language))
        {
            m_CodeBlockCompileEntityEnvironmentRestorers.Add(
                codeBlock.Language,
                CodeBlockCompilerBootstrap.CreateCodeBlockEnvironmentRestorer(codeBlock.Language, workingContext));
        }

        // A cached null is replaced by a fresh no-op restorer on each call.
        return m_CodeBlockCompileEntityEnvironmentRestorers[codeBlock.Language] ?? NoOpCompiler.CreateEntityEnvironmentRestorer();
    }

    public IEntityForegroundCompiler CreateForegroundCompiler(ICompileEntity compileEntity)
    {
        var codeBlock = VerifyAndGetCodeBlock(compileEntity);

        if (CompilerUtilities.IsLockedKhpBlock(codeBlock))
        {
            return new TiaForegroundKhpCodeBlockCompiler();
        }

        if (IsProgrammingLanguageSupportedInForeground(codeBlock.Language))
        {
            return m_CodeBlockEntityForegroundCompiler;
        }

        // Reached only for languages outside the foreground list, for example any language not in
        // either switch arm.
        throw new NotSupportedException("Foreground compiler is not supported for CodeBlock");
    }

    /// <summary>
    /// Accepts the same twelve languages that ShouldExecuteBackgroundCompile lists. The FBD/LAD and
    /// STL variants are checked through the two helpers below.
    /// </summary>
    private bool IsProgrammingLanguageSupportedInForeground(ProgrammingLanguage language) =>
        language switch
        {
            ProgrammingLanguage.LADDER or
                ProgrammingLanguage.H7 or
                ProgrammingLanguage.BRIVOBEX or
                ProgrammingLanguage.GRAPH or
                ProgrammingLanguage.IECST or
                ProgrammingLanguage.F_GRAPH => true,
            _ => IsFBDLADProgrammingLanguage(language)
                 || IsSTLProgrammingLanguage(language)
        };

    private bool IsFBDLADProgrammingLanguage(ProgrammingLanguage language)
    {
        return language is ProgrammingLanguage.FBD
            or ProgrammingLanguage.FBD_DIAGNOSTIC
            or ProgrammingLanguage.F_GRAPH_FBD
            or ProgrammingLanguage.F_GRAPH_LAD;
    }

    private bool IsSTLProgrammingLanguage(ProgrammingLanguage language)
    {
        return language is ProgrammingLanguage.STL or ProgrammingLanguage.STL_DIAGNOSTIC;
    }

    private ICodeBlock VerifyAndGetCodeBlock(ICompileEntity compileEntity)
    {
        var blockCompileEntity = compileEntity as IBlockCompileEntity;
        // Both tests use the same type check, so blockCompileEntity is non-null past this point.
        if (compileEntity is not IBlockCompileEntity)
        {
            throw new ArgumentException("CompileEntity must be an IBlockCompileEntity", nameof(compileEntity));
        }

        // and nothing else
        if (compileEntity.EntityType != "CodeBlock")
        {
            throw new ArgumentException("CompileEntity must be a CodeBlock", nameof(compileEntity));
        }

        // The checks run in order: block entity, then the "CodeBlock" type name, then the object's
        // type. The first failure throws an ArgumentException.
        if (blockCompileEntity.IecplObject is not ICodeBlock codeBlock)
        {
            throw new ArgumentException("IecplObject must be a CodeBlock", nameof(compileEntity));
        }

        return codeBlock;
    }

    private bool ShouldExecuteBackgroundCompile(ICodeBlock codeBlock)
    {
        // Returns false for locked KHP blocks even though GetEntityCompileWorkflow returns early
        // for them.
        return !CompilerUtilities.IsLockedKhpBlock(codeBlock)
               && FeatureBuildParallelCompile.CodeBlockParallelCompile.IsEnabled()
               && codeBlock.Language switch
               {
                   ProgrammingLanguage.STL or
                       ProgrammingLanguage.STL_DIAGNOSTIC or
                       ProgrammingLanguage.FBD or
                       ProgrammingLanguage.FBD_DIAGNOSTIC or
                       ProgrammingLanguage.F_GRAPH_FBD or
                       ProgrammingLanguage.F_GRAPH_LAD or
                       ProgrammingLanguage.LADDER or
                       ProgrammingLanguage.BRIVOBEX or
                       ProgrammingLanguage.GRAPH or
                       ProgrammingLanguage.IECST or
                       ProgrammingLanguage.H7 or
                       ProgrammingLanguage.F_GRAPH => true,
                   _ => false
               };
    }
}
