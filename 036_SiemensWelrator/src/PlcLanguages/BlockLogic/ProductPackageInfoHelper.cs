/*
 * Decides whether the installation counts as a professional edition by loading a product version
 * service through the working context's DlcManager, scanning the installed product version ids,
 * and unloading the service again before deciding.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.Lang.Infrastructure.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public static class ProductPackageInfoHelper
  {
    public static bool IsProfessionalEdition(IWorkingContext workingContext)
    {
      IProductVersionService productVersionService = (IProductVersionService)workingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ProductVersionService");

      bool basicFound = false;
      bool professionalFound = false;
      
      foreach (IProductVersion version in productVersionService.GetProductVersions())
      {
        if (version.Id.StartsWith("Siemens.Simatic.STEP7.Professional"))
        {
          professionalFound = true;
        }

        if (version.Id.StartsWith("Siemens.Simatic.STEP7.Basic"))
        {
          basicFound = true;
        }
      }

      workingContext.DlcManager.Unload((IDlc)productVersionService);

      // Only a Basic id with no Professional id gives false; with neither found, or both found,
      // the result is true.
      if (basicFound && !professionalFound)
      {
        return false;
      }

      return true;
    }

    
  }
}
