/*
 * Represents one row of a transfer-area address mapping table for a virtual submodule and hands
 * out one property adapter per column. Each adapter reads or writes attributes of this submodule,
 * of its partner virtual submodule or of the partner's CPU. Columns are requested through
 * GetPropertyAdapter, and the explicit interface version also wraps adapters read-only when
 * IsEnvironmentalReadOnly is set. The latest adapter of each editable column is kept in a field so
 * that attribute and link events raised during undo can refresh it. The set handlers for the
 * second address and the length relink, delete or resize partner submodules through the PnDx
 * helpers. The event registrations made in the constructor are removed again only by Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    /// <summary>
    /// Class to handle data of PnDx TableRow item
    /// </summary>
    internal class PnDxTableItem : IDisposable, IPnDxAddressMapItem, IEnvironmentalReadOnlyStatePropagator
    {
        // Attribute Adapter for the relation name
        ThinPropertyAdapter m_RelationAdapter;
 
        // Attribute Adapter for adress 1
        ThinPropertyAdapter m_Address1Adapter;

        // Attribute Adapter for adress 2
        ThinPropertyAdapter m_Address2Adapter;

        // Attribute Adapter for length
        ThinPropertyAdapter m_LengthAdapter;

        // Attribute Adapter for partner
        ThinPropertyAdapter m_PartnerAdapter;

        // Controller for the address mapping table
        PnDxTableController m_TableController;

        // Factory utility for creating adapters for address mapping table columns
        IPnDxAddressMapItemUtils m_AddressMapItemUtils;

        // The virtual Submodule
        IConfigBase m_VirtualSubmodule;
      
        // The number of the partner. Can be 1 for a p2p relation or 1-32 for a multisendrelation
        private int m_NumberOfPartner;

        // A wrapped property change handler
        IPropertyViewControlWrapper m_PvcWrapper;

        // Id of relation
        private int m_Id;

        // The relation name
        private string m_RelationId;

        // The type of the relation
        PnDxAddressMapColumnSetup.RelationType m_TypeString;

        // true if the virtual submodule is created automatically by the CPU
        private bool m_IsAutoCreated;

        // Helper object
        PnDxHelper m_Helper;

        // true if there is no partner side created
        private bool m_PartnerSideIsMissing;

        /// <summary>
        /// Constructs a new instance of the <see cref="PnDxTableItem"/> class.
        /// </summary>
        /// <param name="virtualSubmodule">Virtual submodule of the table row item</param>
        /// <param name="tableController">Address mapping table controller</param>
        /// <param name="relationId">Id of this relation</param>
        /// <param name="pvcWrapper">Wrapper for PVC</param>
        /// <param name="numberOfPartner">The number of partner (can be between 1 and 32)</param>
        public PnDxTableItem(IConfigBase virtualSubmodule, PnDxTableController tableController, int relationId, IPropertyViewControlWrapper pvcWrapper, int numberOfPartner)
        {
            // The helper created here is kept only for DescriptionProvider; the other methods
            // below create their own PnDxHelper instances each time they run.
            m_Helper = new PnDxHelper();
            // m_Id is the relation number. It becomes the slot number columns, and m_Id minus one
            // is the position used for every partner lookup below.
            m_Id = relationId;
            const string ls_TextTransferArea = "TextTransferArea";
            MultiLanguageString mls_TextTransferArea = new MultiLanguageString(ls_TextTransferArea, typeof(PnDxDetailDialogController));
            string s_TextTransferArea = mls_TextTransferArea.ToString();
            // The relation name joins the localized transfer-area text and the id with an
            // underscore under invariant culture, so relation 3 gives that text followed by "_3"
            // regardless of the current culture's number format.
            m_RelationId = string.Format(CultureInfo.InvariantCulture, "{0}_{1}", s_TextTransferArea, relationId);
            // The item utilities come from the table controller's factory and are requested before
            // the null check, so they are built even when virtualSubmodule is null.
            m_AddressMapItemUtils = tableController.AddressMappingFactory.CreateAddressMapItemUtils(virtualSubmodule);
            m_TableController = tableController;
            m_PvcWrapper = pvcWrapper;
            // With a null submodule nothing is registered and m_VirtualSubmodule stays null. The
            // column getters that check it then return placeholder adapters, and Dispose skips
            // unregistering.
            if (virtualSubmodule != null)
            {
                m_VirtualSubmodule = virtualSubmodule;
                m_NumberOfPartner = numberOfPartner;
                // Auto-creation is read only once, here. It later makes the length column
                // read-only for the lifetime of this row.
                m_IsAutoCreated = PnDxUtility.IsAutoCreated(virtualSubmodule.CoreObject);

                // Three attribute handlers and two link handlers are attached here, and Dispose
                // detaches exactly these five. Each handler acts only on events whose arguments
                // mark them as raised during undo.
                virtualSubmodule.Events.RegisterAttributeChanged("Name", OnTransferAreaNameChanged);
                virtualSubmodule.Events.RegisterAttributeChanged("StartInputAddressUI", OnInputAddressChanged);
                virtualSubmodule.Events.RegisterAttributeChanged("Length", OnLengthChanged);
                virtualSubmodule.ConfigObject.Events.LinkCreated += LinksChanged;
                virtualSubmodule.ConfigObject.Events.LinkDeleted += LinksChanged;

                // check if a partner side is missing
                m_PartnerSideIsMissing = PnDxUtility.CheckPartnerSideTAIsMissing(m_VirtualSubmodule.CoreObject);
            }
        }

        /// <summary>
        /// Gets the VirtualSubmodule.
        /// </summary>
        public IConfigBase VirtualSubmodule
        {
            get
            {
                return m_VirtualSubmodule;
            }
        }

        /// <summary>
        /// Gets the number of partner.
        /// </summary>
        public int NumberOfPartner
        {
            get
            {
                return m_NumberOfPartner;
            }
        }

        /// <summary>
        /// Gets/Sets the ReadOnly state. Set to true if environment (e.g. project) is readonly.
        /// </summary>
        public bool IsEnvironmentalReadOnly { get; set; }

        /// <summary>
        /// Gets the IPropertyAdapter for given columnId
        /// </summary>
        /// <param name="columnId">Id of the column</param>
        /// <returns>IPropertyAdapter for the Id</returns>
        IPropertyAdapter IPnDxAddressMapItem.GetPropertyAdapter(PnDxAddressMapColumnSetup.ColumnId columnId)
        {
            // Only this interface path applies the environmental read-only wrapping. The internal
            // GetPropertyAdapter overload returns the raw adapter, so callers inside the assembly
            // get adapters that keep their own ReadOnly setting even in a read-only environment.
            IPropertyAdapter adapter = GetPropertyAdapter(columnId);
            return PropagateReadOnlyState(adapter);
        }

        // Wraps the given IPropertyAdapter in a propagating read-only adapter if the item is environment read only.
        private IPropertyAdapter PropagateReadOnlyState(IPropertyAdapter adapter)
        {
            IPropertyAdapter result = adapter;
            // An adapter that already implements the read-only wrapper interface is returned as
            // is, so asking twice never nests wrappers. When IsEnvironmentalReadOnly is false,
            // every adapter passes through unchanged.
            if (IsEnvironmentalReadOnly && !(adapter is IBLPropertyAdapterReadOnlyWrapper))
            {
                result = new BLPropertyAdapterReadOnlyWrapper(adapter);
            }
            return result;
        }
        /// <summary>
        /// Gets the IPropertyAdapter for given columnId
        /// </summary>
        /// <param name="columnId">Id of the column</param>
        /// <returns>IPropertyAdapter for the Id</returns>
        internal IPropertyAdapter GetPropertyAdapter(PnDxAddressMapColumnSetup.ColumnId columnId)
        {
            // Each call builds a fresh adapter. For the name, first address, partner, second
            // address and length columns, the new adapter also replaces the one kept in the
            // matching field, and the undo handlers refresh the field's adapter. Column ids not
            // listed here fall to the default branch and yield null rather than a placeholder
            // adapter.
            switch (columnId)
            {
                case PnDxAddressMapColumnSetup.ColumnId.Icon:
                    // The icon column gets an adapter with no owner and no object. This is the
                    // same placeholder the other getters fall back to when there is no virtual
                    // submodule.
                    return GetPropertyAdapterEmpty();

                case PnDxAddressMapColumnSetup.ColumnId.TransferAreaName:
                    return GetPropertyAdapterRelationName();

                case PnDxAddressMapColumnSetup.ColumnId.Type:
                    return GetPropertyAdapterType();

                case PnDxAddressMapColumnSetup.ColumnId.CommunicationDirection:
                    return GetPropertyAdapterCommunicationDirection();

                case PnDxAddressMapColumnSetup.ColumnId.ColumnFirstAddress:
                    return GetPropertyAdapterAddress1();

                case PnDxAddressMapColumnSetup.ColumnId.Partner:
                    return GetPropertyAdapterPartner();

                case PnDxAddressMapColumnSetup.ColumnId.ColumnSecondAddress:
                    return GetPropertyAdapterAddress2();

                case PnDxAddressMapColumnSetup.ColumnId.ColumnLength:
                    return GetPropertyAdapterLength();             

                default:
                    return null;
            }
        }

        // Gets an empty property adapter
        private IPropertyAdapter GetPropertyAdapterEmpty()
        {
            return new ThinPropertyAdapter(null, null);
        }

        // Gets the name property adapter
        private IPropertyAdapter GetPropertyAdapterRelationName()
        {
            if (m_VirtualSubmodule != null)
            {
                // Name edits are blocked when the partner side is missing. The table controller's
                // validator is attached as the value check for proposed names.
                m_RelationAdapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
                m_RelationAdapter.PropertyName = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.TransferAreaName);
                m_RelationAdapter.PropertyType = typeof(string);
                m_RelationAdapter.GetHandler = GetRelationNameHandler;
                m_RelationAdapter.SetHandler = SetRelationNameHandler;
                m_RelationAdapter.DescriptionProvider = DescriptionProvider;
                m_RelationAdapter.ReadOnly = m_PartnerSideIsMissing;
                m_RelationAdapter.PropertyValidationValidateValue = m_TableController.AddressMappingValidator.ValidateRelationName;

                return m_RelationAdapter;
            }
            // Without a submodule the name column gets the placeholder adapter, and
            // m_RelationAdapter keeps whatever it held before.
            return GetPropertyAdapterEmpty();
        }

        // Gets the type property adapter
        private IPropertyAdapter GetPropertyAdapterType()
        {
            // The type column is built entirely by the item utilities from the column id string.
            // Unlike the getters around it, this one does not check m_VirtualSubmodule.
            string s_AddressMapColumnId = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.Type);
            return m_AddressMapItemUtils.CreateTypePropertyAdapter(s_AddressMapColumnId);
        }
        
        // Gets the communication direction adapter
        private IPropertyAdapter GetPropertyAdapterCommunicationDirection()
        {
            string s_AddressMapColumnId = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.CommunicationDirection);
            IPropertyAdapter i_Adapter = null;
            // The arrow follows the side of this submodule's address: Left when its IO type is
            // Input, otherwise Right. Right also covers the case where no address object is found.
            if (IsAddress1Input())
            {
                i_Adapter = m_TableController.AddressMappingFactory.CreateArrowPropertyAdapter(s_AddressMapColumnId, typeof(Image), PnDxAddressMapColumnSetup.ArrowDirection.Left);
            }
            else
            {
                i_Adapter = m_TableController.AddressMappingFactory.CreateArrowPropertyAdapter(s_AddressMapColumnId, typeof(Image), PnDxAddressMapColumnSetup.ArrowDirection.Right);
            }
            return i_Adapter;
        }

        // Gets the address 1 adapter
        private IPropertyAdapter GetPropertyAdapterAddress1()
        {
            if (m_VirtualSubmodule != null)
            {
                // The first address reads and writes this submodule's own start address.
                // ValidateValueAddress checks it against the submodule's address objects, and the
                // column is locked when the partner side is missing.
                m_Address1Adapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
                m_Address1Adapter.PropertyName = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.ColumnFirstAddress);
                m_Address1Adapter.PropertyType = typeof(string);
                m_Address1Adapter.GetHandler = GetAddress1Handler;
                m_Address1Adapter.SetHandler = SetAddress1Handler;
                m_Address1Adapter.DescriptionProvider = DescriptionProvider;
                m_Address1Adapter.PropertyValidationValidateValue = ValidateValueAddress;
                m_Address1Adapter.ReadOnly = m_PartnerSideIsMissing;
                return m_Address1Adapter;
            }
            return GetPropertyAdapterEmpty();
        }

        // Gets the Partner adapter
        private IPropertyAdapter GetPropertyAdapterPartner()
        {
            if (m_VirtualSubmodule != null)
            {
                // The partner column only shows the partner CPU's name. It has no SetHandler and
                // is always read-only, and its validation only reports a missing partner side.
                m_PartnerAdapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
                m_PartnerAdapter.PropertyType = typeof(string);
                m_PartnerAdapter.PropertyName = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.Partner);
                m_PartnerAdapter.GetHandler = GetPartnerHandler;
                m_PartnerAdapter.DescriptionProvider = DescriptionProvider;
                m_PartnerAdapter.PropertyValidationValidateValue = SecondLevelValidationPartner;
                m_PartnerAdapter.ReadOnly = true;
                return m_PartnerAdapter;
            }
            return GetPropertyAdapterEmpty();
        }

        // Gets the address 2 adapter
        private IPropertyAdapter GetPropertyAdapterAddress2()
        {
            if (m_VirtualSubmodule != null)
            {
                m_Address2Adapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
                m_Address2Adapter.PropertyType = typeof(string);
                m_Address2Adapter.PropertyName = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.ColumnSecondAddress);

                // The allowed connections are collected once, when the adapter is built, and
                // become the fixed list of choices the converter offers. A new adapter request is
                // needed to see partners added later.
                List<PnDxOutputConnection> l_OutputConnections = GetAllowedOutputConnections(m_VirtualSubmodule);

                m_Address2Adapter.TypeConverter = new AddressTypeConverter(l_OutputConnections);
                m_Address2Adapter.GetHandler = GetAddress2Handler;
                m_Address2Adapter.SetHandler = SetAddress2Handler;
                m_Address2Adapter.DescriptionProvider = DescriptionProvider;
                // A partner can be chosen only from the input side. The column is read-only for an
                // output submodule and whenever the partner side is missing.
                m_Address2Adapter.ReadOnly = m_PartnerSideIsMissing || PnDxUtility.IsOutput(m_VirtualSubmodule);
                m_Address2Adapter.PropertyValidationValidateValue = SecondLevelValidationPartner;
                return m_Address2Adapter;
            }
            return GetPropertyAdapterEmpty();
        }

        // Gets the length adapter
        private IPropertyAdapter GetPropertyAdapterLength()
        {
            if (m_VirtualSubmodule != null)
            {
                m_LengthAdapter = new ThinPropertyAdapter(this, m_VirtualSubmodule.CoreObject);
                m_LengthAdapter.PropertyType = typeof(string);  // because of data [byte]
                m_LengthAdapter.PropertyName = PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.ColumnLength);
                m_LengthAdapter.GetHandler = GetLengthHandler;
                m_LengthAdapter.SetHandler = SetLengthHandler;
                m_LengthAdapter.DescriptionProvider = DescriptionProvider;
                m_LengthAdapter.PropertyValidationValidateValue = ValidateValueLength;
                // Length is locked for submodules created automatically by the CPU and when the
                // partner side is missing. For F_DX relations the column is also disabled. The
                // F_DX test reads m_TypeString, so TypeString must be assigned before this adapter
                // is requested for the test to see it.
                m_LengthAdapter.ReadOnly = m_IsAutoCreated || m_PartnerSideIsMissing;
                if (((IPnDxAddressMapItem)this).IsFailSafe)
                {
                    m_LengthAdapter.Enable = false;
                }

                return m_LengthAdapter;
            }
            return GetPropertyAdapterEmpty();
        }

        // Not used here
        void IPnDxAddressMapItem.ChangeCommunicationDirection()
        {
        }

        /// <summary>
        /// A direction change is never offered, matching the empty ChangeCommunicationDirection.
        /// </summary>
        bool IPnDxAddressMapItem.SupportsCommunicationDirectionChange
        {
            get { return false; }
        }

        // The relation name could be used separately
        string IPnDxAddressMapItem.RelationName
        {
            get
            {
                // Returns the name composed in the constructor, not the Name attribute shown in
                // the name column.
                return m_RelationId;
            }
        }

        // Gets the type string
        PnDxAddressMapColumnSetup.RelationType IPnDxAddressMapItem.TypeString
        {
            get
            {
                return m_TypeString;
            }
            set
            {
                m_TypeString = value;
            }
        }

        // Not used here
        bool IPnDxAddressMapItem.IsTypeStringSet
        {
            get
            {
                // Always false, even after TypeString has been assigned.
                return false;
            }
        }
    
        // Gets a value indicating the relation is fail safe
        bool IPnDxAddressMapItem.IsFailSafe
        {
            get
            {
                // True only for the F_DX relation type. GetPropertyAdapterLength uses this to
                // disable the length column.
                return m_TypeString == PnDxAddressMapColumnSetup.RelationType.F_DX;
            }
        }

        // Not used here
        IPnDxAddressMapItem IPnDxAddressMapItem.ReverseAddress
        {
            get
            {
                // No reverse item exists for this row: the getter returns null and the setter
                // discards the value.
                return null;
            }

            set
            {
            }
        }

        // Gets the slot number
        string IPnDxAddressMapItem.ColumnSlotNumber
        {
            get
            {
                // Formats the id with the current culture, unlike the invariant formatting used
                // for the relation name.
                return m_Id.ToString();
            }
        }

        // Gets the unique slot number
        int IPnDxAddressMapItem.UniqueSlotNumber
        {
            get
            {
                return m_Id;
            }
        }

        // called if TA is renamed
        private void OnTransferAreaNameChanged(object sender, ConfigObjectEventArgs args)
        {
            // Only renames replayed by undo refresh the whole property view; other rename events
            // cause no action here.
            if (args.CreatedDuringUndo)
            {
                UpdatePropertyView();
            }
        }

        // called if input address of IO area ist changed
        private void OnInputAddressChanged(object sender, ConfigObjectEventArgs args)
        {
            // Refreshes only the second address on undo, and only once that column's adapter has
            // been created.
            if (args.CreatedDuringUndo && m_Address2Adapter != null)
            {
                m_Address2Adapter.Refresh(PropertyChangedReason.Undefined, true);   // adaption of adress 2 is necessary, because adaption is not working correctly (address 1, because it is not known by PVC)
            }
        }

        // called if the length is changed
        private void OnLengthChanged(object sender, ConfigObjectEventArgs args)
        {
            // Both adapters must exist. If either has not been requested yet, nothing is refreshed
            // on undo, not even the one that does exist.
            if (args.CreatedDuringUndo && m_LengthAdapter != null && m_Address2Adapter != null)
            {
                m_LengthAdapter.Refresh(PropertyChangedReason.Undefined, true);     // adaption of length is necessary, because adaption is not working correctly (in order to get correct length for input side partner virtual submodules in address 2 adapter)
                m_Address2Adapter.Refresh(PropertyChangedReason.Undefined, true);   // adaption of adress 2 is necessary, because adaption is not working correctly (partner adress, because it is not known by PVC)
            }
        }

        // called if a link is changed
        private void LinksChanged(object sender, ConfigObjectEventArgs e)
        {
            // Links created or deleted during undo refresh the first address and the length. As
            // above, nothing happens unless both adapters were already created.
            if (e.CreatedDuringUndo && m_Address1Adapter != null && m_LengthAdapter != null)
            {
                m_Address1Adapter.Refresh(PropertyChangedReason.Undefined, true);   //adaption of adress is necessary, because adaption is not working correctly (in order to get correct resulting address)
                m_LengthAdapter.Refresh(PropertyChangedReason.Undefined, true);     // adaption of length is necessary, because adaption is not working correctly (in order to get correct length after CutToAreaBoundary)
            }
        } 

        // Gets the undo/redo description for the properties
        private void DescriptionProvider(IPropertyAdapter propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
               
            // Without a command, all three texts are "default". The same fallback ends the method
            // for any column not matched below.
            if (command == null)
            {
                simpleDescription = "default";
                detailedDescription = "default";
                tooltipText = "default";
                return;
            }

            // The rename text combines the localized transfer-area word with the new value taken
            // from the command's Value argument.
            if (propertyAdapter.PropertyName == PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.TransferAreaName))
            {
                const string ls_TextTransferArea = "TextTransferArea";
                simpleDescription = new MultiLanguageString("Undo_Rename", typeof(PNFunctions), new MultiLanguageString(ls_TextTransferArea, typeof(PnDxDetailDialogController)), command.Arguments["Value"]);
                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }

            if (propertyAdapter.PropertyName == PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.ColumnFirstAddress))
            {
                const string ls_HeadingPartnerModule = "HeadingPartnerModule";
                // When the sender interface belongs to a Dx device, the heading includes that
                // interface's Name; otherwise a fixed partner-module heading is used.
                // m_VirtualSubmodule is dereferenced here, and this provider is attached only to
                // adapters built while it is non-null.
                ICoreObject c_SenderInterface = PnDxUtility.GetSenderInterfaceSubmodule(PnDxUtility.GetInterfaceFromVirtualSubmodule(m_VirtualSubmodule.CoreObject));
                ICoreAttributes c_SenderAttributes = c_SenderInterface.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes;
                const string ls_HeadingAddressInPlc = "HeadingAddressInPlc";
                MultiLanguageString mls_Heading = m_Helper.IsDxDevice(c_SenderInterface)
                    ? new MultiLanguageString(ls_HeadingAddressInPlc, typeof(PnDxDetailDialogController), c_SenderAttributes.Name)
                    : new MultiLanguageString(ls_HeadingPartnerModule, typeof(PnDxDetailDialogController));
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions),
                   mls_Heading,
                   PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                   AttributeUtilities.GetName(m_VirtualSubmodule));

                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }

            if (propertyAdapter.PropertyName == PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.ColumnSecondAddress))
            {
                const string ls_HeadingAddressInPlc = "HeadingAddressInPlc";
                // For the second address, the heading uses the Name attribute of the virtual
                // submodule's parent object, or an empty string when that attribute is not set.
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions),
                   new MultiLanguageString(ls_HeadingAddressInPlc, typeof(PnDxDetailDialogController), m_VirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty)),
                    PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                    AttributeUtilities.GetName(m_VirtualSubmodule));

                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }

            if (propertyAdapter.PropertyName == PnDxAddressMapColumnSetup.GetColumnIdString(PnDxAddressMapColumnSetup.ColumnId.ColumnLength))
            {
                const string ls_HeadingAddressLength = "HeadingAddressLength";
                // Length edits use a fixed length heading plus the transfer-area resource text and
                // this submodule's name.
                simpleDescription = new MultiLanguageString("Undo_Modify", typeof(PNFunctions),
                   new MultiLanguageString(ls_HeadingAddressLength, typeof(PnDxDetailDialogController)),
                   PnDxUtility.GetResourceString("Undo_DDXTransferArea"),
                   AttributeUtilities.GetName(m_VirtualSubmodule));

                detailedDescription = "ReturnDetailedDescription";
                tooltipText = "ReturnTooltipText";
                return;
            }
            simpleDescription = "default";
            detailedDescription = "default";
            tooltipText = "default";
            return;
        }

        // Updates the PVC
        private void UpdatePropertyView()
        {
            // The wrapper is optional; without it, view updates are skipped.
            if (m_PvcWrapper != null)
            {
                m_PvcWrapper.UpdatePropertyView();
            }
        }

        /// <summary>
        /// Check if the virtual submodule is an input or an output side
        /// </summary>
        /// <returns>Returns true for Input.</returns>
        private bool IsAddress1Input()
        {
            // check input or output side
            PnDxHelper pnDxHelper = new PnDxHelper();
            // Returns true only when an address object exists and its IO type is Input.
            IPropertyContainer i_Address = pnDxHelper.GetAddressObject(m_VirtualSubmodule);
            if (i_Address != null)
            {
                IoType e_IoType = i_Address.GetIoType();
                if (e_IoType == IoType.Input)
                {
                    return true;
                }
            }
            return false;
        }

        // Gets the relation name handler
        private object GetRelationNameHandler(PropertyAdapterBase info)
        {
            // Reads the live Name attribute of this submodule, or an empty string when it is
            // absent, so a rename made elsewhere shows up on the next read.
            return m_VirtualSubmodule.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode() , string.Empty);
        }

        // Sets the relation name handler
        private void SetRelationNameHandler(PropertyAdapterBase info, object value)
        {
            // Null or empty names are ignored entirely, without a view update.
            if (value != null && !string.IsNullOrEmpty(value.ToString()))
            {
                bool b_Unistate;
                // The new name is written to every linked virtual submodule the utility returns,
                // and the out flag is not read. When the list is null or empty nothing is written,
                // but the property view is still updated.
                List<ICoreObject> links = PnDxUtility.GetAllLinkedVirtualSubmodules(m_VirtualSubmodule.CoreObject, out b_Unistate);

                if (links != null && links.Count > 0)
                {
                    foreach (ICoreObject c_Submodule in links)
                    {
                        CoreAttributeAccess.SetAttribute(c_Submodule, "Name", typeof(ICoreAttributes).FullName, value.ToString());
                    }
                }
                UpdatePropertyView();
            }
        }

        // Validation of partner which uses second level validation to cause error window
        private bool SecondLevelValidationPartner(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // if no partner side is created set error message and do not report error (but validation state)
            if (m_PartnerSideIsMissing)
            {
                // Sets an error on the error info and returns false only when the partner side is
                // missing. Otherwise any input is accepted, because the value itself is never
                // inspected.
                errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_MissingPartner;
                return false;
            }
            return true;
        }
      
        // Gets the address 1 handler
        private object GetAddress1Handler(PropertyAdapterBase info)
        {
            PnDxHelper pnDxHelper = new PnDxHelper();
            // Shows this submodule's own address as formatted by the item utilities, or an empty
            // string when it has no address object.
            IPropertyContainer i_Address = pnDxHelper.GetAddressObject(m_VirtualSubmodule.CoreObject);
            if (i_Address != null)
            {
                return m_AddressMapItemUtils.GetAddressFormattedString(i_Address);
            }
            return string.Empty;
        }

        // Sets the address 1 handler
        private void SetAddress1Handler(PropertyAdapterBase info, object value)
        {
            if (value != null && value is string)
            {
                // Only the first number the utilities extract from the text becomes the start
                // address. The column is refreshed afterwards, so its text is read again from the
                // stored address through GetAddress1Handler.
                short h_FirstNumberFromString = m_AddressMapItemUtils.GetFirstNumberFromString(value);
                PnDxHelper.SetStartAddress(m_VirtualSubmodule, h_FirstNumberFromString);
                if (m_Address1Adapter != null)
                {
                    m_Address1Adapter.Refresh(PropertyChangedReason.Undefined, true);
                }
            }
        }

        // Validates the value address
        private bool ValidateValueAddress(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // The result starts as false. A non-string input, a start address of -1, or a
            // submodule without address objects is rejected without filling errorInfo; only a
            // failed range check sets the error text.
            bool checkStatus = false;
            if (inputValue is string)
            {
                short h_StartAddress = m_AddressMapItemUtils.GetFirstNumberFromString(inputValue);

                if (h_StartAddress > -1)
                {
                    IEnumerable<IPropertyContainer> i_Addresses = null;
                    if (m_VirtualSubmodule != null)
                    {
                        // All address objects of the submodule are handed to the range check
                        // together with the new start address. The three null arguments are passed
                        // as shown, and the out range is not read afterwards.
                        i_Addresses = AddressUtility.GetAllAddressesChecked(m_VirtualSubmodule.CoreObject);
                    }

                    if (i_Addresses != null)
                    {
                        // To get all range of addresses which can be possible to set
                        int[] range;

                        // To check the range of address
                        checkStatus = PnDxHelper.VerifyDDXAddress(m_VirtualSubmodule, h_StartAddress, null, null, null, i_Addresses, out range);
                        if (!checkStatus)
                        {
                            errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                            errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_InvalidAddressValue;
                        }
                    }
                }
            }
            return checkStatus;
        }

        // Get the partner handler
        private object GetPartnerHandler(PropertyAdapterBase info)
        {
            // Finds the partner virtual submodule at position m_Id - 1 (position 0 for relation
            // 1), walks up to its CPU and shows that CPU's Name. A missing partner or CPU yields
            // an empty string.
            ICoreObject c_PartnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject, m_Id - 1);
            if (c_PartnerVirtualSubmodule != null)
            {
                ICoreObject c_PartnerCpuObject = PnDxUtility.GetCpuFromVirtualModule(c_PartnerVirtualSubmodule);
                if (c_PartnerCpuObject != null)
                {
                    return (c_PartnerCpuObject.GetAttributeSet(typeof(ICoreAttributes)) as ICoreAttributes).Name;
                }
            }
            return string.Empty;
            
        }

        // Gets the address 2 handler
        private object GetAddress2Handler(PropertyAdapterBase info)
        {
            // Uses the same partner lookup as the partner column, but shows the partner
            // submodule's own address, formatted by this row's utilities.
            ICoreObject c_PartnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject, m_Id - 1);
            if (c_PartnerVirtualSubmodule != null)
            {
                PnDxHelper pnDxHelper = new PnDxHelper();
                IPropertyContainer i_Address = pnDxHelper.GetAddressObject(c_PartnerVirtualSubmodule);
                if (i_Address != null && m_VirtualSubmodule != null)
                {
                    return m_AddressMapItemUtils.GetAddressFormattedString(i_Address);
                }
            }
            return string.Empty;
        }

        // Sets the address 2 handler
        private void SetAddress2Handler(PropertyAdapterBase info, object value)
        {
            // A input partner TA has been selected.
            if (value != null && value is PnDxOutputConnection)
            {
                // new PointToPoint relation has been created.
                PnDxOutputConnection outputConnection = value as PnDxOutputConnection;
            
                // Check if virtual submodule is output side
                ICoreObject c_PartnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject, m_Id - 1);

                // Choosing the partner that is already linked changes nothing.
                if (outputConnection.OutputSubmodule.CoreObject.Id == c_PartnerVirtualSubmodule.Id)
                {
                    return;
                }

                // Get addess of input partner submodule to get the Length/Size
                PnDxHelper pnDxHelper = new PnDxHelper();
                IPropertyContainer i_Address = pnDxHelper.GetAddressObject(outputConnection.OutputSubmodule.CoreObject);
                // The length is read from the chosen output submodule's address, and -1 remains
                // the marker for no address, in which case the selection is dropped. Once linked,
                // this value is divided by 8 and written through SetLengthHandler; for example, 64
                // gives "8", and 70 also gives "8" because integer division truncates.
                int length = -1;
                if (i_Address != null)
                {
                    length = i_Address.GetLength(0);
                }

                if (length == -1)
                {
                    return;
                }

                // The selection is also dropped when this submodule cannot accept the chosen
                // output's length, so no link is touched before every check has passed.
                if (!pnDxHelper.IsOutputLengthSupported(m_VirtualSubmodule, outputConnection.OutputSubmodule, length))
                {
                    // Length/Size of input partner is more than allowed Length/Size then do not go ahead
                    return;
                }

                // The interface submodules of the current and the new output side are compared.
                // Only when they differ is this submodule's virtual module moved, and that happens
                // before the old partner is detached.
                ICoreObject c_OutputSubmodule = PnDxUtility.GetInterfaceSubmodule(c_PartnerVirtualSubmodule);
                ICoreObject c_InputSubmodule = PnDxUtility.GetInterfaceSubmodule(outputConnection.OutputSubmodule.CoreObject);

                //Check cpu and assign accordingly
                if (c_OutputSubmodule != null && c_InputSubmodule != null && c_OutputSubmodule != c_InputSubmodule)
                {
                    // The module being moved is this submodule's parent. The new output submodule
                    // is passed so that its device can be found.
                    ICoreObject c_ModuleOfVSubmodule = m_VirtualSubmodule.CoreObject.GetParent();

                    // Detach the link between the virtual module and virtual submodule
                    if (c_ModuleOfVSubmodule != null)
                    {
                        ChangeVirtualModuleParent(c_ModuleOfVSubmodule, outputConnection.OutputSubmodule.CoreObject);
                    }
                }

                // Detach partner
                using (ICoreObjectCollection partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(c_PartnerVirtualSubmodule))
                {
                    // If the old partner has exactly one partner, it is deleted together with its
                    // parent virtual device module, each only if not already deleted. Otherwise
                    // only the link between the old partner and this submodule is removed, and the
                    // old partner stays for its remaining partners.
                    if (partners != null && partners.Count == 1)
                    {
                        // Detach the link between the virtual module and virtual submodule
                        ICoreObject c_VirtualDeviceModule = c_PartnerVirtualSubmodule.GetParent();

                        if (!c_PartnerVirtualSubmodule.IsDeleted)
                        {
                            c_PartnerVirtualSubmodule.Delete();
                            if (!c_VirtualDeviceModule.IsDeleted)
                            {
                                c_VirtualDeviceModule.Delete();
                            }
                        }

                    }
                    else
                    {
                        PnDxUtility.RemoveVirtualSubmoduleLink(m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(c_PartnerVirtualSubmodule), m_VirtualSubmodule);
                    }
                }
                
                // Establish new connection
                PnDxUtility.CreateVirtualSubmoduleLink(outputConnection.OutputSubmodule, m_VirtualSubmodule);
              
                // Set the Length in the Length column.
                int length2 = length / 8;
                // Set Length as Byte
                SetLengthHandler(info, length2.ToString());
            }
            else
            {
                // An Input Address is entered.
                short firstAddress = m_AddressMapItemUtils.GetFirstNumberFromString(value);
              
                // A typed value is treated as a new start address for the partner submodule, not
                // for this one. It is applied only when a partner exists and the extracted number
                // is not -1, and the column is then refreshed.
                ICoreObject c_PartnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject, m_Id - 1);
                if (c_PartnerVirtualSubmodule != null && firstAddress > -1)
                {
                    PnDxHelper.SetStartAddress(m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(c_PartnerVirtualSubmodule), firstAddress);
                    if (m_Address2Adapter != null)
                    {
                        m_Address2Adapter.Refresh(PropertyChangedReason.Undefined, true);
                    }
                }
            }
        }
 
        /// <summary>
        /// Change the parent of the given virtual module
        /// </summary>
        /// <param name="virtualModule">virtual module</param>
        /// <param name="virtualSubmodule">virtual submodule</param>
        private void ChangeVirtualModuleParent(ICoreObject virtualModule, ICoreObject virtualSubmodule)
        {
            // The parent relation id is used both to unlink the virtual module from its current
            // device and to link it to the new one.
            RelationId sourceRelation = (RelationId)BaseDeviceItemData.Parent;

            // Detach the link between the current virtual module and the owning device
            ICoreObject c_OldParent = virtualModule.GetParent();
            // The link to the old parent is removed first. If no suitable new device is found, the
            // module is linked back to c_OldParent at the end, so it is left without a parent only
            // when c_OldParent was null.
            virtualModule.RemoveLink(sourceRelation, c_OldParent);

            // save virtual module
            ICoreObject c_VirtualDeviceModule = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(virtualSubmodule);
            // From the chosen output submodule, the code goes to its virtual device and then to
            // that device's DDX virtual submodule, whose partners are searched for the new parent.
            ICoreObject c_VirtualModule = null;
            if (c_VirtualDeviceModule != null)
            {
                c_VirtualModule = PnDxUtility.GetDDXVirtualSubmodule(c_VirtualDeviceModule);
            }

            ICoreObject c_DDXModuleToAttachTo = null;

            using (ICoreObjectCollection c_Partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(c_VirtualModule))
            {
                // The first partner that lies on the same device as this submodule decides the
                // target: its virtual device becomes the new parent. Later partners are not
                // considered once a match is found.
                if (c_Partners != null && c_Partners.Count > 0)
                {
                    // get one modul, which has the same partner as this
                    PnDxHelper pnDxHelper = new PnDxHelper();
                    foreach (ICoreObject c_Partner in c_Partners)
                    {
                        IConfigBase c_ConfigPartner = null;
                        if (m_VirtualSubmodule != null)
                        {
                            c_ConfigPartner = m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(c_Partner);
                        }

                        if (pnDxHelper.AreTheItemsOnTheSameDevice(c_ConfigPartner, m_VirtualSubmodule))
                        {
                            c_DDXModuleToAttachTo = PnDxUtility.GetVirtualDeviceFromVirtualSubmodule(c_ConfigPartner.CoreObject);
                            break;
                        }
                    }
                }
            }
            
            // Attach to the new parent
            if (c_DDXModuleToAttachTo != null)
            {
                // After relinking, new position and mapping numbers are taken from the next free
                // number on the target's parent, with the moved device passed to the lookup.
                virtualModule.AddLink(sourceRelation, c_DDXModuleToAttachTo);

                // change the submodule, if it is only at its correct position
                int newPositionNumber = PnDxUtility.GetNextFreeNumberForVirtualSubmodule(c_DDXModuleToAttachTo.GetParent(), false, c_VirtualDeviceModule);
                int newMappingNumber = PnDxUtility.GetNextFreeNumberForVirtualSubmodule(c_DDXModuleToAttachTo.GetParent(), false, c_VirtualDeviceModule);

                // Both attributes live on this submodule's parent object and read -1 when absent.
                // Each is written only when it differs from the new number.
                int oldPositionNumber = m_VirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
                int oldMappingNumber = m_VirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>("PnAddressMappingNumber", new AttributeAccessCode(), -1);

                if (newPositionNumber != oldPositionNumber)
                {
                    m_VirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.SetAnyAttribute<int>("PositionNumber", newPositionNumber);
                }

                if (newMappingNumber != oldMappingNumber)
                {
                    m_VirtualSubmodule.LinkAccess.ParentObject.AttributeAccess.SetAnyAttribute<int>("PnAddressMappingNumber", newMappingNumber);
                }
            }
            else if (c_OldParent != null)
            {
                virtualModule.AddLink(sourceRelation, c_OldParent);
            }
        }

        /// <summary>
        /// Gets the length handler used in PropertyAdapter creation
        /// </summary>
        /// <param name="info">Owner of the PropertyAdapter</param>
        /// <returns>length</returns>
        private object GetLengthHandler(PropertyAdapterBase info)
        {
            // The length text is produced only when an address object exists; otherwise the cell
            // is empty.
            PnDxHelper pnDxHelper = new PnDxHelper();
            if (pnDxHelper.GetAddressObject(m_VirtualSubmodule.ConfigObject) != null)
            {
                // The length comes from this submodule's own address and is formatted with the
                // current culture before the unit text is appended.
                string length = pnDxHelper.GetAddressLength(m_VirtualSubmodule.CoreObject, false).ToString();
                int unit = 0;

                // The value returned for DXUnit picks the unit text: 0 gives the IOData_Byte text
                // and any other value the IOData_Word text. For example, a length of 4 with unit 0
                // shows "4", a space, then the byte text.
                if (pnDxHelper.GetInt32Attribute(m_VirtualSubmodule.ConfigObject, "DXUnit", ref unit) == 0)
                {
                    return String.Format("{0} {1}", length, new MultiLanguageString("IOData_Byte", typeof(PnDxDetailDialogController)));
                }
                else
                {
                    return String.Format("{0} {1}", length, new MultiLanguageString("IOData_Word", typeof(PnDxDetailDialogController)));
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sets the length handler used in PropertyAdapter creation
        /// </summary>
        /// <param name="info">Owner of the PropertyAdapter</param>
        /// <param name="value">value of the length</param>
        private void SetLengthHandler(PropertyAdapterBase info, object value)
        {
            // The partner lookup comes first; without a partner, no length is written at all.
            ICoreObject c_PartnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject, m_Id - 1);
            PnDxHelper pnDxHelper = new PnDxHelper();

            ICoreObjectCollection partners = null;
            ICoreObject c_CurrentDDXModule = null;
            if (c_PartnerVirtualSubmodule == null)
            {
                return;
            }

            // The length is applied from the output side. If this submodule is the output, its own
            // partners plus itself are collected; otherwise the partner's partners plus the
            // partner. c_CurrentDDXModule is that output-side submodule and is the reference for
            // the support check and for rebuilding devices and links.
            if (PnDxUtility.IsOutput(m_VirtualSubmodule))
            {
                partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(m_VirtualSubmodule.CoreObject);
                partners.Add(m_VirtualSubmodule.CoreObject);
                c_CurrentDDXModule = m_VirtualSubmodule.CoreObject;
            }
            else
            {
                partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(c_PartnerVirtualSubmodule);
                partners.Add(c_PartnerVirtualSubmodule);
                c_CurrentDDXModule = c_PartnerVirtualSubmodule;
            }

            // The collection is disposed when the block ends, including on the early returns
            // inside it.
            using (partners)
            {
                short length = -1;
                int unit = -1;
                // A non-string value, or a text from which no number is extracted, leaves length
                // at -1 and ends the call without changes. unit stays -1 when it cannot be read,
                // which later skips the unit update.
                if (value != null && value is string)
                {
                   length = m_AddressMapItemUtils.GetFirstNumberFromString(value);
                   unit = m_AddressMapItemUtils.GetUnitFromString(value);
                }

                if (length == -1)
                {
                    return;
                }

                IConfigBase configObject = m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(c_CurrentDDXModule);
                // When the helper rejects the new length for the output side and its partners,
                // nothing is written and no view update happens.
                if (!pnDxHelper.IsNewLengthSupported(configObject, partners, length))
                {
                    return;
                }

                int iUnit = 0;
                // orgUnit is the value returned for this submodule's DXUnit, and iUnit is the
                // value passed back by reference. A partner's unit is changed only when a unit was
                // parsed, iUnit is non-negative and the parsed unit differs from orgUnit.
                int orgUnit = pnDxHelper.GetInt32Attribute(m_VirtualSubmodule, "DXUnit", ref iUnit);

                foreach (ICoreObject partner in partners)
                {
                    IConfigBase c_PartnerObject = m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(partner);

                    // Set the unit first, ignore the slot
                    if (unit != -1 && iUnit >= 0 && unit != orgUnit)
                    {
                        pnDxHelper.SetInt32Attribute(c_PartnerObject, "DXUnit", unit);
                    }

                    // Every collected submodule, including the output side itself, has its devices
                    // and links rebuilt for the new length, but only output submodules get their
                    // address length set directly.
                    pnDxHelper.CreateVirtualDeviceAndLinks(configObject, c_PartnerObject, length);

                    if (PnDxUtility.IsOutput(c_PartnerObject))
                    {
                        pnDxHelper.SetAddressLength(c_PartnerObject, length);
                    }
                }
            }
            // The view is updated only after a write that passed every check.
            UpdatePropertyView();
        }

        // Validate method is called when user sets the length 
        private bool ValidateValueLength(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every path that is not accepted or rejected with a specific message reaches the
            // generic invalid-address message at the end. This includes a non-string input, a
            // length of -1, a null submodule or partner, and a failed final ValidateLength.
            if (inputValue is string)
            {
                short length = m_AddressMapItemUtils.GetFirstNumberFromString(inputValue);
                // The unit comes from the text when it carries one, and otherwise from the
                // submodule's current DXUnit value.
                int inputValueUnit = GetUnit(inputValue);

                if (length > -1)
                {
                    PnDxHelper pnDxHelper = new PnDxHelper();
                    if (m_VirtualSubmodule != null)
                    {
                        ICoreObject c_PartnerVirtualSubmodule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(m_VirtualSubmodule.CoreObject, m_Id - 1);
                        ICoreObjectCollection partners = null;
                        ICoreObject currentDDXModule = null;

                        try
                        {
                        if (c_PartnerVirtualSubmodule != null)
                        {
                            // The output side is chosen as in SetLengthHandler, but here the
                            // output submodule itself is not added to the partner collection.
                            if (PnDxUtility.IsOutput(m_VirtualSubmodule))
                            {
                                partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(m_VirtualSubmodule.CoreObject);
                                currentDDXModule = m_VirtualSubmodule.CoreObject;
                            }
                            else
                            {
                                partners = PnDxUtility.GetPartnersVirtualSubmoduleDDX(c_PartnerVirtualSubmodule);
                                currentDDXModule = c_PartnerVirtualSubmodule;
                            }

                            IConfigBase c_PartnerObject = m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(currentDDXModule);
                            // The limits come from the interface submodule of the output side.
                            // PnMulticastMaxSender and PnMulticastMaxOutputLength default to
                            // Int32.MaxValue when absent, so in that case the frame-length checks
                            // below cannot fail for any short length.
                            IConfigBase c_PartnerInterface = c_PartnerObject.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetInterfaceSubmodule(c_PartnerObject.CoreObject));
                            int validSenderFrames = c_PartnerInterface.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxSender", new AttributeAccessCode(), Int32.MaxValue);
                            int submoduleMaxFrameLength = c_PartnerInterface.AttributeAccess.GetAnyAttribute<int>("PnMulticastMaxOutputLength", new AttributeAccessCode(), Int32.MaxValue);

                            // if PN Interface IRT and Length <= tMaxDataLength
                            int partnerLength = length - pnDxHelper.GetAddressLength(c_PartnerObject.CoreObject, false);
                            // partnerLength is the growth over the output side's current length;
                            // for example, 20 requested over 12 stored gives 8. When the helper
                            // rejects the length, this branch always returns false and only picks
                            // the message: too long for one frame, total over the sender limit, or
                            // too many sender frames.
                            if (!pnDxHelper.IsNewLengthSupported(c_PartnerObject, partners, length))
                            {
                                int lengthPartnerVirtualSubmodules = pnDxHelper.GetAddressLengthOfVirtualSubmodules(PnDxUtility.GetVirtualSubmodulesOfVirtualDevice(PnDxUtility.GetVirtualDevice(c_PartnerInterface.CoreObject), true));

                                // A frame holds at most submoduleMaxFrameLength - 1. For example,
                                // with a frame limit of 256, any length above 255 fails here, and
                                // the message also states the total of senders times frame length.
                                if (length > submoduleMaxFrameLength - 1)
                                {
                                    errorInfo.ErrorDescription = string.Format(CultureInfo.CurrentCulture, PNFunctions.Msg_ValidationErrorMaxSubmodulDataLength, submoduleMaxFrameLength - 1) +
                                                                string.Format(CultureInfo.CurrentCulture, PNFunctions.Msg_ValidationErrorMaxNetQuantitativeData, (long)validSenderFrames * submoduleMaxFrameLength);
                                    errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                                    return false;
                                }

                                // The lengths already used by all virtual submodules of the output
                                // side's virtual device, plus the growth, plus one, are compared
                                // against senders times frame length. The long casts keep the
                                // product from overflowing: 4 senders of 256 give 1024, and even
                                // the Int32.MaxValue defaults multiply without wrapping.
                                if (lengthPartnerVirtualSubmodules + partnerLength + 1 > (long)validSenderFrames * submoduleMaxFrameLength)
                                {
                                    errorInfo.ErrorDescription = string.Format(CultureInfo.CurrentCulture, PNFunctions.Msg_ValidationErrorMaxNetQuantitativeData, (long)validSenderFrames * submoduleMaxFrameLength);
                                    errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                                    return false;
                                }
                                else
                                {
                                    // If neither length limit is exceeded, the rejection is
                                    // reported as exceeding the number of sender frames.
                                    errorInfo.ErrorDescription = string.Format(CultureInfo.CurrentCulture, PNFunctions.Msg_ValidationErrorMaxSenderFrames, validSenderFrames);
                                    errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                                    return false;
                                }
                            }

                            // Max length of submodule frame
                            if (length > submoduleMaxFrameLength - 1)
                            {
                                // The frame-length limit is checked again for lengths the helper
                                // accepted, this time with only the per-submodule message.
                                errorInfo.ErrorDescription = string.Format(CultureInfo.CurrentCulture, PNFunctions.Msg_ValidationErrorMaxSubmodulDataLength, submoduleMaxFrameLength - 1);
                                errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                                return false;
                            }

                            int partnerAddressRange = 0;
                            IConfigBase c_PartnerConfigObject = m_VirtualSubmodule.HwcnBasicsFacade.GetConfigObject(c_PartnerVirtualSubmodule);
                            if (c_PartnerConfigObject != null)
                            {
                                // For an output submodule, its own DynamicMaxAddressRange is kept
                                // for the final check, while the length must also fit the
                                // partner's range; for example, a partner range of 32 rejects 40.
                                // For an input submodule only the partner's range is used. Both
                                // ranges default to Int32.MaxValue, and partnerAddressRange stays
                                // 0 when no partner config object is found.
                                if (PnDxUtility.IsOutput(m_VirtualSubmodule))
                                {
                                    partnerAddressRange = m_VirtualSubmodule.AttributeAccess.GetAnyAttribute<int>("DynamicMaxAddressRange", new AttributeAccessCode(), Int32.MaxValue);
                                    int thisAddressRange = c_PartnerConfigObject.AttributeAccess.GetAnyAttribute<int>("DynamicMaxAddressRange", new AttributeAccessCode(), Int32.MaxValue);

                                    if (length > thisAddressRange)
                                    {
                                        errorInfo.ErrorDescription = string.Format(CultureInfo.CurrentCulture, PNFunctions.Msg_ValidationErrorPartnerMaxAddressRange, thisAddressRange);
                                        errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
                                        return false;
                                    }
                                }
                                else
                                {
                                    partnerAddressRange = c_PartnerConfigObject.AttributeAccess.GetAnyAttribute<int>("DynamicMaxAddressRange", new AttributeAccessCode(), Int32.MaxValue);
                                }
                            }

                            // The final check receives whether the unit is 0 (the unit shown with
                            // the byte text in GetLengthHandler) and the selected address range.
                            // Only a true result accepts the value.
                            bool validated = PnDxUtility.ValidateLength(length, inputValueUnit == 0, partnerAddressRange);
                            if (validated)
                            {
                                return true;
                            }
                        }
                        }
                        finally
                        {
                        // The collection is disposed on every path out of this block.
                        if (partners != null)
                        {
                            partners.Dispose();
                        }
                        }
                   }
                }
            }

            // This is the fallback for every rejection that set no specific message above.
            errorInfo.ErrorDescription = PNFunctions.Msg_ValidationError_InvalidAddressValue;
            errorInfo.ErrorState = Siemens.Automation.Basics.DataBinding.ErrorState.Error;
            return false;
        }

        /// <summary>
        /// Gives the unit
        /// </summary>
        /// <param name="inputValue">Given value</param>
        /// <returns>unit</returns>
        private int GetUnit(object inputValue)
        {
            // A unit found in the text wins. -1 means none was found, and then the value returned
            // for this submodule's DXUnit is used instead.
            int iUnit = m_AddressMapItemUtils.GetUnitFromString(inputValue);

            if (iUnit == -1)
            {
                PnDxHelper pnDxHelper = new PnDxHelper();
                int newUnit = 0;

                iUnit = pnDxHelper.GetInt32Attribute(m_VirtualSubmodule, "DXUnit", ref newUnit);
            }
            return iUnit;
        }

        /// <summary>
        /// Gives output connections which are allowed to connect
        /// </summary>
        /// <param name="virtualSubmodule">Virtual submodule</param>
        /// <returns> List of outputconnections</returns>
        private List<PnDxOutputConnection> GetAllowedOutputConnections(IConfigBase virtualSubmodule)
        {
            // Without a submodule, null is returned rather than an empty list.
            if (virtualSubmodule == null)
            {
                return null;
            }

            PnDxHelper pnDxHelper = new PnDxHelper();
            List<PnDxOutputConnection> outputConnections = new List<PnDxOutputConnection>();

            //Un-assigned Receiver -> The DB is Output or Input with no Partner => return only itself.
            ICoreObject c_SenderModule = PnDxUtility.GetPartnerVirtualSubmoduleDDx(virtualSubmodule.CoreObject, m_Id - 1);

            // Choices are gathered only for an input submodule that already has a partner, with
            // the IoType default of 1 counting as input; for any other submodule the list stays
            // empty. The current partner is added first, so it is always among the choices.
            if (virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 1) == 1 && c_SenderModule != null) // 1: Input
            {
                IConfigBase c_OutputOfSender = virtualSubmodule.HwcnBasicsFacade.GetConfigObject(c_SenderModule);
                string s_FormattedOutputConnection = PnDxUtility.GetFormatedAddress(c_OutputOfSender, true);

                // Each choice pairs a config object with a formatted address text.
                outputConnections.Add(new PnDxOutputConnection(c_OutputOfSender, s_FormattedOutputConnection));

                IConfigBase thisInterface = virtualSubmodule.HwcnBasicsFacade.GetConfigObject(PnDxUtility.GetInterfaceSubmodule(virtualSubmodule.CoreObject));
                // The receiver partners of all virtual submodules on this interface are passed on
                // to filter which output connections are possible.
                IList validModules = PnDxUtility.GetAllReceiverPartnerVirtualSubmodules(pnDxHelper.GetAllVirtualSubmodules(thisInterface, true));

                if (thisInterface != null)
                {
                    // Return all available output modules which are the Part of AreaWithSender and another partner
                    List<ICoreObject> moduleList = PnDxUtility.GetAllVirtualDevices(thisInterface.CoreObject, true);
                    
                    if (moduleList != null && moduleList.Count > 0)
                    {
                        // Each virtual device on this interface contributes the output connections
                        // possible for its DDX virtual submodule, and devices without one are
                        // skipped. A connection already listed, compared by core object id, is not
                        // added twice.
                        foreach (ICoreObject module in moduleList)
                        {
                            ICoreObject virtualDeviceSubModule = PnDxUtility.GetDDXVirtualSubmodule(module);
                            if (virtualDeviceSubModule != null)
                            {
                                List<PnDxOutputConnection> outcons = PnDxUtility.GetPossibleOutputConnections(virtualSubmodule.HwcnBasicsFacade.GetConfigObject(virtualDeviceSubModule), module, validModules);

                                if (outcons != null)
                                {
                                    foreach (PnDxOutputConnection currentConnection in outcons)
                                    {
                                        if (!ExistsOutputConnectionInList(outputConnections, currentConnection.OutputSubmodule))
                                        {
                                            outputConnections.Add(currentConnection);
                                        }
                                    }
                                }
                            }
                        }                     
                    }
                }                
            }
            
            return outputConnections;
        }

        /// <summary>
        /// If given output connection list contains given output connection
        /// </summary>
        /// <param name="outputConnections"> Outputconnection list</param>
        /// <param name="outputConnection">outputconnection</param>
        /// <returns>bool</returns>
        private bool ExistsOutputConnectionInList(List<PnDxOutputConnection> outputConnections, IConfigBase outputConnection)
        {
            // Null arguments count as not found. The search is linear and compares core object ids
            // rather than references, so two config objects wrapping the same core object match.
            if (outputConnections == null || outputConnection == null)
            {
                return false;
            }

            foreach (PnDxOutputConnection e_Connection in outputConnections)
            {
                if (e_Connection.OutputSubmodule.CoreObject.Id == outputConnection.CoreObject.Id)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Tidy up
        /// </summary>
        /// <param name="disposing">true if this method called from Dispose</param>
        private void Dispose(bool disposing)
        {
            // Tidy managed objects.
            if (disposing && m_VirtualSubmodule != null)
            {
                // At the moment only Io Data areas (Dx or VirtualSubmodule) are registered.
                IPropertyContainer i_AddressObject, i_AlternativeAddress;
                bool b_IsUniStateConnection;
                AddressUtility.GetAddressObjectsOfModule(m_VirtualSubmodule.CoreObject, out i_AddressObject, out i_AlternativeAddress, out b_IsUniStateConnection);

                // Removes the three attribute handlers and two link handlers the constructor
                // attached. Without this, the submodule's events keep referencing this row and its
                // handlers keep running.
                m_VirtualSubmodule.Events.UnregisterAttributeChanged("StartInputAddressUI", OnInputAddressChanged);
                m_VirtualSubmodule.Events.UnregisterAttributeChanged("Length", OnLengthChanged);
                m_VirtualSubmodule.Events.UnregisterAttributeChanged("Name", OnTransferAreaNameChanged);
                m_VirtualSubmodule.ConfigObject.Events.LinkCreated -= LinksChanged;
                m_VirtualSubmodule.ConfigObject.Events.LinkDeleted -= LinksChanged;
            }
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        void IDisposable.Dispose()
        {
            // The disposing flag is always true here; the private overload does nothing when it is
            // false.
            Dispose(true);
            // Take this object off the finalization queue 
            // and prevent finalization code for this object 
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Class to convert the address column in the table
        /// </summary>
        private sealed class AddressTypeConverter : StringConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // Both plain strings and multi-language strings are accepted as display targets.
                if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
                {
                    return true;
                }

                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
                {
                    // A string is shown as is, and a selected connection by its OutputDestination
                    // text; anything else falls back to the base string conversion.
                    string s_ValueString = value as string;
                    if (s_ValueString != null)
                    {
                        return new MultiLanguageString(s_ValueString);
                    }

                    PnDxOutputConnection pn_OutputConn = value as PnDxOutputConnection;
                    if (pn_OutputConn != null)
                    {
                        return new MultiLanguageString(pn_OutputConn.OutputDestination);
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
            
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // Only a PnDxOutputConnection is accepted as a source type. ConvertFrom returns it
                // unchanged and gives null for any other value.
                if (sourceType == typeof(PnDxOutputConnection))
                {
                    return true;
                }

                return false;
            }
            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                PnDxOutputConnection value2 = value as PnDxOutputConnection;
                return value2;
            }

            public AddressTypeConverter(List<PnDxOutputConnection> outputConnections)
            {
                // The list captured here is the set of choices offered for the whole lifetime of
                // the adapter that owns this converter.
                m_OutputConnection = new StandardValuesCollection(outputConnections);        
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                // Standard values are always offered. GetStandardValuesExclusive is not
                // overridden, so the list keeps the base TypeConverter setting of not exclusive.
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return m_OutputConnection;
            }
            StandardValuesCollection m_OutputConnection;
        }        
    }
}
