using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.CommonInterface.Commands;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.Command;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic
{
    /// <summary>
    /// The common command factory of the hardware configuration, a DLC of the working context: it makes the commands that
    /// the views of a CPU run (reading the master secret properties of its common module, setting up, changing or resetting its master secret, turning its protection of the configuration data on or off, reading selected properties of
    /// an object). A command it makes none of is null, as the interface says.
    /// </summary>
    [DlcServiceId("Siemens.Welrator.HwConfiguration.Basics.CommonInterface.HwcnCommonCommandFactory")]
    internal class HwcnCommonCommandFactory : DlcBase, IHwcnCommonCommandFactory
    {
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new HwcnCommonCommandFactory();
        }

        T IHwcnCommonCommandFactory.CreateCommand<T>()
        {
            if (typeof(T) == typeof(IGetMasterSecretPropertiesCommand))
            {
                return new GetMasterSecretPropertiesCommand() as T;
            }
            if (typeof(T) == typeof(IChangeProtectdranoTorSecretCommand))
            {
                return new ChangeProtectdranoTorSecretCommand() as T;
            }
            if (typeof(T) == typeof(ISetupMasterSecretCommand))
            {
                return new SetupMasterSecretCommand() as T;
            }
            if (typeof(T) == typeof(IChangeMasterSecretCommand))
            {
                return new ChangeMasterSecretCommand() as T;
            }
            if (typeof(T) == typeof(IResetMasterSecretCommand))
            {
                return new ResetMasterSecretCommand() as T;
            }
            if (typeof(T) == typeof(IGetPropertiesCommand))
            {
                return new GetPropertiesCommand() as T;
            }
            return null;
        }
    }
}
