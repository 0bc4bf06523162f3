/*
 * Declares version and product queries for the safety package: the compatibility version, package
 * container add and upgrade per F-CPU, installed-product checks with feedback, and current,
 * program and prototype version details.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafeReleaseManagementService
   {
      System.Version SafetyCompatibilityVersion { get; }
      /// <summary>
      /// Add and upgrade each return bool for the given F-CPU.
      /// </summary>
      bool AddPackageContainer(IFCpu fCpu);
      bool UpgradePackageContainer(IFCpu fCpu);
      Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainer GetSafetyPackageContainer();
      /// <summary>
      /// Checks products for a controller target; ShowMissingProductFeedback reports for the same
      /// target with a given message class.
      /// </summary>
      bool AreProductsInstalled(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget);
      void ShowMissingProductFeedback(Siemens.Automation.ObjectFrame.ICoreObject controllerTarget, MessageClass errorType);
      System.Version GetSafetyProgramVersion(IFCpu fCpu);
      /// <summary>
      /// Formatted string form of the version that GetSafetyProgramVersion returns for the same
      /// F-CPU.
      /// </summary>
      string GetSafetyProgramVersionFormatted(IFCpu fCpu);
      string GetCurrentStep7Version();
      Siemens.Automation.CommonServices.ReleaseManagement.IProductVersion GetCurrentSafetyProductVersion();
      FailsafeVersionType GetCurrentVersionType();
      short GetCurrentVersionAsShort();
      /// <summary>
      /// The short overload accepts a value of the type GetCurrentVersionAsShort returns; the
      /// parameterless one takes no version.
      /// </summary>
      bool IsPrototypeVersion(short version);
      bool IsPrototypeVersion();
      bool IsHmiOptionPackageInstalled();
      bool IsOpennessInstalled();
   }
}
