/*
 * Decides which command IDs concern an instruction profile core object. IsDefault asks the
 * injected service whether a profile with this core object's name is active, and each access
 * repeats that query. IsRelevant accepts the activate command for any profile. The deactivate
 * command, both delete commands and the editor save command count only when IsDefault is true.
 * Every other ID, null included, gives false under exact, case-sensitive comparison.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class InstructionProfile : FailsafeObjectBase, IInstructionProfile
    {
        private IInstructionProfileService m_InstructionProfileService;

        public InstructionProfile(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IInstructionProfileService instructionProfileService) : base(coreObject, failsafeObjectFactory)
        {
            m_InstructionProfileService = instructionProfileService;
        }

        public bool IsRelevant(string commandId)
        {
            if (commandId == "MenuAction.ActivateProfile")
                return true;

            // The service is queried only after the activate check fails, so an activate command
            // never reaches it.
            if (IsDefault)
            {
                if (commandId == "MenuAction.DeactivateProfile")
                    return true;

                if (commandId == "Common.Delete" || commandId == "Application.Delete")
                    return true;

                if (commandId == "IECPL.BlockEditorFrame.InstructionProfileEditor.SaveInstructionProfile")
                    return true;
            }

            return false;
        }

        public bool IsDefault => m_InstructionProfileService.IsInstructionProfileActive(CoreObject.GetName());
    }
}
