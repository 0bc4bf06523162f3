/*
 * Backs the Comment property of an IDevice submodule in the property grid. The
 * PropertyAdapterInternal getter builds a ThinPropertyAdapter once and binds it to the submodule
 * chosen by GetVirtualSubmodul, wiring it to GetHandler, SetHandler and ValidateValue. Reads fall
 * back to the opposite virtual submodule when the local comment is empty in the default language.
 * Writes store the same cleaned text on both submodules, so the two stay in step. ValidateValue
 * warns at exactly 250 characters and rejects longer text, and DescriptionProvider supplies the
 * undo text for edits of this property.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.Details
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Class defines the IDevice Comment Propertyhandlers
    /// </summary>
    internal class IDeviceCommentController : CommentController, IPropertyValidateValue
    {
        /// <summary>
        /// Cached adapter, built on first access to PropertyAdapterInternal and reused after that;
        /// nothing in this class resets it, so the bound config object and the read-only decision
        /// are fixed when it is first built.
        /// </summary>
        private IPropertyAdapter m_PropertyAdapter = null; 
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="suffix"></param>
        /// <param name="detailsController"></param>
        internal IDeviceCommentController(string suffix, IDetailsControllerBase detailsController)
            : base(suffix, detailsController)
        {
        }

        /// <summary>
        /// Method used for checking whether the value set by the user for
        /// the Comment attribute is in the acceptable limits.
        /// </summary>
        /// <param name="inputValue"></param>
        /// <param name="typeContext"></param>
        /// <param name="cultureInfo"></param>
        /// <param name="errorInfo"></param>
        /// <returns>true if the input is valid or false if the input is not valid</returns>
        public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            string comment = inputValue as string;

            // Non-string or null input is accepted without checks, and so is any input when there
            // is no errorInfo to report into.
            if (comment == null || errorInfo == null)
            {
                return true;
            }

            // Exactly at the limit the text is accepted but flagged as a warning. For example, 249
            // characters returns true with no error state, 250 returns true with a warning, and
            // 251 returns false with an error.
            if (comment.Length == 250)
            {
                errorInfo.ErrorState = ErrorState.ErrorWarning;
                errorInfo.ErrorDescription = (new MultiLanguageString(Common.Utility.GetResourceString("RollOut_IDevice_TransferArea_Comment_Length"))).ToString();
                return true;
            }

            // Both length branches use the same resource text; only the ErrorState and the return
            // value differ.
            if (comment.Length > 250)
            {
                errorInfo.ErrorState = ErrorState.Error;
                errorInfo.ErrorDescription = (new MultiLanguageString(Common.Utility.GetResourceString("RollOut_IDevice_TransferArea_Comment_Length"))).ToString();
                return false;
            }

            return true;
        }

        /// <summary>
        /// This method returns the Comment attribute PropertyAdapter
        /// </summary>
        protected override IPropertyAdapter PropertyAdapterInternal
        {
            get
            {
                if (m_PropertyAdapter == null)
                {
                    // This is either the addressee config object of the first matching address
                    // container or, when there is none, the local submodule.
                    IConfigBase cfg = GetVirtualSubmodul();
                    ThinPropertyAdapter commentAdapter = new ThinPropertyAdapter(cfg, cfg.CoreObject);
                    commentAdapter.PropertyName = this.Name;
                    commentAdapter.PropertyType = Type;
                    commentAdapter.TypeConverter = TypeDescriptor.GetConverter(Type);
                    commentAdapter.GetHandler = GetHandler;
                    commentAdapter.SetHandler = SetHandler;
                    // Hooking validation here sends grid edits through ValidateValue, so a value
                    // over 250 characters is rejected there.
                    commentAdapter.PropertyValidationValidateValue = ValidateValue;

                    IDictionary<int, CommunicationClientData> commTypes = IDeviceUtility.GetCommunicationTypes(this.DetailsController.InterfaceSubmodule);

                    // The read-only state depends on the interface submodule's communication types
                    // and is computed only once, when the adapter is built.
                    if (AddressMappingUtility.IsReadonlyAttribute("Comment", cfg, this.DetailsController.InterfaceSubmodule, commTypes))
                    {
                        commentAdapter.ReadOnly = true;
                    }

                    m_PropertyAdapter = commentAdapter;
                }

                return m_PropertyAdapter;
            }
        }

        /// <summary>
        /// This method is used to get the Comment attribute of the IDevice and also in the IODevice Transfer Area
        /// </summary>
        /// <param name="adapter"></param>
        /// <returns></returns>
        protected override object GetHandler(PropertyAdapterBase adapter)
        {
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }

            // The submodule is resolved from the adapter's own core object on each call rather
            // than taken from the cached config object.
            IConfigBase submodule = DetailsController.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(adapter.CoreObject);
            CoreTextAttribute attribute = null;

            if (submodule != null)
            {
                attribute = submodule.AttributeAccess.GetAnyAttribute<CoreTextAttribute>("Comment", new AttributeAccessCode(), null);
            }

            if (attribute != null)
            {
                // When the local comment is empty in the default language, the text is read from
                // the opposite virtual submodule instead. If that submodule has no Comment
                // attribute, attribute becomes null and an empty string is returned.
                if (String.IsNullOrEmpty(attribute[adapter.CoreObject.Context.DefaultLanguage]))
                {
                    IConfigBase submoduleVirtual = (IConfigBase)IDeviceUtility.GetOppositeVirtualSubmodule(submodule);

                    if (submoduleVirtual != null)
                    {
                        attribute = submoduleVirtual.AttributeAccess.GetAnyAttribute<CoreTextAttribute>("Comment", new AttributeAccessCode(), null);
                    }
                }
            }

            // Only the default-language text is returned; a missing attribute yields an empty
            // string, never null.
            return attribute == null ? string.Empty : attribute[adapter.CoreObject.Context.DefaultLanguage];
        }

        /// <summary>
        /// This method is used to set the Comment attribute of the IDevice and also in the IODevice Transfer Area
        /// </summary>
        /// <param name="adapter"></param>
        /// <param name="propertyValue"></param>
        protected override void SetHandler(PropertyAdapterBase adapter, object propertyValue)
        {
            // A null value is ignored before the adapter check, so a null value with a null
            // adapter returns without throwing.
            if (propertyValue == null)
            {
                return;
            }
            if (adapter == null)
            {
                throw new ArgumentNullException("adapter");
            }

            CoreTextAttribute attribute = null;
            IConfigBase submodule = DetailsController.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(adapter.CoreObject);

            // No config object for the adapter means nothing is written, not even to the virtual
            // submodule.
            if (submodule == null)
            {
                return;
            }

            string stringValue = propertyValue.ToString();
            // Characters that are invalid in XML are stripped before the text is stored, so both
            // submodules receive the same cleaned string.
            stringValue = GeneralUtilities.RemoveInvalidXmlChars(stringValue);

            //set Comment-Attribute + virtual submoduls
            attribute = CoreAttributeAccess.CreateComment(submodule.CoreObject);
            // A fresh comment attribute is created, and only its default-language entry is set
            // before it is stored under "Comment".
            attribute[submodule.CoreObject.Context.DefaultLanguage] = stringValue;
            submodule.AttributeAccess.SetAnyAttribute("Comment", attribute);

            // Mirroring the text onto the opposite virtual submodule keeps GetHandler's fallback
            // consistent with what was just set.
            IConfigBase submoduleVirtual = (IConfigBase)IDeviceUtility.GetOppositeVirtualSubmodule(submodule);

            if (submoduleVirtual != null)
            {
                // A separate attribute instance is created for the opposite submodule, although it
                // is still created from the local submodule's core object.
                CoreTextAttribute submoduleVirtualAttribute = CoreAttributeAccess.CreateComment(submodule.CoreObject);
                submoduleVirtualAttribute[submodule.CoreObject.Context.DefaultLanguage] = stringValue;
                submoduleVirtual.AttributeAccess.SetAnyAttribute("Comment", submoduleVirtualAttribute);
            }

        }

        /// <summary>
        /// This method sets the description for undo
        /// </summary>
        /// <param name="propertyAdapter"></param>
        /// <param name="command"></param>
        /// <param name="simpleDescription"></param>
        /// <param name="detailedDescription"></param>
        /// <param name="tooltipText"></param>
        protected override void DescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // Without a command, placeholder "default" strings are returned for all three
            // descriptions.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            // Only edits of this controller's own property get the composed "modify comment of
            // transfer area" undo text, named after the local submodule; any other property name
            // falls through to the placeholders.
            if (propertyAdapter.PropertyName == this.Name)
            {
                //Modify <Attribut> of <Name> 
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions), new MultiLanguageString("TextComment",
                                    typeof(PnVirtualDeviceDialogController)), new MultiLanguageString("Undo_IDeviceTransferArea", typeof(PNFunctions)),
                                    AttributeUtilities.GetName(DetailsController.GetLocalSubmoduleByPositionnumber().CoreObject));
                // Only the simple description is localized; the detailed description and tooltip
                // are fixed strings.
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }
            simpleDescription = "default";
            detailedDescription = "default";
            tooltipText = "default";
        }

        #region privates

        private IConfigBase GetVirtualSubmodul()
        {
            // The first address-object property container registered under this controller's name
            // is used; any further matches are ignored.
            IPropertyContainer container = this.DetailsController.GetAddressObjectsByPropertyAdapterNamePC(base.Name).FirstOrDefault();
            IConfigBase result = null;
            if (container == null)
            {
                // With no address container, the local submodule selected by position number is
                // the target.
                result = this.DetailsController.GetLocalSubmoduleByPositionnumber();
            }
            else
            {
                result = (IConfigBase)container.GetAddresseeConfigObject(true);
            }
            return result;
        }
        #endregion
    }
}
