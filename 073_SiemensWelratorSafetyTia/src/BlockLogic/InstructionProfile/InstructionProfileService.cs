/*
 * Answers whether a named instruction profile is active in the current software project. It asks a
 * project environment that is created from the working context when the service is attached.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Lang.ClientApi;

namespace Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile
{
    internal class InstructionProfileService : AbstractDlc, IInstructionProfileService
    {
        private CaSoftwareProjectEnvironment m_CaSoftwareProjectEnvironment;

        private InstructionProfileService()
        {
        }

        public bool IsInstructionProfileActive(string profileName)
        {
            // Requires OnPostAttach to have run, since the environment field is set only there;
            // the software project is fetched anew on each call.
            return m_CaSoftwareProjectEnvironment.GetSoftwareProject().InstructionProfileService.IsInstructionProfileActive(profileName);
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();
            m_CaSoftwareProjectEnvironment = new CaSoftwareProjectEnvironment(this.WorkingContext);
        }
    }
}
