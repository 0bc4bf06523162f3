/*
 * Creates a plain instance data block whose name, and optionally folder and number, come from the
 * caller instead of IdbCreator's compiler defaults. InitializeCreationInformationCore runs the
 * base setup and then overwrites the name, number and folder, falling back to a free user DB
 * number and the safety resources folder when none was given.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class PlainIdbCreator : IdbCreator
  {
    /// <summary>
    /// Leaves the folder and number null, so InitializeCreationInformationCore always picks a free
    /// DB number and the safety resources folder.
    /// </summary>
    protected PlainIdbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu, string idbName)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
    {
      m_IdbName = idbName;
    }

    /// <summary>
    /// The int becomes a non-null m_IdbNumber, so this constructor always fixes the number; a null
    /// folder still falls back to the resources folder.
    /// </summary>
    public PlainIdbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu, string idbName, IFolder folderOfTheIdb, int idbNumber)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
    {
      m_IdbName = idbName;
      m_FolderOfTheIdb = folderOfTheIdb;
      m_IdbNumber = idbNumber;
    }

    protected override string HeaderName
    {
      get
      {
        return "FUSI";
      }
    }

    protected override string Family
    {
      get
      {
        return string.Empty;
      }
    }

    protected override string Author
    {
      get
      {
        return string.Empty;
      }
    }

    protected override FBlockIdentity BlockIdentity
    {
      get
      {
        // The Plain role makes IdbCreator.GetFomObject wrap the created block as an IFPlainBlock.
        return new FBlockIdentity(BlockMainRole.Plain, BlockOrigin.Classic, BlockGroup.IdbFromFunction, BlockName.GenericId);
      }
    }

    protected override void InitializeCreationInformationCore()
    {
      base.InitializeCreationInformationCore();
      // Unlike the base name, no "_IDB" suffix is added here, so the caller's name is used as the
      // proposal as it stands.
      CreationInformation.BlockName = FindUniqueBlockName(BlockNameTemplate.GetObject(m_IdbName, "{0}", string.Empty, 1));
      CreationInformation.BlockNumber = m_IdbNumber ?? GetPlainIdbNumber();
      CreationInformation.Folder = m_FolderOfTheIdb ?? FCpu.ProgamBlockFolder.SafetyResourcesFolder;
    }

    private int GetPlainIdbNumber()
    {
      var finder = FailsafeProgram.GetBlockNumbersFinder(BlockService);
      var blockRanges = FailsafeProgram.FCpu.FProgramSettings.BlockRanges;
      // Searches for an unused DB number starting at the data-block lower bound, within the user
      // data block range from the F-program settings.
      return finder.FindFree(BlockClass.DB, blockRanges.DataBlocks.LowerBound, blockRanges.UserDataBlocks);
    }

    private readonly string m_IdbName;
    private readonly IFolder m_FolderOfTheIdb;
    private readonly int? m_IdbNumber;
  }
}
