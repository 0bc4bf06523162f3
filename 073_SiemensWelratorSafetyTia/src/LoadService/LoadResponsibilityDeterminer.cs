/*
 * Decides why, if at all, the failsafe load service is responsible for a load connection. Checks
 * run in a fixed priority order and the first match wins: an offline PLC classified as failsafe, a
 * CPU whose software contains a user type flagged FailsafeCompliant, a target with such linked
 * user type data, and finally an online check. A target that passes none of these is not
 * responsible. The online check is the only one that talks to the device, and it closes its
 * temporary connections afterwards.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LoadResponsibilityDeterminer : ILoadResponsibilityDeterminer
    {
        private readonly IClassifier m_Classifier;
        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;

        public LoadResponsibilityDeterminer(IClassifier classifier, IFOnlineDlc fOnlineDlc, IFailsafeObjectFactory failsafeObjectFactory)
        {
            m_Classifier = classifier;
            m_FOnlineDlc = fOnlineDlc;
            m_FailsafeObjectFactory = failsafeObjectFactory;
        }

        /// <summary>
        /// Example: a standard CPU that has a FailsafeCompliant user type returns
        /// StdPlcContainsFUdt before any online query is made, because the cheaper offline checks
        /// run first.
        /// </summary>
        public LoadResponsibilityReason GetLoadResponsibility(ILoadConnectionDecorator loadConnection,
                                                           IFailsafeConnection fConnection)
        {
            if (DetermineIsOfflineF(loadConnection.OfflineTarget))
            {
                return LoadResponsibilityReason.OfflinePlcIsF;
            }
            if (DetermineIsPlcAndContainsFailsafeCompliantUdt(loadConnection.OfflineTarget))
            {
                return LoadResponsibilityReason.StdPlcContainsFUdt;
            }
            if (DetermineContainsFailsafeCompliantUdt(loadConnection.OfflineTarget))
            {
                return LoadResponsibilityReason.TargetContainsFUdt;
            }
            if (DetermineIsOnlineF(loadConnection, fConnection))
            {
                return LoadResponsibilityReason.OnlinePlcIsF;
            }
            return LoadResponsibilityReason.NotResponsible;
        }

        private bool DetermineIsOfflineF(ICoreObject offlinePlc)
        {
            return m_Classifier.IsInDomain(offlinePlc) == ClassifierResult.InDomain;
        }

        private bool DetermineIsPlcAndContainsFailsafeCompliantUdt(ICoreObject offlinePlc)
        {
            bool result = false;
            // TryCreate fails for targets that are not CPUs; in that case this check is false and
            // the next, more general user type check runs.
            if (m_FailsafeObjectFactory.TryCreate<IUnspecificCpu>(offlinePlc, out var unspecificCpu))
            {
                if (unspecificCpu.SoftwareObjects(new[] { BlockClass.UserType }).Any(
                    udt => m_Classifier.HasDomainProperty(udt.ExtractEncapsulatedCoreObject(), "FailsafeCompliant") ==
                    ClassifierResult.InDomain && (bool)m_Classifier.GetDomainPropertyValue(udt.ExtractEncapsulatedCoreObject(), "FailsafeCompliant")))
                {
                    result = true;
                }
            }

            return result;
        }

        private bool DetermineContainsFailsafeCompliantUdt(ICoreObject baseTargetData)
        {
            bool result = false;
            // Only linked objects of the user type data object type, within the current basis, are
            // fetched; the using block disposes the collection after the scan.
            IObjectTypeInfo[] objectTypeInfos = { baseTargetData.Context.Meta.GetObjectType(UserTypeData.FullName) };
            using (ICoreObjectCollection swObjectsBelongingToMe = baseTargetData.GetLinkedObjects(Siemens.Automation.DomainModel.BaseTargetData.SWObjectsBelongingToMe, objectTypeInfos, GetLinkedObjectsFlags.And | GetLinkedObjectsFlags.WithinCurrentBasisOnly))
            {
                if (swObjectsBelongingToMe.Cast<ICoreObject>().Any(IsFailsafeCompliantUdt))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The property is first checked for presence, and the &amp;&amp; short-circuit ensures the
        /// bool cast only runs when the classifier reports the property as in domain.
        /// </summary>
        private bool IsFailsafeCompliantUdt(ICoreObject potentialFUdt)
        {
            return m_Classifier.HasDomainProperty(potentialFUdt,
                "FailsafeCompliant")==ClassifierResult.InDomain && (bool) m_Classifier.GetDomainPropertyValue(
                potentialFUdt, "FailsafeCompliant");
        }

        /// <summary>
        /// With an online target, the device is queried through the failsafe online service, and
        /// temporary connections opened for that query are closed right away. Without one, for card
        /// reader loads, the card reader slot is classified instead.
        /// </summary>
        private bool DetermineIsOnlineF(ILoadConnectionDecorator loadConnection, IFailsafeConnection fConnection)
        {
            bool deviceIsFsafetyDevice;
            var fOnlineService = m_FOnlineDlc.GetOrCreateFailsafeOnlineService(fConnection);
            if (loadConnection.OnlineTarget != null)
            {
                deviceIsFsafetyDevice = fOnlineService.IsActiveFPlc(loadConnection.OnlineTarget);
                fOnlineService.CloseTemporaryConnections();
            }
            else
            {
                deviceIsFsafetyDevice = m_Classifier.IsInDomain(loadConnection.CardReaderSlot) ==
                                        ClassifierResult.InDomain;
            }

            return deviceIsFsafetyDevice;
        }
    }
}
