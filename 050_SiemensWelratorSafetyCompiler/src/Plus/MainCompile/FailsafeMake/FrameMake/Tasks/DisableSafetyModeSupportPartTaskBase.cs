using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HUB;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.CrossReference.Common;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.DataGeneration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.Interfaces.BuildingBlocks.Factory;
using Siemens.Welrator.Lang.Interfaces;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Finder;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLIdent;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Constants.Project;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Generation;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Model.CompileSafetyConfiguration;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;

/// <summary>
/// Base class for <see cref="IDisableSafetyModeSupportPartTask"/>s.
/// </summary>
internal abstract class DisableSafetyModeSupportPartTaskBase : IDisableSafetyModeSupportPartTask
{
    /// <summary>
    /// Cached result of the lookup in Resolve or of LoadSupportBlock; null means no library block
    /// with SupportBlockName was found.
    /// </summary>
    private IFBlock m_SupportBlock;

    /// <summary>
    /// A failsafe library service.
    /// </summary>
    protected readonly IFailsafeLibraryService m_FailsafeLibraryService;

    /// <summary>
    /// A knowhow, to access FLX Library blocks.
    /// </summary>
    protected readonly ILibraryKnowHowPlus m_KnowHow;

    /// <summary>
    /// A service to create blocks.
    /// </summary>
    protected readonly IBlockGenerationService m_BlockGenerationService;

    /// <summary>
    /// An F program.
    /// </summary>
    protected readonly IFProgram m_FProgram;

    /// <summary>
    /// Indicates if the support block has already been resolved.
    /// </summary>
    protected bool m_Resolved;

    private readonly IBlockService m_BlockService;

    /// <summary>
    /// Initializes a new instance of the <see cref="DisableSafetyModeSupportPartTaskBase"/> class.
    /// </summary>
    /// <param name="fProgram">An f program</param>
    /// <param name="blockService">A block service</param>
    /// <param name="failsafeLibraryService">An failsafe library service</param>
    /// <param name="knowHow">A knowhow object to load blocks</param>
    /// <param name="blockGenerationService">BlockGenerationService</param>
    /// <exception cref="ArgumentNullException">One of the arguments is null.</exception>
    protected DisableSafetyModeSupportPartTaskBase(IFProgram fProgram, IBlockService blockService,
                                                   IFailsafeLibraryService failsafeLibraryService, ILibraryKnowHowPlus knowHow,
                                                   IBlockGenerationService blockGenerationService)
    {
        m_FProgram = fProgram ?? throw new ArgumentNullException(nameof(fProgram));
        m_BlockService = blockService ?? throw new ArgumentNullException(nameof(blockService));
        m_FailsafeLibraryService = failsafeLibraryService ?? throw new ArgumentNullException(nameof(failsafeLibraryService));
        m_KnowHow = knowHow ?? throw new ArgumentNullException(nameof(knowHow));
        m_BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException(nameof(blockGenerationService));
    }

    #region IDisableSafetyModeSupportPartTask Members

    /// <summary>
    /// Gets the name of the support block.
    /// </summary>
    /// <value>The name of the block.</value>
    protected abstract string SupportBlockName
    {
        get;
    }
    
    /// <summary>
    /// Gets the support block - if one exists.
    /// </summary>
    /// <param name="supportBlock">The support block.</param>
    /// <returns>true if a support block was found.</returns>
    public bool TryGetSupportBlock(out IFBlock supportBlock)
    {
        // Resolve may replace a cached block that is no longer valid, so the out value reflects
        // the current program rather than a stale reference.
        Resolve();
        supportBlock = m_SupportBlock;
        return supportBlock != null;
    }

    /// <summary>
    /// Loads or generates the support block and adds it to the project.
    /// </summary>
    /// <returns>The support block</returns>
    public virtual IFBlock LoadSupportBlock()
    {
        try
        {
            // Any exception other than FailsafeLibraryElementNotFoundException propagates, and
            // then m_Resolved and the previous block are left unchanged.
            m_SupportBlock = LoadSupportBlockInternal();
        }
        catch (FailsafeLibraryElementNotFoundException)
        {
            // A missing library element is reported as a user-facing failsafe error instead of an
            // internal exception.
            throw new FailsafeUserException("Compiler", FeedbackMessage.BuildFromPlatform4FailsafeLibraryFock4Winter2021FileIsMissing, Array.Empty<MultilingualText>());
        }

        // Marks the freshly loaded block as resolved, so a later TryGetSupportBlock returns it
        // without searching the program again.
        m_Resolved = true;
        return m_SupportBlock;
    }

    protected abstract IFBlock LoadSupportBlockInternal();

    public abstract IFInstanceDataBlock GetOrCreateSupportBlockIdb(IFRuntimegroup runtimegroup, IFBlock functionBlock);

    public abstract void CleanUpIdb(IFRuntimegroup runtimegroup);

    /// <summary>
    /// The disable safety mode can only be used if an enable safety mode is used.
    /// </summary>
    /// <returns>true, if the value for the property <see cref="P:Siemens.Welrator.Safety.Interface.FOM.IFProgramSettings.SafetyModeCanBeDisabled" /> of it's <see cref="T:Siemens.Welrator.Safety.Interface.FOM.IFProgramSettings" /> is true.</returns>
    /// <seealso cref="P:Siemens.Welrator.Safety.Interface.FOM.IFProgramSettings.SafetyModeCanBeDisabled" />
    public bool SafetyModeCanBeDisabled => m_FProgram.FCpu.FProgramSettings.SafetyModeCanBeDisabled;

    public abstract bool NeedsCodedBlock { get; }

    #endregion

    /// <summary>
    /// Lazily finds an existing library block named SupportBlockName in the F program; it searches
    /// again only when the cached block has become invalid.
    /// </summary>
    private void Resolve()
    {
        // A block that was deleted or replaced reports IsValid false; dropping it forces a new
        // search so a dead reference is never handed out.
        if (m_Resolved && m_SupportBlock is { IsValid: false })
        {
            /* needs to be resolved again. */
            m_SupportBlock = null;
            m_Resolved = false;
        }

        if ( m_Resolved )
        {
            return;
        }

        m_SupportBlock = null;
        // Set before the search, so a program without the block is not searched again on every
        // call.
        m_Resolved = true;
        // SingleOrDefault throws if two library blocks share SupportBlockName, so at most one such
        // block is expected in the program. Blocks of other origin with the same name are ignored.
        var same = m_FProgram.GetAllFBlocks()
                             .SingleOrDefault(t => t.FBlockExtension.Origin ==
                                                   FBlockExtensions.BlockOrigin.Library &&
                                                   t.BlockName == SupportBlockName);
        if ( same != null )
        {
            m_SupportBlock = same;
        }
    }

    [Obsolete("TODO: The Library or BlockGenService should handle the block numbering ONLY!")]
    protected int GetNextFreeSystemBlockNumber()
    {
        // Looks for the next free FB number, passing 187 as the value the finder works from.
        return m_FProgram.GetBlockNumbersFinder(m_BlockService)
                         .GetNextFreeBlockNumber(BlockClass.FB, 187);
    }
}
