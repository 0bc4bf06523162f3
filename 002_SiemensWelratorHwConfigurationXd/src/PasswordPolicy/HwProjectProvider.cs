using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PasswordPolicy
{
    /// <summary>
    /// Gives the hardware configuration's part of the project open in the working context: its root object's
    /// configuration object.
    /// </summary>
    internal class HwProjectProvider : DlcBase, IHwProjectProvider
    {
        private const string c_CorePersistence = "Siemens.Automation.ObjectFrame.CorePersistence";

        public override Siemens.Automation.Basics.IDlc Clone(Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            return new HwProjectProvider();
        }

        IHwProject IHwProjectProvider.Create()
        {
            ICoreObject root = WorkingContext?.DlcResolver.Get<ICorePersistence>(c_CorePersistence)?.ProjectContext?.EnvironmentRootObject;
            IConfigObject project = root?.GetConfigObject();
            return project == null ? null : new HwProject(project);
        }
    }
}
