using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// Since OMSM is not (and will never be) thread save. Although the 
   /// IsFailsafeLicensed queries checks if it is called in the GUI thread
   /// this does not neccessarily work correctly, because the OMSM might 
   /// be already unloaded. In this case the service activator creates the 
   /// GUI thread anew, but does not notice that. So any OMSM access is undefined.
   /// By workaround that with this little extra service, we also make sure that other
   /// non-GUI threads also get permissions to.
   /// </summary>
   public interface IFailsafeLicenseService
   {
      /// <summary>
      /// Grants the license.
      /// </summary>
      /// <returns>The licensing result</returns>
      LicensingResult GrantLicense(ICoreObject controllerTarget);
   }
}
