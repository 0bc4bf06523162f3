/*
 * Offers exchange partners for a device and reports on a started exchange, through the
 * CheckExchangeAvailable method and the ExchangeInit event that InitAcf hooks into the object's
 * base actions. When asked whether an exchange is possible, it collects the related types of the
 * device type's exchange relations, narrows them by ET200S motor starter subtype rules, and drops
 * types with a catalog major version below 12. It then stores the list in the method arguments and
 * returns whether any remain. When an exchange starts, it logs information messages if the
 * firmware or the first XddCodePath segment of the two sides differ. PrepareRemove relies on
 * InitAcf having stored the manager.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MotorStarterExchange
{
    /// <summary>
    /// Provides special Exchange Action for ET200S Motorstarter.
    /// Due to several devices are exchangeable to ET200S Motorstarter
    /// the Exchange action is a little bit more complex
    /// </summary>
    [AcfAttribute("AcfET200SMotorStarterExchange")]
    public class AcfET200SMotorStarterExchange : AcfBase
    {
        /// <summary>
        /// Set in InitAcf from the manager's ConfigObject; the check handler reads its Subtype
        /// attribute and inspects the exchange relations of its type.
        /// </summary>
        private IConfigBase m_ConfigObject;
        /// <summary>
        /// Kept so that CloseActions can reach the base actions again to unregister what InitAcf
        /// registered.
        /// </summary>
        private IAcfManager m_AcfMgr;

        /// <summary>Initializes a new instance of the AcfET200SMotorStarterExchange class</summary>
        /// <param name="acfInfo">The ACF information.</param>
        public AcfET200SMotorStarterExchange(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        /// <summary>
        /// Called by the ACF manager's InitAcf method to initialize the ACF.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            // A null manager leaves both fields unset and registers nothing.
            if (mgr == null)
                return;

            base.InitAcf(mgr);

            m_AcfMgr = mgr;
            m_ConfigObject = mgr.ConfigObject;

            IBaseActions ba = ((IConfigObject) ((IConfigObject) m_ConfigObject).AcfManager).BaseActions;
            // Registration happens only when base actions exist; CloseActions applies the same
            // check before unregistering.
            if (ba != null)
            {
                // hook into the exchange notifications
                ba.RegisterMulticastMethod(
                    PredefinedMethodNames.CheckExchangeAvailable,
                    4000,
                    GenericMethodCheckExchangeAvailable);
                ba.ExchangeInit += OnExchangeInit;
            }
        }

        /// <summary>Prepares the ACF for removal</summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            // CloseActions unregisters with the same method name, priority 4000 and handlers that
            // InitAcf used.
            CloseActions();
        }

        /// <summary>
        /// The Subtype default is the text "null", not a null reference. A missing attribute
        /// therefore skips the motor starter filter, because the text lacks the marker, but still
        /// reaches the catalog version filter.
        /// </summary>
        private void GenericMethodCheckExchangeAvailable(IMethodData data)
        {
            // the current ET200S DP-Slave type
            string configObjectSubtype =
                ((IConfigObject) m_ConfigObject).AttributeAccess.GetAnyAttribute<string>("Subtype",
                    new AttributeAccessCode(), "null");

            // if exchangePartners found determine the legal partners
            IList<IConfigObjectTypeInfo> exchangeConfigObjectTypes = null;
            // the ET200S DP-Slave would like to know whether there are any partners to exchange with
            if (this.HasExchangePartners(m_ConfigObject, ComponentRelationType.Exchange, ref exchangeConfigObjectTypes))
            {
                // With a null subtype both filters are skipped and the unfiltered partner list is
                // published.
                if (configObjectSubtype != null)
                {
                    // Any subtype containing the marker qualifies, for example
                    // "ET200S.Motorstarter.DS". The match is case-sensitive.
                    if (configObjectSubtype.Contains("ET200S.Motorstarter"))
                    {
                        this.FilterExchangeOfET200MotorStarter(m_ConfigObject, exchangeConfigObjectTypes);
                    }
                    // The version filter runs only if the subtype filter left at least one entry.
                    if (exchangeConfigObjectTypes.Count > 0)
                    {
                        FilterExchangePartnerBasedOnCatalogVersion(exchangeConfigObjectTypes);
                    }
                }
                // The caller reads the filtered list from this argument, and the return value is
                // true only if at least one partner survived both filters.
                data.Arguments["ExchangeConfigObjectTypes"] = exchangeConfigObjectTypes;
                data.ReturnValue = exchangeConfigObjectTypes.Count > 0;
            }
            else
            {
                // No ExchangeConfigObjectTypes argument is set on this path.
                data.ReturnValue = false;
            }
        }

        private void CloseActions()
        {
            IBaseActions ba = ((IConfigObject) m_AcfMgr).BaseActions;
            if (ba != null)
            {
                // remove notification
                ba.UnregisterMulticastMethod(
                    PredefinedMethodNames.CheckExchangeAvailable,
                    4000,
                    GenericMethodCheckExchangeAvailable);
                ba.ExchangeInit -= OnExchangeInit;
            }
        }
        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            // determine the current ExchangeConfigObject
            IExchangeActionData ead = (IExchangeActionData)e.ActionData;
            ActionObjectRoles role = ead.GetRoles(ead.CurrentObject);
            IConfigBase ccb = ead.CurrentObject;
            AttributeAccessCode aac = new AttributeAccessCode();
            string currentFirmwareVersion = ccb.AttributeAccess.GetAnyAttribute<string>("FwVersion", aac, string.Empty);
            // determine the ExchangePartner
            string exchangePartnerFW = string.Empty;
            // Only the first exchange item is compared against the current object.
            IActionDataExchangeItem adei = (IActionDataExchangeItem)(ead.FirstItem);
            adei.ConfigObjectType.GetTypeAttributeAsString("FwVersion", out exchangePartnerFW);
            // check Firmware
            if (role == ActionObjectRoles.Master && string.IsNullOrEmpty(currentFirmwareVersion) &&
                exchangePartnerFW == "V10.0")
            {
                // Logged only when the current object is the master, has no firmware version (a
                // missing attribute yields empty), and the partner type's FwVersion is exactly
                // "V10.0".
                ead.FeedbackContext.Log("XddMotorStarterExchangeFeedbackServiceId",
                    "MsgDeviceExchangeInfoET200S", DisplayStrategy.Information, (MessageCellParameters)null);
            }
            string path = ccb.AttributeAccess.GetAnyAttribute<string>("XddCodePath", aac, string.Empty);
            string partnerXddCodepath = string.Empty;
            adei.ConfigObjectType.GetTypeAttributeAsString("XddCodePath", out partnerXddCodepath);
            // Keeps the text before the first backslash, so "A\B\C" becomes "A". A path without a
            // backslash stays whole, and an empty path stays empty.
            path = path.Split('\\')[0];
            partnerXddCodepath = partnerXddCodepath.Split('\\')[0];
            // Differing first segments on the two sides trigger the second information message.
            if (path != partnerXddCodepath)
            {
                ead.FeedbackContext.Log("XddMotorStarterExchangeFeedbackServiceId",
                    "MsgDeviceExchangeET200StDPV0vsDPV1",
                    DisplayStrategy.Information, (MessageCellParameters)null);
            }
        }

        /// <summary>
        /// Always assigns a new list to cotList, even when returning false, so the caller never
        /// gets null. Related types from every relation of the given kind are gathered, and
        /// duplicates across relations are kept.
        /// </summary>
        private bool HasExchangePartners(IConfigBase device,
            ComponentRelationType relationType,
            ref IList<IConfigObjectTypeInfo> cotList)
        {

            IEnumerable<IComponentRelationInfo> componentRelationInfos =
                device.ConfigObjectType.GetComponentRelationsOfType(relationType);
            cotList = new List<IConfigObjectTypeInfo>();

            // A null relation set returns false with an empty list.
            if (componentRelationInfos == null)
            {
                return false;
            }
          

            foreach (IComponentRelationInfo cr in componentRelationInfos)
            {
                foreach (IRelatedConfigObjectTypeInfo relatedCot in cr.RelatedConfigObjectTypes)
                {
                    // Related types with a MaximumNumber of zero or less are not offered as
                    // partners.
                    if (relatedCot.MaximumNumber > 0)
                    {
                        cotList.Add(relatedCot.RelatedConfigObjectType);
                    }
                }
            }

            if (cotList.Count == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Filters the exchange partners in the case of an ET200S Motorstarter.
        /// </summary>
        private void FilterExchangeOfET200MotorStarter(IConfigBase device, IList<IConfigObjectTypeInfo> cotList)
        {
            // iterate over a copy of the cot list so that entries can be removed from the main cot list
            List<IConfigObjectTypeInfo> cotListMs = new List<IConfigObjectTypeInfo>(cotList);
            // Removals go to cotList while the copy is enumerated, so the collection is never
            // changed during its own enumeration.
            this.HasExchangePartnersMotorstarter(device, cotList, cotListMs);
        }

        /// <summary>
        /// Reads the device's own subtype once (empty when missing) and applies the comparison
        /// rules to each candidate's Subtype type attribute.
        /// </summary>
        private void HasExchangePartnersMotorstarter(IConfigBase device,
            IList<IConfigObjectTypeInfo> cotList,
            List<IConfigObjectTypeInfo> cotListMs)
        {
            string configObjSubtype =
                ((IConfigObject)device.ConfigObject).AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), string.Empty);

            foreach (IConfigObjectTypeInfo cot in cotListMs)
            {
                string subtype = "";
                cot.GetTypeAttributeAsString("Subtype", out subtype);
                CompareForMotorstarter(configObjSubtype, cot, subtype, cotList);
            }
        }

        /// <summary>
        /// The rules are separate if statements, but at most one applies: the Equals cases are
        /// mutually exclusive, and none of their values contains ".xB". A candidate whose device
        /// subtype matches no rule is kept.
        /// </summary>
        private void CompareForMotorstarter(string subtype, IConfigObjectTypeInfo configObjectTypeInfo, string subtypeString,
            IList<IConfigObjectTypeInfo> cotList)
        {
            if (subtype.Contains("ET200S.Motorstarter.xB"))
            {
                RemoveCotFromExpansionModules(subtypeString, cotList, configObjectTypeInfo);
            }
            if (subtype.Equals("ET200S.Motorstarter.DS") || subtype.Equals("ET200S.Motorstarter.F-DS"))
            {
                RemoveCotFromDirectStarter(subtype, subtypeString, cotList, configObjectTypeInfo);
            }
            if (subtype.Equals("ET200S.Motorstarter.DSS"))
            {
                RemoveCotFromDirectSoftStarter(subtypeString, cotList, configObjectTypeInfo);
            }
            if (subtype.Equals("ET200S.Motorstarter.RS") || subtype.Equals("ET200S.Motorstarter.F-RS"))
            {
                RemoveCotFromReversingStarter(subtype, subtypeString, cotList, configObjectTypeInfo);
            }
        }

        /// <summary>
        /// For an RS or F-RS device, a candidate is kept if it has the same subtype, contains
        /// "F-RS", or equals the RS subtype. For example, for an F-RS device
        /// "ET200S.Motorstarter.DS" is removed and "ET200S.Motorstarter.RS" stays.
        /// </summary>
        private void RemoveCotFromReversingStarter(string subtype, string subtypeString,
            IList<IConfigObjectTypeInfo> cotList,
            IConfigObjectTypeInfo configObjectTypeInfo)
        {
            if (!subtype.Equals(subtypeString) && !subtypeString.Contains("F-RS") &&
                !subtypeString.Equals("ET200S.Motorstarter.RS"))
            {
                cotList.Remove(configObjectTypeInfo);
            }
        }

        /// <summary>
        /// For a DSS device, only candidates whose subtype contains the DSS marker remain.
        /// </summary>
        private void RemoveCotFromDirectSoftStarter(string subtypeString, IList<IConfigObjectTypeInfo> cotList,
            IConfigObjectTypeInfo configObjectTypeInfo)
        {
            if (!subtypeString.Contains("ET200S.Motorstarter.DSS"))
            {
                cotList.Remove(configObjectTypeInfo);
            }
        }

        /// <summary>
        /// For a DS or F-DS device, a candidate is kept if it has the same subtype or is DS or
        /// F-DS; all others are removed.
        /// </summary>
        private void RemoveCotFromDirectStarter(string subtype, string subtypeString, IList<IConfigObjectTypeInfo> cotList,
            IConfigObjectTypeInfo configObjectTypeInfo)
        {
            if (!subtype.Equals(subtypeString) && !subtypeString.Equals("ET200S.Motorstarter.F-DS") &&
                !subtypeString.Equals("ET200S.Motorstarter.DS"))
            {
                cotList.Remove(configObjectTypeInfo);
            }
        }

        /// <summary>
        /// For an xB device, only candidates whose subtype contains the xB marker remain.
        /// </summary>
        private void RemoveCotFromExpansionModules(string subtypeString, IList<IConfigObjectTypeInfo> cotList,
            IConfigObjectTypeInfo configObjectTypeInfo)
        {
            if (!subtypeString.Contains("ET200S.Motorstarter.xB"))
            {
                cotList.Remove(configObjectTypeInfo);
            }
        }

        /// <summary>
        /// Collects first and removes afterwards so the list isn't modified while it is enumerated.
        /// A type at version 11.x is removed, and one at 12.0 is kept.
        /// </summary>
        private static void FilterExchangePartnerBasedOnCatalogVersion(IList<IConfigObjectTypeInfo> cotList)
        {
            IList<IConfigObjectTypeInfo> removeList = new List<IConfigObjectTypeInfo>();
            foreach (IConfigObjectTypeInfo cot in cotList)
            {
                if (cot.Version.Major < 12)
                {
                    removeList.Add(cot);
                }
            }
            foreach (IConfigObjectTypeInfo cot in removeList)
            {
                cotList.Remove(cot);
            }
        }
    }
}
