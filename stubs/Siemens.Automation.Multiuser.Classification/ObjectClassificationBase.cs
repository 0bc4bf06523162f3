// Stands in for the host framework's Siemens.Automation.Multiuser.Classification class ObjectClassificationBase, as the PLC languages name it:
// how objects of a kind take part in multiuser engineering; by default they may pend changes and provide an identity.
using Siemens.Automation.Basics;

namespace Siemens.Automation.Multiuser.Classification
{
    public class ObjectClassificationBase : IObjectClassification
    {
        /// <summary>Whether changes to the object may be pended; false comes with the reason.</summary>
        public virtual bool CanPendChange(out MultilingualText rationale)
        {
            rationale = null;
            return true;
        }

        /// <summary>Whether the object can provide an identity; false comes with the reason.</summary>
        public virtual bool CanProvideIdentity(out MultilingualText rationale)
        {
            rationale = null;
            return true;
        }
    }
}
