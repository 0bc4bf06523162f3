/*
 * Reads and writes two boolean flags, IsReceiver and IsSender, on an interface submodule through
 * CoreAttributeAccess, addressing both under the full type name of IPersistentExpandoData. Each
 * getter pairs with the setter that writes the same attribute name. Nothing in this class links
 * the two flags, so a submodule can be marked as both, as neither, or as only one of them.
 */
using System.Reflection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.ConfigEntities;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Attributes.Common;
using Siemens.Welrator.HwConfiguration.Basics.Basics.TransactionManagement;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.CoreFacade;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.TypedFacades;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.CpuType;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterfaceSubmodule;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDelete.Attributes
{
    ///<summary>
    /// For internal use
    ///</summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class PnDxAttributeUtility : IPnDxAttributeUtility
    {
        #region IPnDxAttributeUtility Member

        ///<summary>
        /// For internal use only
        ///</summary>
        public bool InterfaceIsReceiver(ICoreObject interfaceSubmodule)
        {
            bool isReceiver;
            // InterfaceIsSender passes the same two trailing false arguments, so a change to them
            // here should be matched there.
            CoreAttributeAccess.GetAttribute(interfaceSubmodule, "IsReceiver", typeof(IPersistentExpandoData).FullName, out isReceiver, false, false);
            // The language requires GetAttribute to assign the out variable, so this returns
            // whatever value that call stored.
            return isReceiver;
        }

        ///<summary>
        /// For internal use only
        ///</summary>
        public bool InterfaceIsSender(ICoreObject interfaceSubmodule)
        {
            bool isSender;
            CoreAttributeAccess.GetAttribute(interfaceSubmodule, "IsSender", typeof(IPersistentExpandoData).FullName, out isSender, false, false);
            return isSender;
        }
        
        ///<summary>
        /// For internal use only
        ///</summary>
        public void SetInterfaceIsReceiver(ICoreObject interfaceSubmodule, bool isReceiver)
        {
            // The attribute name and type name must match those read in InterfaceIsReceiver, or
            // the value written here will not be the one read back.
            CoreAttributeAccess.SetAttribute(interfaceSubmodule, "IsReceiver", typeof(IPersistentExpandoData).FullName, isReceiver);
        }

        ///<summary>
        /// For internal use only
        ///</summary>
        public void SetInterfaceIsSender(ICoreObject interfaceSubmodule, bool isSender)
        {
            // This uses the same name and type name as InterfaceIsSender, so a later read returns
            // the value written here.
            CoreAttributeAccess.SetAttribute(interfaceSubmodule, "IsSender", typeof(IPersistentExpandoData).FullName, isSender);
        }

        #endregion
    }
}
