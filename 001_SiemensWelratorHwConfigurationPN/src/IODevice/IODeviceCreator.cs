/*
 * Creates IO devices and their connectors through services loaded from the current working
 * context. CreateIODevice hands the parent to a new IODeviceCreatorService built with the
 * context's basics facade. CreateIODeviceConnectors loads the IO device manager by type name and
 * asks it to handle creation for an interface submodule.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Conversion.IODeviceConversion;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
   internal class IODeviceCreator : DlcBase, IIODeviceCreator
   {
      /// <summary>
      /// The clone is usable only once attached to the given context; if Attach fails, null is
      /// returned instead of an unattached instance.
      /// </summary>
      public override IDlc Clone(IWorkingContext workingContext)
      {
         IDlc result = new IODeviceCreator();
         if (!result.Attach(workingContext))
         {
            return null;
         }
         return result;
      }

      public ICoreObject CreateIODevice(ICoreObject parent)
      {
         if (null == parent)
         {
            throw new ArgumentNullException("parent");
         }
         // A new service is built for each call; its third constructor argument is passed as null.
         IIODeviceCreatorService iODeviceCreatorService = new IODeviceCreatorService(WorkingContext.LoadHwcnBasicsFacadeDlc(), parent, null);
         return iODeviceCreatorService.CreateIODevice();
      }

         public void CreateIODeviceConnectors(IConfigBase interfaceSubmodule)
         {
            // The "as" cast means a manager that cannot be loaded or has another type makes the
            // method return silently, with no connectors created.
            var ioDeviceManger = WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager") as IIODeviceManager;
            if (null == ioDeviceManger)
            {
               return;
            }
            IIODeviceManagerContext ioDeviceManagerContext = new IODeviceManagerContext();
            // Both flags are set before OnIODeviceCreation so the manager treats the submodule as
            // a decentral interface and creates the result as a link.
            ioDeviceManagerContext.AddParameter(IODeviceManagerContextParameter.IsDecentralInterface, true);
            ioDeviceManagerContext.AddParameter(IODeviceManagerContextParameter.CreateAsLink, true);
            ioDeviceManger.OnIODeviceCreation(interfaceSubmodule, ioDeviceManagerContext);
         }
   }
}
