/*
 * Writes the outcome of a code block compile back into the block. It decides success only by
 * whether the result lists any errors. It passes the generated blobs, together with the block's
 * loadable binary store, to the data synchronizer and stores the type-info download keys. It also
 * sets the type-modified timestamp when asked to. It finishes by updating the block's change state
 * and last compile timestamp with that success flag.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Compile;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeWorkflow.CompilerRunner;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.PlcLanguages.BlockLogic;

// ReSharper disable once CheckNamespace

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile;

internal class CodeBlockCompileResultSynchronizer : ICompileResultSynchronizer
{
    private readonly ICodeBlockCompileResultReader m_CodeBlockCompileResult;
    private readonly ICodeBlockCompileResultSynchronizer m_CompileResultDataSynchronizer;
    private readonly ICodeBlock m_CodeBlock;

    internal CodeBlockCompileResultSynchronizer(
        ICodeBlockCompileResultReader codeBlockCompileResult,
        ICodeBlockCompileResultSynchronizer compileResultDataSynchronizer,
        ICodeBlock codeBlock)
    {
        m_CodeBlockCompileResult = codeBlockCompileResult;
        m_CompileResultDataSynchronizer = compileResultDataSynchronizer;
        m_CodeBlock = codeBlock ?? throw new ArgumentNullException(nameof(codeBlock));
    }

    void ICompileResultSynchronizer.Synchronize()
    {
        var compileResult = true;

        // A single error entry is enough to mark the compile as failed. An empty error list keeps
        // it true.
        foreach (var error in m_CodeBlockCompileResult.Errors)
        {
            compileResult = false;
        }

        var resultOfInterfaceGeneration = m_CodeBlockCompileResult.ConfiguredTypesGenerationResult;
        var store = GetCompileResultStore();
        // The cast requires OmspBlobs to be a List<byte[]> at runtime. Any other collection type
        // throws InvalidCastException.
        m_CompileResultDataSynchronizer.Synchronize((List<byte[]>)resultOfInterfaceGeneration.OmspBlobs, store);
        m_CodeBlock.SetExpandoDataRaw("OMSpTypeInfoDownloadKeys", resultOfInterfaceGeneration.OmspTypeInfoDownloadKeys);

        // Only when the generation result asks for it is the timestamp written and the block
        // interface told the new value, so both see the same time.
        if (resultOfInterfaceGeneration.UpdateOmspTypeModified)
        {
            m_CodeBlock.TimeStamps.Set(Timestamps.OmspTypeModified, resultOfInterfaceGeneration.NewOmspTypeModified);
            ((IBlockInterfaceParallelCompileSupport)m_CodeBlock.BlockInterface).NotifyOmspTypeModifiedUpdated(resultOfInterfaceGeneration.NewOmspTypeModified);
        }

        CompilerUtilities.UpdateCurrentChangeState(m_CodeBlock, compileResult);
        CompilerUtilities.UpdateLastCompileTimestamp((IBlockInternal)m_CodeBlock, compileResult);
    }

    /// <summary>
    /// Creates the loadable binary if the block has none yet. The cast requires that binary to
    /// implement the result store interface.
    /// </summary>
    private IPlusLoadableEntityCompileResultStore GetCompileResultStore() =>
        (IPlusLoadableEntityCompileResultStore)m_CodeBlock.GetOrCreateLoadableBinary();
}
