/*
 * Supplies cross-reference display data for a PLC tag, overriding the address, object type and
 * state from the core object display data. Address and data type come from the tag's business
 * logic object, which is fetched anew on each call. The address is formatted with the platform
 * address service. When no tag business logic is available, address and type are empty.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Resources;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Utilities;

using SiCoreObject = Siemens.Automation.ObjectFrame.ICoreObject;
using si = Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation
{
    /// <summary>  
    /// Implementation of IDisplayInformation for PLC tag / PLC tag table.
    /// </summary>
    internal class PlcTagDisplayInformation : CoreObjectDisplayInformation
    {
        #region CLASS members -------------------------------------------------
        private readonly SiCoreObject m_Tag;

        /// <summary>
        /// Gets the address service associated with the tag.
        /// </summary>
        public IAddressService AddressService
        {
            get
            {
                // Loaded through the DLC manager of the tag's working context on every access, not
                // cached.
                return ((IDlc)m_Tag.Context).WorkingContext.DlcManager.LoadByDlcId<IAddressService>(DlcIds.Platform.DomainServices.AddressService);
            }
        }


        #endregion

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="hierarchyObject"></param>
        /// <param name="workingContext"></param>
        public PlcTagDisplayInformation(IWorkingContext workingContext,
           IXRefHierarchyObject hierarchyObject)
            : base(workingContext, hierarchyObject)
        {
            m_Tag = hierarchyObject.GetPrimaryObject();
        }

        /// <summary>
        /// Requests the TagService business logic and returns null when none exists or when it is
        /// not an IBLTag.
        /// </summary>
        private IBLTag GetTagBL()
        {
            IBLTag plcTag = null;

            IBusinessLogicObject bl = m_Tag.AccessService<IBusinessLogicConnector>().GetBusinessLogic("Siemens.Automation.DomainServices.TagService");

            if (bl != null)
            {
                plcTag = bl as IBLTag;
            }
            return plcTag;
        }

        #region IDisplayInformation Members

        /// <summary>
        /// Overrides CoreObjectDisplayInformation.GetAddress.
        /// </summary>
        /// <returns></returns>
        public override string GetAddress()
        {
            IBLTag tagBL = GetTagBL();
            if (tagBL == null) return string.Empty;
            // Builds the logical address from the tag business logic, using the address service
            // resolved above.
            return PlcTagAddressBuilder.GetLogicalAddressForTag(tagBL, AddressService);
        }

        /// <summary>
        /// Overrides CoreObjectDisplayInformation.GetObjectType.
        /// </summary>
        /// <returns></returns>
        public override MultiLanguageString GetObjectType()
        {
            var tagBL = GetTagBL();
            // The data type name is converted to a MultiLanguageString, with empty text when no
            // business logic was found.
            return (tagBL != null) ? tagBL.DataTypeName : string.Empty;
        }

        /// <summary>
        /// Overrides CoreObjectDisplayInformation.GetState.
        /// </summary>
        /// <returns></returns>
        public override XRefObjectState GetState()
        {
            // A tag with IsTRef set or one that is deleted is shown as deleted; any other tag is
            // active.
            if (m_Tag.IsTRef || m_Tag.IsDeleted)
            {
                return XRefObjectState.Deleted;
            }
            return XRefObjectState.Active;
        }


        #endregion

    }
}
