/*
 * Holds shared constants: three PLC type strings, the section name "Static", and the name and
 * operand-type pairs "lnD"/"LInt" and "lnD_CORR"/"LInt".
 */
using Siemens.Welrator.Safety.Interface.Attributes;

namespace Siemens.Welrator.Safety.Flx.Compiler.Plus.CodedProtection
{
    [CrcCheck(0x247057DA)]
    public class FailsafeDSignature
    {
        public static readonly string[] PlcTypes = {"1200", "1500", "1200G2"};
        public static readonly string Section = "Static";
        /// <summary>
        /// These values equal CodedProtectionId.DNameLong and DCorrNameLong, so changing only one
        /// side makes them differ.
        /// </summary>
        public static readonly string ReplacedName = "lnD";
        public static readonly string ReplacedOperantType = "LInt";
        public static readonly string DCorrName = "lnD_CORR";
        public static readonly string DCorrOperandType = "LInt";

    }
}
