using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>
    /// Adds the CiR (configuration in run) attributes an IO device keeps of its frames (hash, phase and frame id, for
    /// input and output); attributes the object has already keep their values.
    /// </summary>
    public static class CirAttributeProvider
    {
        private static readonly string[] s_HashAttributes = { "PNIO_CirFrame_Input_Hash", "PNIO_CirFrame_Output_Hash" };
        private static readonly string[] s_NumberAttributes = { "PNIO_CirPhase_Input", "PNIO_CirFrameId_Input", "PNIO_CirPhase_Output", "PNIO_CirFrameId_Output" };

        public static void AddAttributes(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return;
            }
            foreach (string name in s_HashAttributes)
            {
                CoreAttributeAccess.AddAttribute(coreObject, name, typeof(IPersistentExpandoData).FullName, string.Empty);
            }
            foreach (string name in s_NumberAttributes)
            {
                CoreAttributeAccess.AddAttribute(coreObject, name, typeof(IPersistentExpandoData).FullName, 0L);
            }
        }
    }
}
