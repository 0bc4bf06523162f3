/*
 * Remembers, per software target, how cycle time violations should be ignored, for as long as this
 * object lives. A target with nothing stored reads as Off, and setting a value again for the same
 * target replaces the earlier one.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    class ProjectSessionData : IProjectSessionData
    {
        private readonly IDictionary<ISwTargetId, IgnoreCycleTimeViolation> m_StoredIgnoreCycleTimeViolations = new PEDictionary<ISwTargetId, IgnoreCycleTimeViolation>();

        public IgnoreCycleTimeViolation GetIgnoreCycleTimeViolations(ISwTargetId id)
        {
            if (m_StoredIgnoreCycleTimeViolations.TryGetValue(id, out IgnoreCycleTimeViolation result))
            {
                return result;
            }
            else
            {
                return IgnoreCycleTimeViolation.Off;
            }
        }

        public void SetIgnoreCycleTimeViolations(ISwTargetId id, IgnoreCycleTimeViolation violations)
        {
            m_StoredIgnoreCycleTimeViolations[id] = violations;
        }
    }
}
