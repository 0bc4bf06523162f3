using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ProjectManager;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    public interface IPnDeviceSdbStrategyBase
    {
        ushort GetBlockVersion(int blocktyp);

        IList<object> GetSubmodules(object module);

        ushort GetSlotNumber(object module);

        byte[] GetPDIRData(int slotNumber, int subSlotNumber);

        IList<object> GetModules();

        ushort GetIrtMode();

        uint GetIdentNumber(object module);

        byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber);

        uint[] GetAPIs();
    }
}
