/*
 * Builds and removes the per-channel info objects that sit under a module-info core: one
 * FChannelInfo per channel of the F-module on creation, and every linked FChannelInfo on removal.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Common.FEngineDlc
{
    internal class ModuleChannelModel : IModuleChannelModel
    {
        public void CreateModel(IFModule fModule, ICoreObject moduleInfo)
        {
            // Channel numbers run from 0 to ChannelCount - 1. For example, a count of 3 gives
            // channels 0, 1 and 2, and a count of 0 creates none.
            for (uint i = 0; i < fModule.DataStructure.ChannelCount; i++)
            {
                ICoreObject channelInfoCore = FChannelInfo.CreateInstance(moduleInfo.Context, moduleInfo);
                IFChannelInfo channelInfo = channelInfoCore.GetAttributeSet<IFChannelInfo>();
                channelInfo.ChannelNumber = i;
            }
        }

        public void RemoveChannelsFromModule(ICoreObject module)
        {
            // TryGetLinkedObjects may return null, which is handled below. A using block over a
            // null reference is legal and simply skips the dispose.
            using (ICoreObjectCollection channelInfoColl =
                module.TryGetLinkedObjects(
                    FChannelInfo.InRelations.FModuleInfoToFChannelInfo, GetLinkedObjectsFlags.NoneFlags))
            {
                if (channelInfoColl != null)
                {
                    // Walking from the last index down keeps the lower indexes valid even if
                    // removing a link shrinks the collection.
                    for (int i = channelInfoColl.Count - 1; i >= 0; i--)
                    {
                        ICoreObject channel = channelInfoColl[i];
                        // The link is removed before the channel object is deleted.
                        module.RemoveLink(FChannelInfo.InRelations.FModuleInfoToFChannelInfo, channel);
                        channel.Delete();
                    }
                }
            }
        }
    }
}
