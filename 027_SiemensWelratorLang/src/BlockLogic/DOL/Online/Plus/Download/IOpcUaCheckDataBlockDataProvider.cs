/*
 * Describes a data block for the OPC UA download checks with two flags and a sequence of interface
 * members. The flags tell whether the block is accessible from OPC UA and whether it has an OPC UA
 * method.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.HwConfiguration.BLOL.DOLExternal.PlcAddress;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.UoHw.Toolbox.SoftwareUnit;
using Adfc = Siemens.Welrator.PlcLanguages.Online.AddressedDataFormatContent;
using Kadfc = Siemens.Welrator.PlcLanguages.Online.KeyedAddressedDataFormatContent;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal interface IOpcUaCheckDataBlockDataProvider
    {
        bool AccessibleFromOpcUa { get; }
        bool HasOpcUaMethod { get; }
        /// <summary>
        /// An IEnumerable, so a consumer that enumerates it more than once may run whatever
        /// produces the members again.
        /// </summary>
        IEnumerable<OpcUaCheckInterfaceMemberData> InterfaceMembers { get;}
    }
}
