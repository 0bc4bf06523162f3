/*
 * Builds the manager for a CPU common module. It creates a logical MasterSecretManager wired with
 * new adapter and role factories for that module, then wraps it with a dependency handler in a
 * device framework object. The toggle state is read once per creation and passed in, so toggling
 * later does not affect a manager that already exists.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess;
using Siemens.Automation.Features;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    internal class MasterSecretManagerFactory : IMasterSecretManagerFactory, IAttachable
    {
        const string c_HwcnMastersecretDfwLogicToggle = "Hwcn-MasterSecrete-Dfw-LogicToggle";

        bool IAttachable.Attach(IWorkingContext workingContext)
        {
            return true;
        }

        IMasterSecretManager IMasterSecretManagerFactory.CreateMasterSecretManager(IConfigObject cpuCommonModule)
        {
            // The adapter factory receives the module's core object, while the role factory and
            // manager receive the config object itself.
            IMasterSecretManager logicalInstance = new MasterSecretManager(new MasterSecretAdapterFactory(cpuCommonModule.ConfigObject.CoreObject),
                        new MasterSecretRoleFactory(cpuCommonModule), cpuCommonModule);
            var dependencyHandler = new MasterSecretManagerDependencyHandler(cpuCommonModule);

            //Feature toggle is used.
            var feature = FeatureSet.Current.IsEnabled(c_HwcnMastersecretDfwLogicToggle);

            return new MasterSecretManagerDeviceFramework(dependencyHandler, logicalInstance, feature);
        }

        void IAttachable.PostAttach()
        {
        }
    }
}
