/*
 * Checks that a global access with a wildcard access modifier carries the bit size that its
 * modifier requires, and can correct it. CheckAndRepair gets the expected size from
 * GetExpectedBitSize and compares it with the stored BitSize. On a mismatch it either overwrites
 * the size and logs a repair, or leaves the size as it is and logs a check error. The logger
 * passed to the constructor is the only shared state.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <summary>
    /// Check and repair logic for bit size of global accesses.
    /// </summary>
    internal class CheckRepairAccessModifierBitSize
    {
        /// <summary>
        /// Receives one entry for each mismatch found. The constructor stores it without a null
        /// check, so a null logger only fails when a mismatch is logged.
        /// </summary>
        private readonly IIdentManagerConsistencyLogger m_ConsistencyLogger;

        public CheckRepairAccessModifierBitSize(IIdentManagerConsistencyLogger consistencyLogger)
        {
            m_ConsistencyLogger = consistencyLogger;
        }

        /// <param name="globalAccess">The global access to check.</param>
        public bool CheckAndRepair(GlobalAccess globalAccess, bool repair)
        {
            // Returns true for Normal modifiers, for matching sizes and after a repair. It returns
            // false only when the size differs and repair is false. Example: modifier W2 with
            // BitSize 8 gives an expected size of 16. With repair true, BitSize becomes 16 and the
            // method returns true; with repair false, BitSize stays 8 and it returns false.
            if (globalAccess == null)
            {
                throw new ArgumentNullException(nameof(globalAccess));
            }

            // Normal must return here, because GetExpectedBitSize has no case for it and would
            // throw InvalidEnumArgumentException.
            if (globalAccess.AccessModifier == AccessModifier.Normal)
            {
                return true; // Only wildcard access modifier needs to be checked.
            }

            // Any modifier not listed in the switch throws out of CheckAndRepair from this call.
            uint expectedBitSize = GetExpectedBitSize(globalAccess);
            if (globalAccess.BitSize == expectedBitSize)
            {
                return true;
            }

            var result = true;
            if (repair)
            {
                // The size is assigned before logging, so the repair entry reports the corrected
                // size.
                globalAccess.BitSize = expectedBitSize;
                m_ConsistencyLogger.LogRepairSuccess_AccessModifier_BitSize(globalAccess.Display, globalAccess.RefId, globalAccess.AccessModifier.ToString(), globalAccess.BitSize);
            }
            else
            {
                // In check mode the access is not modified, and the logged size is the stored,
                // mismatching one.
                result = false;
                m_ConsistencyLogger.LogCheckError_AccessModifier_BitSize(globalAccess.Display, globalAccess.RefId, globalAccess.AccessModifier.ToString(), globalAccess.BitSize);
            }

            return result;
        }

        /// <summary>
        /// Expected Bit-Sizes for wildcard access modifiers are given by hard requirements.
        /// </summary>
        /// <param name="globalAccess">The global access to get the expected bit-size for.</param>
        private static uint GetExpectedBitSize(GlobalAccess globalAccess)
        {
            // Only the letter group sets the size, never the index. X0–X63 give 1, B0–B7 give 8,
            // W0–W3 give 16 and D0–D1 give 32.
            switch (globalAccess.AccessModifier)
            {
                // Bit-Access
                case AccessModifier.X0:
                case AccessModifier.X1:
                case AccessModifier.X2:
                case AccessModifier.X3:
                case AccessModifier.X4:
                case AccessModifier.X5:
                case AccessModifier.X6:
                case AccessModifier.X7:
                case AccessModifier.X8:
                case AccessModifier.X9:
                case AccessModifier.X10:
                case AccessModifier.X11:
                case AccessModifier.X12:
                case AccessModifier.X13:
                case AccessModifier.X14:
                case AccessModifier.X15:
                case AccessModifier.X16:
                case AccessModifier.X17:
                case AccessModifier.X18:
                case AccessModifier.X19:
                case AccessModifier.X20:
                case AccessModifier.X21:
                case AccessModifier.X22:
                case AccessModifier.X23:
                case AccessModifier.X24:
                case AccessModifier.X25:
                case AccessModifier.X26:
                case AccessModifier.X27:
                case AccessModifier.X28:
                case AccessModifier.X29:
                case AccessModifier.X30:
                case AccessModifier.X31:
                case AccessModifier.X32:
                case AccessModifier.X33:
                case AccessModifier.X34:
                case AccessModifier.X35:
                case AccessModifier.X36:
                case AccessModifier.X37:
                case AccessModifier.X38:
                case AccessModifier.X39:
                case AccessModifier.X40:
                case AccessModifier.X41:
                case AccessModifier.X42:
                case AccessModifier.X43:
                case AccessModifier.X44:
                case AccessModifier.X45:
                case AccessModifier.X46:
                case AccessModifier.X47:
                case AccessModifier.X48:
                case AccessModifier.X49:
                case AccessModifier.X50:
                case AccessModifier.X51:
                case AccessModifier.X52:
                case AccessModifier.X53:
                case AccessModifier.X54:
                case AccessModifier.X55:
                case AccessModifier.X56:
                case AccessModifier.X57:
                case AccessModifier.X58:
                case AccessModifier.X59:
                case AccessModifier.X60:
                case AccessModifier.X61:
                case AccessModifier.X62:
                case AccessModifier.X63:
                    // For example, X17 and X63 both give 1.
                    return 1u;

                // Byte-Access and above
                case AccessModifier.B0:
                case AccessModifier.B1:
                case AccessModifier.B2:
                case AccessModifier.B3:
                case AccessModifier.B4:
                case AccessModifier.B5:
                case AccessModifier.B6:
                case AccessModifier.B7:
                    return 8u;

                case AccessModifier.W0:
                case AccessModifier.W1:
                case AccessModifier.W2:
                case AccessModifier.W3:
                    return 16u;

                case AccessModifier.D0:
                case AccessModifier.D1:
                    return 32u;

                default:
                    // Every value outside the four groups, Normal included, ends here.
                    throw new InvalidEnumArgumentException($"Access Modifier {globalAccess.AccessModifier} does not exist.");
            }
        }
    }
}
