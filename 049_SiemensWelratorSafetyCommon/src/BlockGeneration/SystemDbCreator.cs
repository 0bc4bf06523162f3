/*
 * Creates a global safety data block that is tied to no function block and locks it with know-how
 * protection right after creation. Each public constructor accepts exactly one SystemDBType and
 * fixes the name, identity and folder for it, while the private constructor checks the type and
 * stores the shared dependencies. InitializeCreationInformationCore fills all creation data itself
 * without calling the base, CreateBlock creates, wraps and locks the block, and GetFomObject
 * returns that stored wrapper.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class SystemDbCreator : BlockCreatorBase
  {
    /// <summary>
    /// For the system info DB: the name is fixed to "F_SystemInfo_DB" and the block goes to the
    /// safety resources folder; any dbType other than SystemInfoDb throws.
    /// </summary>
    public SystemDbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFProgram fProgram, IFailsafeKnowHowProtection failsafeKnowHowProtection, SystemDBType dbType)
      : this(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fProgram, failsafeKnowHowProtection, SystemDBType.SystemInfoDb, dbType, "F_SystemInfo_DB")
    {
      BlockIdentity = new FBlockIdentity(BlockName.HandlingOfARepresentationDbg);
      // This runs after the private constructor, so m_FProgram is already set here.
      m_Folder = m_FProgram.FCpu.ProgamBlockFolder.SafetyResourcesFolder;
    }

    /// <summary>
    /// For the global correction DB: the caller supplies the name and the block goes to the safety
    /// compiler blocks folder; any dbType other than GlobalCorrectionDb throws.
    /// </summary>
    public SystemDbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFProgram fProgram, IFailsafeKnowHowProtection failsafeKnowHowProtection, string blockName, SystemDBType dbType)
      : this(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fProgram, failsafeKnowHowProtection, SystemDBType.GlobalCorrectionDb, dbType, blockName)
    {
      BlockIdentity = new FBlockIdentity(BlockName.CheckArea);
      m_Folder = m_FProgram.FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder;
    }

    private SystemDbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFProgram fProgram, IFailsafeKnowHowProtection failsafeKnowHowProtection, SystemDBType expectedDbType, SystemDBType currentDbType, string blockName)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fProgram.FCpu)
    {
      // For example, calling the first public constructor with GlobalCorrectionDb gives expected
      // SystemInfoDb and current GlobalCorrectionDb, so it throws before any field is stored.
      if (expectedDbType != currentDbType)
      {
        throw new InvalidOperationException(string.Format("The constructor is called for {0}, but expected for {1}", currentDbType, expectedDbType));
      }

      m_FProgram = fProgram;
      m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
      m_BlockName = blockName;
    }

    protected override string HeaderName
    {
      get
      {
        return "F_GLOBDB";
      }
    }

    protected override string ShortHeaderName
    {
      get
      {
        return HeaderName;
      }
    }

    protected override string Family
    {
      get
      {
        return "Safety11";
      }
    }

    protected override string Author
    {
      get
      {
        return string.Format("{0}{1:X4}", "FRTG", 1);
      }
    }

    protected override FBlockIdentity BlockIdentity
    {
      // Get-only, so it is set once in each public constructor and does not change afterwards.
      get;
    }

    protected override void InitializeCreationInformationCore()
    {
      CreationInformation.BlockName = FindUniqueBlockName(BlockNameTemplate.GetObject(m_BlockName, "{0}", string.Empty, 1));
      CreationInformation.Folder = m_Folder;
      // Recorded here, but CreateBlock passes null instead of this function block.
      CreationInformation.FunctionBlock = BasedBlock;
      CreationInformation.BlockType = BlockType;
      CreationInformation.BlockNumber = GetSystemBlockNumber(BlockType);
      CreationInformation.ProgrammingLanguage = ProgrammingLanguage.FBD;
      CreationInformation.IsSafety = true;
      CreationInformation.IsKnowHowProtected = true;
    }

    protected override IFProgram FailsafeProgram
    {
      // Returns the program given to the constructor.
      get
      {
        return m_FProgram;
      }
    }

    protected override void CreateBlock()
    {
      // Null stands where IdbCreator passes the function block, so no instance relationship is
      // created.
      CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(), CreationInformation.BlockName, CreationInformation.BlockNumber, null, CreationInformation.ProgrammingLanguage, CreationInformation.InitValues);
      m_SystemDataBlock = FailsafeObjectFactory.Create<IFDataBlock>(CreatedBlock.CoreObject);
      // The wrapper is locked straight away and kept for GetFomObject.
      m_FailsafeKnowHowProtection.LockBlock(m_SystemDataBlock);
    }

    protected override IFBlock GetFomObject()
    {
      // Returns null if CreateBlock has not run yet.
      return m_SystemDataBlock;
    }

    protected override BlockClass BlockType
    {
      get
      {
        return BlockClass.DB;
      }
    }

    protected override ProgrammingLanguage BlockLanguage
    {
      get
      {
        return ProgrammingLanguage.FBD;
      }
    }

    private readonly IFProgram m_FProgram;
    private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
    private IFDataBlock m_SystemDataBlock;
    private readonly string m_BlockName;
    private readonly IFolder m_Folder;
  }
}
