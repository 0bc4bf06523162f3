/*
 * Builds an instance data block for the based function block by filling in the steps of
 * BlockCreatorBase. InitializeCreationInformationCore fills CreationInformation, CreateBlock
 * creates the data block from it into CreatedBlock, and GetFomObject wraps CreatedBlock according
 * to the role in BlockIdentity, so those steps depend on running in that order. Subclasses reuse
 * this flow and change the name, folder, number, header values or identity.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.BlockHandling;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class IdbCreator : BlockCreatorBase
  {
    public IdbCreator(IFailsafeObjectFactory failsafeObjectFactory, IBlocksFinder blocksFinder, ICompileFeedbackProvider compileFeedbackProvider, IBlockService blockService, IBlockClassificationHeaderDecorator classificationHeaderDecorator, IFCpu fCpu)
      : base(failsafeObjectFactory, blocksFinder, compileFeedbackProvider, blockService, classificationHeaderDecorator, fCpu)
    {
    }

    protected override string HeaderName
    {
      get
      {
        return "FCDI";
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
        // Yields "FRTG0001", because the number 1 is formatted as four uppercase hexadecimal
        // digits.
        return string.Format("{0}{1:X4}", "FRTG", 1);
      }
    }

    protected override void InitializeCreationInformationCore()
    {
      string blockNamePrefix = FindBlockNamePrefix();
      // For a prefix of "Motor" the proposal starts from "Motor_IDB", and FindUniqueBlockName
      // settles the final name.
      string blockName = FindUniqueBlockName(BlockNameTemplate.GetObject(blockNamePrefix + "_IDB", "{0}", "_C", 2));
      CreationInformation.BlockName = blockName;
      // PlainIdbCreator and RtgSysinfoCreator replace this folder after calling this method.
      CreationInformation.Folder = FCpu.ProgamBlockFolder.SafetyCompilerBlocksFolder;
      CreationInformation.FunctionBlock = BasedBlock;
      CreationInformation.BlockType = BlockType;
      CreationInformation.BlockNumber = GetSystemBlockNumber(BlockType);
      CreationInformation.ProgrammingLanguage = ProgrammingLanguage.FBD;
      CreationInformation.IsSafety = true;
      CreationInformation.IsKnowHowProtected = true;
    }

    /// <summary>
    /// When the based block is a coded system block with a plain counterpart, the IDB is named
    /// after the plain block; otherwise it is named after the based block itself.
    /// </summary>
    private string FindBlockNamePrefix()
    {
      string result = BasedBlock.BlockAbsoluteName;
      if (BasedBlock.FBlockExtension is IFCodedSystemBlock)
      {
        IFCodedSystemBlock codedSystemBlock = BasedBlock.GetFBlockExtension<IFCodedSystemBlock>();
        if (codedSystemBlock.HasPlainBlock)
        {
          result = codedSystemBlock.PlainBlock.FBlock.BlockAbsoluteName;
        }
      }

      return result;
    }

    protected override void CreateBlock()
    {
      // Core objects are unwrapped for the block service, and the result goes to CreatedBlock,
      // which GetFomObject reads.
      CreatedBlock = BlockService.CreateDatablock(CreationInformation.Folder.ExtractEncapsulatedCoreObject(), CreationInformation.BlockName, CreationInformation.BlockNumber, CreationInformation.FunctionBlock.ExtractEncapsulatedCoreObject(), CreationInformation.ProgrammingLanguage, CreationInformation.InitValues);
    }

    protected override IFBlock GetFomObject()
    {
      // The wrapper type follows the role from BlockIdentity, which subclasses override: this
      // class's own identity is Coded, SystemBlockIdbCreator's is Frame and PlainIdbCreator's is
      // Plain.
      if (BlockIdentity.Role == BlockMainRole.Coded)
      {
        return FailsafeObjectFactory.Create<IFCodedBlock>(CreatedBlock.CoreObject).FBlock;
      }

      if (BlockIdentity.Role == BlockMainRole.Frame)
      {
        return FailsafeObjectFactory.Create<IFFrameBlock>(CreatedBlock.CoreObject).FBlock;
      }

      if (BlockIdentity.Role == BlockMainRole.Plain)
      {
        return FailsafeObjectFactory.Create<IFPlainBlock>(CreatedBlock.CoreObject).FBlock;
      }

      throw new InvalidOperationException("Up until now, Idbs must be either coded, frame or plain.");
    }

    protected override BlockClass BlockType
    {
      get
      {
        return BlockClass.DB;
      }
    }

    protected override FBlockIdentity BlockIdentity
    {
      get
      {
        return new FBlockIdentity(BlockMainRole.Coded, BlockOrigin.FCompiler, BlockGroup.NoGroup, BlockName.GenericId);
      }
    }
  }
}
