/*
 * Answers the lean method call PcOnboardCpGetSlotFromRack for a communication processor: when the
 * core object passed as CpCoreObject has a config object type name starting with the given prefix,
 * slot 101 is set as the method's return value.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities.Base;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.S7mEC
{
    internal class S7mECMethodProvider : GenericDlcBase<S7mECMethodProvider>, ILeanMethodProvider
    {
        private const int PcOnboardCpSlot1616 = 101;

        /// <summary>
        /// Any other method name, or a CP that does not match, returns false and leaves ReturnValue
        /// unset.
        /// </summary>
        public bool TryExecute(ILeanProviderContext context, IMethodData methodData)
        {
            if (methodData.Name == "PcOnboardCpGetSlotFromRack" && PcOnboardCpGetSlotFromRack(methodData))
            {
                return true;
            }

            return false;
        }


        private bool PcOnboardCpGetSlotFromRack(IMethodData methodData)
        {
            Siemens.Welrator.HwConfiguration.Model.IConfigBaseData cpConfigBaseData = null;
            // A missing argument, or one that is not an ICoreObject, leaves cpConfigBaseData null,
            // so the method returns false.
            if (methodData.Arguments["CpCoreObject"] is ICoreObject cpCoreObject)
            {
                cpConfigBaseData = (Siemens.Welrator.HwConfiguration.Model.IConfigBaseData)cpCoreObject.GetAttributeSet(typeof(Siemens.Welrator.HwConfiguration.Model.IConfigBaseData));
            }

            // This is a prefix test, so type names that extend this path also match.
            if (cpConfigBaseData != null && cpConfigBaseData.ConfigObjectTypeName.StartsWith("PC\\CP\\IE\\RTM\\PCI\\MDD_PC-Cp-Ie-General"))
            {
                methodData.ReturnValue = PcOnboardCpSlot1616;
                return true;
            }

            return false;
        }
    }
}
