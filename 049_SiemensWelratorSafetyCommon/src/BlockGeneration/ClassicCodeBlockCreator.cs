/*
 * Creates a code block in the folder named by the stored creation information, then wraps the new
 * block's core object as a failsafe block. The three dependencies are held by the base class.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal class ClassicCodeBlockCreator : ClassicBlockCreatorBase, IBlockCreator
    {
        public ClassicCodeBlockCreator(BlockCreationInformation mBlockCreationInformation, IBlockService mBlockService, IFailsafeObjectFactory mObjectFactory) : base(mBlockCreationInformation, mBlockService, mObjectFactory)
        {
        }

        public IFBlock Create(IFBlock basedBlock)
        {
            // The folder's underlying core object, the block name, type, number, language and
            // initial values go to the legacy block factory. The result is cast to reach its
            // CoreObject, which the object factory wraps.
            return ((IAbstractFailsafeObjectFactory<ICoreObject>)m_ObjectFactory).Create<IFBlock>(((IBusinessLogicObject)((IBlockFactoryLegacy)m_BlockService).CreateCodeblock(m_BlockCreationInformation.Folder.ExtractEncapsulatedCoreObject(), m_BlockCreationInformation.BlockName, m_BlockCreationInformation.BlockType, m_BlockCreationInformation.BlockNumber, m_BlockCreationInformation.ProgrammingLanguage, m_BlockCreationInformation.InitValues)).CoreObject);
        }
    }
}
