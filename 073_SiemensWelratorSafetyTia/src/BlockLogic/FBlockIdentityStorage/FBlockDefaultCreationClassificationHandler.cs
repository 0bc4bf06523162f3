/*
 * Fallback classifier that accepts any block. ClassifyBlock returns the same shared identity for
 * every block: role FBlockStandard, origin WithoutProgramPackage, group F and name UnknownBlock.
 * SetAdditionalInformation does nothing.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage
{
    internal class FBlockDefaultCreationClassificationHandler : IFBlockCreationClassificationHandler
    {
        private static readonly FBlockIdentity s_DefaultIdentity =
            new FBlockIdentity(BlockMainRole.FBlockStandard, BlockOrigin.WithoutProgramPackage, BlockGroup.F,
                BlockName.UnknownBlock);

        /// <summary>
        /// Never returns null, so as the last handler in the list it ensures the creation handler's
        /// First() always finds a match.
        /// </summary>
        public FBlockIdentity ClassifyBlock(ICoreObject block)
        {
            return s_DefaultIdentity;
        }

        public void SetAdditionalInformation(ICoreObject block)
        {
        }
    }
}
