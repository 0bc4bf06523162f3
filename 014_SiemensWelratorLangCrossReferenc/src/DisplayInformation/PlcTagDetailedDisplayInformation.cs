/*
 * Extends the PLC tag display data with the details of one reference, for use in a cross-reference
 * list. It provides a location text built from the primary object's unit name, name and usage
 * kind, a navigator to the object, and the usage and relation of the reference. The reference info
 * and the navigator are fixed at construction. Through GetService the object offers itself as
 * IReferenceInfoProvider.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using si = Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    /// <summary>
    /// Implementation of IDetailedDisplayInformation for PLC tag / PLC tag table.
    /// </summary>
    internal sealed class PlcTagDetailedDisplayInformation
        : PlcTagDisplayInformation, IDetailedDisplayInformation, IReferenceInfoProvider
    {
        private readonly IXRefHierarchyObject m_HierarchyObject;
        private readonly ILocationNavigator m_StandardLocationNavigator;
        private ReferenceInfo m_ReferenceInfo;


        public PlcTagDetailedDisplayInformation(
             IWorkingContext workingContext,
            IXRefHierarchyObject hierarchyObject,
            ReferenceInfo referenceInfo)
            : base(workingContext, hierarchyObject)
        {
            m_ReferenceInfo = referenceInfo;
            m_HierarchyObject = hierarchyObject;
            // Navigator built once for the primary object and returned by every
            // GetDetailedLocationProvider call.
            m_StandardLocationNavigator = new si.StandardLocationNavigator(
                workingContext.DlcManager,
                hierarchyObject.GetPrimaryObject());
        }


        #region IDetailedDisplayInformation Members

        public MultilingualText GetDetailedLocationDescription()
        {
            ICoreObject coreObject = m_HierarchyObject.GetPrimaryObject();
            // The text starts with @ and uses Unit, Path and Usage separators. A unit name is
            // added only when TryGetUnitName finds one, followed by the root name and the usage
            // kind.
            var strHelperRef = new XRefStringBuilder("@", Separator.Unit, Separator.Path, "^", Separator.Usage);
            string unitName = BrowsableHelper.TryGetUnitName(coreObject);
            if (unitName != null)
            {
                strHelperRef.SetUnitName(unitName, XRefStringBuilder.Quote.OnSpecialCharacter);
            }

            string fullName = coreObject.GetName();
            strHelperRef.SetRootName(fullName, XRefStringBuilder.Quote.OnSpecialCharacter);
            strHelperRef.SetUsageKind(m_ReferenceInfo.Usage);
            return strHelperRef.ToMultilingualText();
        }

        public ILocationNavigator GetDetailedLocationProvider()
        {
            return m_StandardLocationNavigator;
        }

        /// <summary>
        /// No access text is supplied for tags; the result is always empty.
        /// </summary>
        public MultilingualText GetAccess()
        {
            return "";
        }

        public MultilingualText GetMoreDetail()
        {
            // No further detail is supplied for tags; the result is always empty.
            return "";
        }

        public XRefObjectState GetState(IXRefHierarchyObject sourceObject, IXRefHierarchyObject referencedObject, ReferenceInfo referenceInfo)
        {
            // Always active, regardless of the objects and reference info passed in.
            return XRefObjectState.Active;
        }

        /// <summary>
        /// Only a request for IReferenceInfoProvider is answered, with this instance; any other
        /// type gives null.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IReferenceInfoProvider))
                return this;
            return null;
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
