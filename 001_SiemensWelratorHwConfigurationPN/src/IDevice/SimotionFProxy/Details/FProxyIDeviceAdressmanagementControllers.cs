using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SimotionFProxy.Details
{
   /// <summary>
   /// This is the base for the read-only text fields that show data of the drive linked to a safety
   /// proxy submodule. Each subclass supplies only the value through GetHandler and the tag of its
   /// control.
   /// </summary>
   public abstract class FProxyIDeviceAdapterController : DetailsPropertyControllerBase
   {
      private IPropertyAdapter m_PropertyAdapter;
      private ICoreObject m_Module;

      /// <summary>
      /// Abstract factory method to get a value for this controller.
      /// </summary>
      /// <param name="adapter">The PropertyAdapter that calls this method.</param>
      /// <returns>the value for this controller</returns>
      protected abstract object GetHandler(PropertyAdapterBase adapter);

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceAdapterController"/> class.
      /// </summary>
      /// <param name="controlTagName">Name of the tag to find the control.</param>
      /// <param name="detailsController">The details controller</param>
      /// <param name="module">The module core object.</param>
      /// <exception cref="ArgumentNullException"><i>module</i> is a null reference.</exception>
      protected FProxyIDeviceAdapterController(string controlTagName, IDetailsControllerBase detailsController, ICoreObject module)
          : base(controlTagName, typeof(string), detailsController)
      {
         // Every property adapter is built on this module, so a missing one fails at construction
         // instead of later when the control binds.
         if (null == module)
            throw new ArgumentNullException("module");
         m_Module = module;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceAdapterController"/> class.
      /// </summary>
      /// <param name="controlTagName">Name of the tag to find the control.</param>
      /// <param name="detailsController">The details controller</param>
      /// <param name="module">The module config object.</param>
      /// <exception cref="ArgumentNullException"><i>module</i> is a null reference.</exception>
      protected FProxyIDeviceAdapterController(string controlTagName, IDetailsControllerBase detailsController, IConfigObject module)
          : base(controlTagName, typeof(string), detailsController)
      {
         if (null == module)
            throw new ArgumentNullException("module");
         // The config object is reduced to its core object, so both constructors leave the base in
         // the same state.
         m_Module = module.ConfigObject.CoreObject;
      }

      /// <summary>
      /// Gets the property adapter, which is bound to the Control.
      /// </summary>
      /// <value>The property adapter.</value>
      protected override IPropertyAdapter PropertyAdapterInternal
      {
         get
         {
            // The adapter is created lazily on first access and then reused for the lifetime of
            // the controller.
            if (null == m_PropertyAdapter)
            {
                // create the property adapter
                ThinPropertyAdapter adapter = CreateThinPropertyAdapter(m_Module);
                // The value type is always string, which comes from the base constructor call, so
                // the converter is the string converter.
                adapter.TypeConverter = TypeDescriptor.GetConverter(this.Type);
                adapter.GetHandler = new GetPropertyCallback(GetHandler);
                // These fields only display derived data. Edits from the control are never written
                // back.
                adapter.ReadOnly = true;
                m_PropertyAdapter = adapter;
            }

            // return it
            return m_PropertyAdapter;
         }
      }
   }

   /// <summary>
   /// Controller for the device section of the Drive object on the I-Device
   /// </summary>
   internal class FProxyIDeviceDriveDeviceNameController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionDriveDeviceTextBox";
      /// <summary>
      /// This holds the same core object as the base class and is used when resolving links in
      /// GetHandler.
      /// </summary>
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceDriveDeviceNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceDriveDeviceNameController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get a value for the Text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the name of the head</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // The drive is reached through the transferred-IO link of the virtual submodule. Without
         // that link, the field stays empty.
         ICoreObject linkedDriveSubmodule = m_virtualSubmodule.GetLinkedObject(ConfigDeviceItemData.TransferredIOData);
         if (null == linkedDriveSubmodule)
            return null;

         // The shown name is that of the head module owning the drive submodule, not the
         // submodule's own name.
         return AttributeUtilities.GetName(NavigationUtilities.GetHeadmodule(linkedDriveSubmodule));
      }
      #endregion
   }

   /// <summary>
   /// Controller for the object section of the Drive object on the I-Device
   /// </summary>
   internal class FProxyIDeviceDriveObjectNameController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionDriveObjectTextBox";
      private ICoreObject m_virtualSubmodule;
      private IDetailsControllerBase m_detailsController;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceDriveObjectNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceDriveObjectNameController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // The details controller is kept so that GetHandler can resolve config objects through
         // its interface submodule.
         m_detailsController = detailsController;
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get a value for the Text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the name of the drive</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         ICoreObject linkedDriveSubmodule = m_virtualSubmodule.GetLinkedObject(ConfigDeviceItemData.TransferredIOData);
         ICoreObject container = null;
         if (null != linkedDriveSubmodule)
         {
            // The config object is resolved through the interface submodule of the details
            // controller. If the lookup returns null, no name is shown.
            IConfigBase driveConfigObject = m_detailsController.InterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(linkedDriveSubmodule);
            // For a PROFINET telegram, the name shown is that of the container the drive submodule
            // sits in, not the submodule itself. Otherwise the submodule's own name is used.
            if ((null != driveConfigObject) &&  SimotionFProxyUtility.IsProfinetTelegram(driveConfigObject))
            {
               container = driveConfigObject.CoreObject.GetLinkedObject(DeviceItemData.Container);
            }
            else if (null != driveConfigObject)
            {
               container = driveConfigObject.CoreObject;
            }
         }
         // The field stays empty when there is no linked drive, no config object, or no container.
         if(null == container)
         {
            return null;
         }
         return AttributeUtilities.GetName(container);
      }
      #endregion
    }

   /// <summary>
   /// Controller for the F-Destination Address section
   /// </summary>
   internal class FProxyIDeviceFDestinationAddressController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionFDestinationAddressTextBox";
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceFDestinationAddressController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceFDestinationAddressController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get the value the F-Destination Address is bound to.
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>Value of F_Dest_Add</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // The base constructor rejects a null module, so this check guards only the field's
         // state.
         if(null == m_virtualSubmodule)
         {
            return null;
         }
         // The safety destination address is read from the expando attributes of the virtual
         // submodule itself, not from the linked drive. So it can show a value even when no drive
         // is linked.
         return AttributeUtilities.GetAttribute(m_virtualSubmodule, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "Failsafe_F_Dest_Add");
      }
      #endregion
   }

   /// <summary>
   /// Controller for the Inputs Address section
   /// </summary>
   internal class FProxyIDeviceInputAddressController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionInputAddressTextBox";
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceInputAddressController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceInputAddressController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to use the relevant input addresses as value for the text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the address in X..Y notation.</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // Without a linked drive submodule, no input range is shown.
         ICoreObject linkedDriveSubmodule = m_virtualSubmodule.GetLinkedObject(ConfigDeviceItemData.TransferredIOData);
         if (null == linkedDriveSubmodule)
         {
            return null;
         }
         // If the drive has no input address object, the field is left empty instead of showing a
         // range.
         IPropertyContainer addresses = SimotionFProxyUtility.GetAddressObject(linkedDriveSubmodule, AttributeValues.IoType.Input);
         if (null == addresses)
            return null;

         // The range is inclusive on both ends, so the last address is start plus length minus
         // one. For example, start 256 and a length of 4 bytes shows "256...259". Only the first
         // address entry, index 0, is used.
         return string.Format("{0}...{1}", addresses.GetStartAddress(0), addresses.GetStartAddress(0) + addresses.GetLengthInByte(0) - 1);
      }
      #endregion
   }

   /// <summary>
   /// Controller for the I/O-Systems name section of the Drive object on the I-Device
   /// </summary>
   internal class FProxyIDeviceIOSystemNameController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionIOSystemTextBox";
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceIOSystemNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceIOSystemNameController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get a value for the Text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>name and IO-system number of the IO-system on the device or null if not found</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // Find the IO System
         ICoreObject linkedDriveSubmodule = m_virtualSubmodule.GetLinkedObject(ConfigDeviceItemData.TransferredIOData);
         if (null == linkedDriveSubmodule)
         {
            return null;
         }
         // Only the drive PROFIsafe module type takes the IO system from the drive's head module.
         // All other types resolve it through the interface of the virtual submodule. The
         // comparison is an exact, case-sensitive match on the full type path.
         if((string)AttributeUtilities.GetAttribute(linkedDriveSubmodule, "Siemens.Simatic.HwConfiguration.Model.IConfigBaseData", "ConfigObjectTypeName") == "MCDrives\\SINAMICS\\IO_Drive_Modules\\MDD_PROFIsafeModule_1.0")
         {
            // safety device
            ICoreObjectCollection headCollection = linkedDriveSubmodule.GetLinkedObjects(DeviceItemData.Heads);
            if ((null == headCollection) || (headCollection.Count == 0))
            {
               return null;
            }
            // Only the first head is consulted. With more than one head, the others do not affect
            // the text shown.
            ICoreObject linkedIoSystem = headCollection[0].GetLinkedObject(DeviceItemData.HeadModuleToMastersystem);
            if (null != linkedIoSystem)
            {
               int number = AttributeUtilities.GetPositionNumber(linkedIoSystem);
               // The text is the IO system name followed by its position number in parentheses,
               // for example "name (100)".
               return string.Format("{0} ({1})", AttributeUtilities.GetName(linkedIoSystem), number);
            }
         }
         else
         {
            // Outside the safety-module case, the IO system is found through the interface that
            // the virtual submodule belongs to.
            ICoreObject linkedInterface = PnDxUtility.GetInterfaceFromVirtualSubmodule(m_virtualSubmodule);
            if (null == linkedInterface)
            {
               return null;
            }
            // An interface that is not connected to an IO system gives no text.
            ICoreObject linkedIoSystem = linkedInterface.GetIOSystemFromIOContollerInterfaceSubmodule();
            if (null == linkedIoSystem)
            {
               return null;
            }
            int number = AttributeUtilities.GetPositionNumber(linkedIoSystem);

            return string.Format("{0} ({1})", AttributeUtilities.GetName(linkedIoSystem), number);
         }
         // This is reached only when the safety module's head has no linked IO system.
         return null;
      }
      #endregion
   }

   /// <summary>
   /// Controller for the Outputs Address section
   /// </summary>
   internal class FProxyIDeviceOutputAddressController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionOutputAddressTextBox";
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceOutputAddressController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceOutputAddressController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to use the relevant output addresses as value for the text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the address in X..Y notation.</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         ICoreObject linkedDriveSubmodule = m_virtualSubmodule.GetLinkedObject(ConfigDeviceItemData.TransferredIOData);
         if (null == linkedDriveSubmodule)
            return null;

         IPropertyContainer addresses = SimotionFProxyUtility.GetAddressObject(linkedDriveSubmodule, AttributeValues.IoType.Output);
         if (null == addresses)
            return null;

         // The range is inclusive, as for the inputs: start 64 with 8 bytes gives "64...71". Only
         // address entry 0 is read.
         return string.Format("{0}...{1}", addresses.GetStartAddress(0), addresses.GetStartAddress(0) + addresses.GetLengthInByte(0) - 1);
      }
      #endregion
   }

   /// <summary>
   /// Controller for the slot section of the Drive object on the I-Device
   /// </summary>
   internal class FProxyIDeviceSlotNameController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionSlotNumberTextBox";
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceSlotNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceSlotNameController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get a value for the Text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the slot and subslot number of the Simotion-Drive</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // The base constructor already rejects a null module. This check only protects against
         // the field being unset.
         if(null == m_virtualSubmodule)
            return null;

         ICoreObject linkedDriveSubmodule = m_virtualSubmodule.GetLinkedObject(ConfigDeviceItemData.TransferredIOData);
         if (null == linkedDriveSubmodule)
            return null;

         // The container is required even when its position is 0, because a submodule without one
         // shows nothing.
         ICoreObject linkedContainer = linkedDriveSubmodule.GetLinkedObject(BaseDeviceItemData.Container);
         if(null == linkedContainer)
            return null;

         // The submodule's own position is used as the slot, and its container's position as the
         // subslot.
         int slotNumber = AttributeUtilities.GetPositionNumber(linkedDriveSubmodule);
         int subslotNumber = AttributeUtilities.GetPositionNumber(linkedContainer);

         // A container position of 0 shows the slot number alone. Any other value shows the
         // container position and then the submodule position, separated by a space, for example
         // "2 1".
         if(subslotNumber == 0)
            return string.Format("{0}", slotNumber );

         return string.Format("{0} {1}", subslotNumber, slotNumber );

      }
      #endregion
   }

   /// <summary>
   /// Controller for the subnet section of the Drive object on the I-Device
   /// </summary>
   internal class FProxyIDeviceSubnetNameController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionSubnetTextBox";
      private ICoreObject m_virtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceSubnetNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param> 
      public FProxyIDeviceSubnetNameController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
      }

      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get a value for the Text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the name of the subnet of the interface</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // The subnet comes from the interface of the virtual submodule, not from the linked
         // drive.
         ICoreObject linkedInterface = PnDxUtility.GetInterfaceFromVirtualSubmodule(m_virtualSubmodule);
         if (null == linkedInterface)
         {
            return null;
         }
         ICoreObjectCollection nodeCollection = linkedInterface.GetLinkedObjects(DeviceItemData.DeviceItemNodes);
         // An interface without nodes is not attached to a subnet, so the field stays empty.
         if ((null == nodeCollection) || (nodeCollection.Count == 0))
         {
            return null;
         }

         // Only the first node of the interface decides the subnet. Any further nodes are ignored.
         ICoreObject linkedSubnet = nodeCollection[0].GetLinkedObject(NodeData.Subnet);
         if (null == linkedSubnet)
         {
            return null;
         }
         return AttributeUtilities.GetName(linkedSubnet);
      }
      #endregion
    }

   /// <summary>
   /// Controller for the telegram section of the Drive object on the I-Device
   /// </summary>
   internal class FProxyIDeviceTelegrammNameController : FProxyIDeviceAdapterController
   {
      private const string controlTag = "SimotionTelegrammTextBox";
      private ICoreObject m_virtualSubmodule;
      private IConfigObject m_configVirtualSubmodule;

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceTelegrammNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module core object.</param>
      public FProxyIDeviceTelegrammNameController(IDetailsControllerBase detailsController, ICoreObject module)
      : base(controlTag, detailsController, module)
      {
         // save the core object for the correct GetHandler
         m_virtualSubmodule = module;
         // GetHandler reads through the config object, so it is taken from the core object here.
         m_configVirtualSubmodule = module.GetConfigObject();
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="FProxyIDeviceTelegrammNameController"/> class.
      /// </summary>
      /// <param name="detailsController">the base details controller.</param>
      /// <param name="module">the module config object.</param>
      public FProxyIDeviceTelegrammNameController(IDetailsControllerBase detailsController, IConfigObject module)
      : base(controlTag, detailsController, module)
      {
         // save the config object for the correct GetHandler
         m_configVirtualSubmodule = module;
      }
      #region FProxyIDeviceAdapterController Members
      /// <summary>
      /// Factory method to get a value for the Text-box
      /// </summary>
      /// <param name="adapter">The adapter that calls this method.</param>
      /// <returns>the type name of the Simotion drive</returns>
      protected override object GetHandler(PropertyAdapterBase adapter)
      {
         // A fresh access code is requested for the read and carries its status.
         AttributeAccessCode accessCode = new AttributeAccessCode();
         // This reads through the config object stored by either constructor, unlike the other
         // controllers, which use the core object.
         IConfigObject linkedDriveSubmodule = m_configVirtualSubmodule.LinkAccess.GetLinkedObject((int)ConfigDeviceItemData.TransferredIOData);
         if (null == linkedDriveSubmodule)
            return null;

         // If the attribute cannot be read, the empty default is returned instead of null.
         return linkedDriveSubmodule.AttributeAccess.GetAnyAttribute<string>("TypeName", accessCode.GetNew(), "");
      }
      #endregion
    }
}
