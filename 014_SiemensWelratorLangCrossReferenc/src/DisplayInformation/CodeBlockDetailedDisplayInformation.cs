/*
 * Detail row for a code block that references an object. It extends the block display entry with
 * the reference's relation, usage and detail info, plus the network and element ids decoded from
 * the hierarchy object's location. These ids drive a detailed navigator built once in the
 * constructor, the location text and the detail text. The access column shows the usage kind
 * unless the block is know-how protected and locked. GetService answers IReferenceInfoProvider
 * with the instance itself.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;
using Siemens.Welrator.Lang.CrossReference.DisplayInformation.DetailInformationService;
using Siemens.Welrator.Lang.CrossReference.Extensions;
using Siemens.Welrator.Lang.CrossReference.Services;
using Siemens.Welrator.Lang.CrossReference.Services.ResultMatching;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    internal class CodeBlockDetailedDisplayInformation : CodeBlockDisplayInformation,
        IDetailedDisplayInformation,
        IReferenceInfoProvider
    {
        #region Attributes

        /// <summary>
        /// Built once in the constructor from the primary object and the decoded ids;
        /// GetDetailedLocationProvider returns this same instance every time.
        /// </summary>
        protected readonly ILocationNavigator m_BlockLocationNavigator;
        private readonly IXRefHierarchyObject m_HierarchyObject;
        private readonly ReferenceInfo m_ReferenceInfo;
        /// <summary>
        /// Filled by the converter in the constructor and read by navigation, the location text and
        /// the detail text.
        /// </summary>
        private int m_NetId, m_UId;
        private readonly ILocationTextService m_LocationTextService;
        private readonly IDetailInfoProviderService m_DetailInfoTextService;

        #endregion Attributes

        #region Construction

        public CodeBlockDetailedDisplayInformation(IWorkingContext workingContext, IXRefHierarchyObject hierarchyObject,
            ReferenceInfo referenceInfo, ILocationTextService locationTextService,
            IDetailInfoProviderService detailInfoService)
            : base(workingContext, hierarchyObject)
        {
            if (hierarchyObject == null)
            {
                throw new ArgumentNullException(nameof(hierarchyObject));
            }

            // Rejects a reference whose relation is Unknown, so GetXRefRelationType never reports
            // Unknown for a constructed instance.
            if (referenceInfo.Relation == XRefRelationType.Unknown)
            {
                throw new ArgumentException("Unknown relation type", nameof(referenceInfo));
            }
            
            if (locationTextService == null)
            {
                throw new ArgumentNullException(nameof(locationTextService));
            }

            if (detailInfoService == null)
            {
                throw new ArgumentNullException(nameof(detailInfoService));
            }

            m_LocationTextService = locationTextService;
            // the detail Info Service  is used to display the detail info text
            m_DetailInfoTextService = detailInfoService;


            m_HierarchyObject = hierarchyObject;
            m_ReferenceInfo = referenceInfo;

            // The ids must be decoded before the navigator is created, since the navigator is
            // given them.
            LocationConverter.BinaryToNetIdUId(hierarchyObject.GetLocation(), out m_NetId, out m_UId);
            m_BlockLocationNavigator = new StandardDetailedLocationNavigator(workingContext.DlcManager,
                HierarchyObject.GetPrimaryObject(), m_NetId, m_UId);
        }

        #endregion Construction

        #region IDetailedDisplayInformation Members

        public MultilingualText GetDetailedLocationDescription()
        {
            return m_LocationTextService.GetXRefLocationUIText(m_HierarchyObject.GetPrimaryObject(), m_NetId, m_UId);
        }

        public ILocationNavigator GetDetailedLocationProvider()
        {
            return m_BlockLocationNavigator;
        }

        public MultilingualText GetMoreDetail()
        {
                // Fetches the block's business logic through the IEC utilities facade and casts it
                // to ICodeBlock, which throws InvalidCastException for any other logic type. It
                // then asks the detail service for the text at the decoded network and element
                // position.
                var blockLogic = (ICodeBlock)((IIecplBusinessLogicFacade)IecplUtilitiesFacade.Instance).GetBusinessLogicBlock(m_HierarchyObject.GetPrimaryObject());
                return m_DetailInfoTextService.GetXRefDetailInfoUIText(blockLogic, m_NetId, m_UId, m_ReferenceInfo.DetailInfo);
        }

        public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject,
            ReferenceInfo referenceInfo)
        {
            // The detail row reports Normal regardless of the objects and reference passed in.
            return XRefObjectState.Normal;
        }

        public MultilingualText GetAccess()
        {
            var objectThatReferences = m_HierarchyObject.GetPrimaryObject();

            // An empty text hides the access kind for blocks that are know-how protected and
            // locked.
            if (KhpMatching.Instance.IsBlockKnowHowProtectedAndLocked(objectThatReferences))
            {
                return ""; // No access display
            }

            // The resource key is built from the usage name. For a usage value named Read the key
            // would be AccessKind_Read, looked up in the display information resources.
            return MultilingualTextFactory.CreateResourceBased($"AccessKind_{m_ReferenceInfo.Usage}",
                typeof(Resources.DisplayInformationResources).Assembly.FullName,
                typeof(Resources.DisplayInformationResources).FullName);
        }

        #endregion

        #region IReferenceInfoProvider

        public object GetService(Type serviceType)
        {
            // Any other service type gives null.
            if (serviceType == typeof(IReferenceInfoProvider))
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        public UsageKind GetUsageKind()
        {
            return m_ReferenceInfo.Usage;
        }

        public XRefRelationType GetXRefRelationType()
        {
            return m_ReferenceInfo.Relation;
        }

        #endregion
    }
}
