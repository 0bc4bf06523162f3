using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Hsystems
{
    /// <summary>
    /// Checks that the attributes an H-CPU keeps in step with its redundant partner (the white-list its type names in
    /// "Xdd:SynchronizedAttributeList/MEMBERS" when "Xdd:SynchronizeAsWhitelist" is set) have the same value in both CPUs.
    /// </summary>
    internal class SyncAttributeHandler
    {
        private readonly IConfigObject m_Plc;

        internal SyncAttributeHandler(IConfigObject plc)
        {
            m_Plc = plc;
        }

        internal void CheckConsistency(ICheckConsistencyMethodData consistencyData)
        {
            if (consistencyData == null || m_Plc == null)
            {
                return;
            }
            // The partner as AcfHSyncExchangeManager finds it: the redundant partner, else the leading one.
            ICoreObject partnerPlc = m_Plc.CoreObject.GetLinkedObject(DeviceItemBaseData.RedundantPartner, GetLinkedObjectsFlags.Unique | GetLinkedObjectsFlags.IncludeOwner)
                ?? m_Plc.CoreObject.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner, GetLinkedObjectsFlags.Unique | GetLinkedObjectsFlags.IncludeOwner);
            IConfigObject partner = partnerPlc?.GetConfigObject();
            IConfigObjectTypeInfo type = m_Plc.ConfigObjectType;
            bool asWhitelist;
            string members;
            // Guess: only the white-list names its attributes; a black-list (each attribute's IsSynchronized) is not
            // listed anywhere this handler could read, so it is not checked.
            if (partner == null || type == null
                || !type.GetTypeAttributeAsBool(HsystemsConstants.SynchronizeAsWhitelist, out asWhitelist) || !asWhitelist
                || !type.GetTypeAttributeAsString(HsystemsConstants.SynchronizedAttributeList, out members) || string.IsNullOrEmpty(members))
            {
                return;
            }
            foreach (string name in members.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                object own = m_Plc.AttributeAccess.GetAnyAttribute<object>(name, new AttributeAccessCode(), null);
                object other = partner.AttributeAccess.GetAnyAttribute<object>(name, new AttributeAccessCode(), null);
                if (!Equals(own, other))
                {
                    consistencyData.Log(m_Plc, "AcfConsistencyCheckS71500Feedback", HsystemsConstants.CcErrorModuleParameterNotSynced,
                        new Siemens.Automation.CommonServices.MessageCellParameters(null, new object[] { name }));
                }
            }
        }
    }
}
