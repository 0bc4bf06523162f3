/*
 * Keeps an object factory, a block service and block creation information as readonly protected
 * fields for derived creators, and defines no creation steps of its own.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal class ClassicBlockCreatorBase
    {
        protected readonly IFailsafeObjectFactory m_ObjectFactory;
        protected readonly IBlockService m_BlockService;
        protected readonly BlockCreationInformation m_BlockCreationInformation;

        /// <summary>
        /// Assigns the arguments directly, so a null argument stays null in its field.
        /// </summary>
        protected ClassicBlockCreatorBase(BlockCreationInformation mBlockCreationInformation,
            IBlockService mBlockService, IFailsafeObjectFactory mObjectFactory)
        {
            m_BlockCreationInformation = mBlockCreationInformation;
            m_BlockService = mBlockService;
            m_ObjectFactory = mObjectFactory;
        }
    }
}
