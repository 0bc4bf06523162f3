using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>
    /// Whether the CiR attributes are needed: for both kinds, the CPU that carries the controller interface supports
    /// configuration in run ("PnIoCIR_Supported" is 1).
    /// </summary>
    public class CirAttributeChecker
    {
        private const string s_PnIoCirSupported = "PnIoCIR_Supported";

        public CirAttributeChecker(CheckerType checkerType)
        {
            CheckerType = checkerType;
        }

        public CheckerType CheckerType { get; }

        public bool AreAttributesNeeded(ICoreObject controllerInterface)
        {
            IConfigObject cpu = controllerInterface?.GetConfigObject()?.GetCpu();
            if (cpu == null)
            {
                return false;
            }
            AttributeAccessCode accessCode = new AttributeAccessCode();
            uint cirSupported = cpu.AttributeAccess.GetAnyAttribute<uint>(s_PnIoCirSupported, accessCode, 0U);
            return accessCode.IsOkay && cirSupported == 1U;
        }
    }
}
