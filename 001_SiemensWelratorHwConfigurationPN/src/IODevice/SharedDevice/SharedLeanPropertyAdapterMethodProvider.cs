/*
 * Answers Lean_ method requests by returning property adapters for a lean config object.
 * TryExecute dispatches on the exact method name. Each handler strips the Lean_ prefix to get the
 * property name, builds the matching lean adapter, lets the shared device service wrap it, and
 * stores the result in ReturnValue. Unknown names return false and leave ReturnValue untouched.
 * The shared device service is loaded in Attach, so TryExecute depends on Attach having run, and
 * Clone returns an already attached copy.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.BusinessLogic.Commands;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Model;
using Siemens.Welrator.HwConfiguration.Basics.Services.BusinessLogic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    [MethodProvider]
    class SharedLeanPropertyAdapterMethodProvider : DlcBase, ILeanMethodProvider
    {
        private const string s_LeanPrefix = "Lean_";
        private const string s_Lean_Name = "Lean_Name";
        private const string s_Lean_Comment = "Lean_Comment";
        private const string s_Lean_TypeName = "Lean_TypeName";
        private const string s_Lean_FwVersion = "Lean_FwVersion";
        private const string s_Lean_Slot = "Lean_Slot";
        private const string s_Lean_Rack_Slot = "Lean_Rack.Slot";
        private const string s_Lean_OutputAddress = "Lean_OutputAddress";
        private const string s_Lean_OrderNumber = "Lean_OrderNumber";
        private const string s_Lean_InputAddress = "Lean_InputAddress";

        /// <summary>
        /// Null until Attach loads it; the Get methods use it without a null check.
        /// </summary>
        private ISharedDeviceService m_SharedDeviceService;

        /// <summary>
        /// Constructor. Note no further action needed in constructor.
        /// All peripheral initialisation activities have to be part of Attach()
        /// </summary>
        public SharedLeanPropertyAdapterMethodProvider()
        {
        }

        bool ILeanMethodProvider.TryExecute(ILeanProviderContext context, IMethodData methodData)
        {
            if (methodData == null) throw new ArgumentNullException(nameof(methodData));

            // Name matching is exact and case-sensitive, so lean_Name, for example, is not
            // handled.
            switch (methodData.Name)
            {
                case s_Lean_Comment:
                    return GetLeanCommentPA(methodData);
                case s_Lean_Name:
                    return GetLeanNamePA(methodData);
                // TypeName, FwVersion and OrderNumber share the read-only adapter; Slot and
                // Rack.Slot share the slot adapter.
                case s_Lean_TypeName:
                case s_Lean_FwVersion:
                case s_Lean_OrderNumber:
                    return GetLeanReadOnlyPA(methodData);
                case s_Lean_Slot:
                case s_Lean_Rack_Slot:
                    return GetLeanSlotPA(methodData);
                case s_Lean_InputAddress:
                    return GetLeanInputAddressPA(methodData);
                case s_Lean_OutputAddress:
                    return GetLeanOutputAddressPA(methodData);
                default:
                    return false;
            }
        }

        public override bool Attach(Automation.Basics.IWorkingContext workingContext)
        {
            if (workingContext == null) throw new ArgumentNullException(nameof(workingContext));
            // Loaded from the DLC manager by its full type name; the as cast gives null if the
            // loaded object is not an ISharedDeviceService.
            m_SharedDeviceService = (workingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.SharedDeviceService")) as ISharedDeviceService;
            return base.Attach(workingContext);
        }

        public override Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            // The copy is attached to the given context before it is returned, so its service
            // field is already set.
            var resultObject = new SharedLeanPropertyAdapterMethodProvider();
            ((Automation.Basics.IDlc)resultObject).Attach(workingContext);
            return resultObject;
        }

        #region Private 
        private bool GetLeanNamePA(IMethodData methodData)
        {
            // Replace removes every occurrence of the prefix; for example, Lean_Name becomes Name
            // and Lean_Rack.Slot becomes Rack.Slot.
            var name = methodData.Name.Replace(s_LeanPrefix, "");
            var context = methodData.ConfigObject as ILeanConfigObject;
            var deviceItemType = DeviceItemType.Get(context.CoreObject);
            IPropertyAdapter pa = new LeanNamePropertyAdapter(context, context, typeof (string), name);
            // Only an item that is both a head module and a module keeps the plain name adapter;
            // every other item gets the adapter wrapped by the shared device service.
            if (!(deviceItemType.Headmodule && deviceItemType.Module))
            {
                pa = m_SharedDeviceService.GetExtendedPropertyAdapter(context, pa, false);
            }
            methodData.ReturnValue = pa;
            return true;
        }

        private bool GetLeanCommentPA(IMethodData methodData)
        {
            var name = methodData.Name.Replace(s_LeanPrefix, "");
            var context = methodData.ConfigObject as ILeanConfigObject;
            IPropertyAdapter pa = new LeanCommentPropertyAdapter(context, context, typeof(string), name);
            // Unlike Name, Comment is always wrapped, whatever the device item type.
            methodData.ReturnValue = m_SharedDeviceService.GetExtendedPropertyAdapter(context, pa, false);
            return true;
        }

        private bool GetLeanReadOnlyPA(IMethodData methodData)
        {
            var name = methodData.Name.Replace(s_LeanPrefix, "");
            var context = methodData.ConfigObject as ILeanConfigObject;
            // This adapter takes no property type; TypeName, FwVersion and OrderNumber all reach
            // it by name only.
            IPropertyAdapter pa = new LeanReadOnlyPropertyAdapter(context, context, name);
            methodData.ReturnValue = m_SharedDeviceService.GetExtendedPropertyAdapter(context, pa, false);
            return true;
        }

        private bool GetLeanSlotPA(IMethodData methodData)
        {
            var name = methodData.Name.Replace(s_LeanPrefix, "");
            var context = methodData.ConfigObject as ILeanConfigObject;
            IPropertyAdapter pa = new LeanSlotPropertyAdapter(context, context, name);
            methodData.ReturnValue = m_SharedDeviceService.GetExtendedPropertyAdapter(context, pa, false);
            return true;
        }

        /// <summary>
        /// Returns the interface linked to a port submodule, or null when the input is null or not
        /// a port.
        /// </summary>
        private Automation.ObjectFrame.ICoreObject GetInterfaceOfPort(Automation.ObjectFrame.ICoreObject portSubmodule)
        {
            if (portSubmodule == null)
                return null;

            if (!DeviceItemType.IsPort(portSubmodule))
                return null;

            return portSubmodule.GetLinkedObject(Model.DeviceItemData.Interface);
        }

        private bool GetLeanInputAddressPA(IMethodData methodData)
        {
            var name = methodData.Name.Replace(s_LeanPrefix, "");
            var context = methodData.ConfigObject as ILeanConfigObject;
            var pa = new LeanInputAddressPropertyAdapter(context, context, name);
            // The address adapters are initialised before wrapping; the other lean adapters
            // receive no Init call.
            pa.Init();
            methodData.ReturnValue = m_SharedDeviceService.GetExtendedPropertyAdapter(context, pa, false);
            return true;
        }

        private bool GetLeanOutputAddressPA(IMethodData methodData)
        {
            var name = methodData.Name.Replace(s_LeanPrefix, "");
            var context = methodData.ConfigObject as ILeanConfigObject;
            var pa = new LeanOutputAddressPropertyAdapter(context, context, name);
            // Same sequence as the input address: build, Init, then wrap.
            pa.Init();
            methodData.ReturnValue = m_SharedDeviceService.GetExtendedPropertyAdapter(context, pa, false);
            return true;
        }

        #endregion
    }
}
