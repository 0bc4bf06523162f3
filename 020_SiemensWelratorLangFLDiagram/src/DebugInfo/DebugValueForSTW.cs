/*
 * Formats a status-word debug value as a comma-separated list of named status bits and their 0 or
 * 1 values, showing only the bits the register mask selects and naming them by the current
 * mnemonic.
 */
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    internal class DebugValueForSTW : DebugValueForRecalculation
    {
        readonly RegisterMask m_RegisterMask;

        public DebugValueForSTW(IDebugValueDependencyResolver dependencyResolver, IDebugValue aggregatedDebugValue, RegisterMask registerMask)
            : base(dependencyResolver, aggregatedDebugValue)
        {
            this.m_RegisterMask = registerMask;
        }

        protected override bool TryGetOutputStringInternal(out string outputString, out bool outputFormatValid)
        {
            // Any mnemonic other than International gets the German bit names.
            string[] statusBits = Mnemonic == Mnemonic.International ? m_statusBitInt : m_statusBitGer;
            var values = new System.Text.StringBuilder();
            // The loop counts down, so the highest selected bit is listed first.
            for (int i = 8; i >= 0; i--)
            {
                // Mask bits 16 to 24 select status bits 0 to 8; for example, with mask bit 17 set
                // and a raw value of 2, bit 1 is shown as "RLO=1" under the international
                // mnemonic.
                if (((int)m_RegisterMask >> 16 & (1 << i)) != 0)
                {
                    if (values.Length > 0)
                        values.Append(",");
                    values.Append(statusBits[i]);
                    values.Append("=");
                    values.Append((RawValueUnsignedInteger64 >> i) & 1);
                }
            }
            outputString = values.ToString();
            outputFormatValid = true;
            return true;
        }

        private static readonly string[] m_statusBitGer = new string[9] { "/ER", "VKE", "STA", "OR", "OS", "OV", "A0", "A1", "BIE" };
        private static readonly string[] m_statusBitInt = new string[9] { "/FC", "RLO", "STA", "OR", "OS", "OV", "CC0", "CC1", "BR" };
    }
}
