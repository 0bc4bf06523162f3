using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.RedundantOPC
{
    /// <summary>Compares the OPC tags the OPC servers of a redundancy group offer.</summary>
    internal class PcOpcTagCompare
    {
        /// <summary>
        /// Whether every other OPC server of the group offers the same tags as the server: the same tags (by name)
        /// linked as accessed tags, and the same tag settings; the first server that differs is given back.
        /// </summary>
        internal bool CompareWithRedundanyGroupOpcs(IConfigBase opcServer, IList<ICoreObject> groupOpcServers, out ICoreObject mismatchOpc)
        {
            mismatchOpc = null;
            HashSet<string> ownTags = GetTagNames(opcServer.CoreObject);
            byte[] ownSettings = GetTagSettings(opcServer.CoreObject);
            foreach (ICoreObject other in groupOpcServers ?? new List<ICoreObject>())
            {
                if (other == null || Equals(other, opcServer.CoreObject))
                {
                    continue;
                }
                if (!ownTags.SetEquals(GetTagNames(other)) || !ownSettings.SequenceEqual(GetTagSettings(other)))
                {
                    mismatchOpc = other;
                    return false;
                }
            }
            return true;
        }

        private static HashSet<string> GetTagNames(ICoreObject opcServer)
        {
            using (ICoreObjectCollection tags = opcServer.GetLinkedObjects(ConfigNonProgrammableTargetData.AccessedTags, GetLinkedObjectsFlags.None))
            {
                return new HashSet<string>(tags.Where(tag => tag != null).Select(tag => tag.GetName() ?? string.Empty));
            }
        }

        private static byte[] GetTagSettings(ICoreObject opcServer)
        {
            CoreBlob settings = opcServer.GetConfigObject()?.AttributeAccess.GetAnyAttribute<CoreBlob>("PcOpcTagSettingData", new AttributeAccessCode(), null);
            return settings?.ReadToArray() ?? new byte[0];
        }
    }
}
