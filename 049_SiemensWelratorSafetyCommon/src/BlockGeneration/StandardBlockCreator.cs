/*
 * Creates a code block through the legacy block factory, from the folder, name, type, number,
 * language and initial values in the creation information. The new block's core object is then
 * wrapped by the failsafe object factory and returned as an offline block.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
  internal class StandardBlockCreator : ClassicBlockCreatorBase, IStandardBlockCreator
  {
    public StandardBlockCreator(BlockCreationInformation mBlockCreationInformation, IBlockService mBlockService, IFailsafeObjectFactory mObjectFactory)
      : base(mBlockCreationInformation, mBlockService, mObjectFactory)
    {
    }

    public IOfflineBlockBase Create()
    {
      // The folder is unwrapped to its core object, which is what the legacy factory takes. A
      // service or folder that lacks these interfaces makes the cast throw.
      IBusinessLogicObject blockLegacy = (IBusinessLogicObject)((IBlockFactoryLegacy)this.m_BlockService).CreateCodeblock(((IFObject)this.m_BlockCreationInformation.Folder).ExtractEncapsulatedCoreObject(), this.m_BlockCreationInformation.BlockName, this.m_BlockCreationInformation.BlockType, this.m_BlockCreationInformation.BlockNumber, this.m_BlockCreationInformation.ProgrammingLanguage, this.m_BlockCreationInformation.InitValues);
      // Callers get the wrapped offline block, not the legacy business logic object.
      return ((IAbstractFailsafeObjectFactory<ICoreObject>)this.m_ObjectFactory).Create<IOfflineBlockBase>(blockLegacy.CoreObject);
    }
  }
}
