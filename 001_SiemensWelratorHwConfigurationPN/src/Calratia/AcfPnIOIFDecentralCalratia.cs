/*
 * Extends the decentral IO interface handler that the Acf attribute registers. InitAcf runs the
 * base setup first and returns early in a temporary context. CreateIODevice passes IO device
 * creation to a device manager that is loaded by name, with flags that mark the interface as
 * decentral and the device as a link. After the base handles a connection to an IO system, the
 * head module above the interface submodule gets an OnIoSystemConnectionChanged call with
 * Connected set to true and the controller interface.
 */
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Calratia
{
  [Acf("AcfPnIOIFDecentralCalratia", 12, 0, 1, 0)]
  class AcfPnIOIFDecentralCalratia : AcfPnIOIFDecentral
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="acfInfo">The ACF information</param>
    public AcfPnIOIFDecentralCalratia(IAcfInfo acfInfo)
      : base(acfInfo)
    {
    }

    /// <summary>
    /// Called by acf manager if the AcfLoader initializes the modules
    /// </summary>
    /// <param name="mgr">The acf manager instance</param>
    public override void InitAcf(IAcfManager mgr)
    {
      base.InitAcf(mgr);
      // A temporary context gets only the base initialization, and the container lookup below is
      // skipped.
      if (((IConfigObject)mgr).ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
      {
        return;
      }
      NavigationUtilities.GetContainer((IConfigObject)((IConfigObject)mgr).ConfigObject);
    }

    protected override void CreateIODevice(IConfigBase currentObject)
    {
      // The manager is loaded from the working context of the current object on each call rather
      // than kept in a field.
      var iODeviceManager = GeneralUtilities.GetWorkingContext(currentObject).DlcManager.Load("Siemens.Simatic.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManager") as global::Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IIODeviceManager;
      var context = new global::Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManagerContext();
      context.AddParameter(global::Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManagerContextParameter.IsDecentralInterface, true);
      context.AddParameter(global::Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager.IODeviceManagerContextParameter.CreateAsLink, true);

      iODeviceManager.OnIODeviceCreation(currentObject, context);
    }

    protected override void OnConnectedToIOSystem(IConfigBase deviceInterfaceSubmodule, IConfigBase controllerInterface, IConfigBase ioDevice)
    {
      // Base handling runs first, so the head module is told about the connection only after the
      // base work is done.
      base.OnConnectedToIOSystem(deviceInterfaceSubmodule, controllerInterface, ioDevice);

      IConfigObject headmodule = NavigationUtilities.GetHeadmodule((IConfigObject)deviceInterfaceSubmodule);

      // If there is no head module above the interface submodule, there is nothing to notify.
      if (headmodule == null)
        return;

      var methodData = headmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
      methodData.Name = "OnIoSystemConnectionChanged";
      methodData.Arguments["Connected"] = true;
      methodData.Arguments["IoControllerInterface"] = controllerInterface;
      headmodule.BaseActions.CallMethod(methodData);
    }
  }
}
