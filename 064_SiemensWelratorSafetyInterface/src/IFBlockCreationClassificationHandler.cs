/*
 * Classifies a block core object into an FBlockIdentity, and sets additional information on that
 * block.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface
{
    public interface IFBlockCreationClassificationHandler
    {
        FBlockExtensions.FBlockIdentity ClassifyBlock(ICoreObject block);

        void SetAdditionalInformation(ICoreObject block);
    }
}
