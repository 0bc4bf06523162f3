/*
 * Reads and writes a classic PLC's protection level, and stages an access-level password, through
 * the attribute access of the PLC's config object. The level is stored directly in the
 * "ProtectionLevel" attribute as a UInt32 and cast to and from the enum. The password is written
 * twice from the same ASCII bytes, once as the temporary password and once as its confirmation.
 */
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionGrid.ClassicPlc;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.PlcProtection
{
    internal class ClassicPlcProtection : IClassicPlcProtection, IInternalClassicPlcProtectionDataAccess
    {
        private readonly IAttributeAccess m_AttributeAccess;

        internal ClassicPlcProtection(IConfigObject classicPlc)
        {
            m_AttributeAccess = classicPlc.AttributeAccess;
        }

        ClassicProtectionAccessLevel IClassicPlcProtection.AccessLevel
        {
            get
            {
                // The read passes a default of 0u and a fresh access code whose result is never
                // checked, so a missing or failed attribute read yields the enum value for 0
                // instead of an error.
                return
                (ClassicProtectionAccessLevel)m_AttributeAccess.GetAnyAttribute<UInt32>("ProtectionLevel", new AttributeAccessCode(), 0u);
            }

            set
            {
                // Only None is rejected here; every other value, including one outside the enum's
                // named members, is cast and written unchanged.
                if (value == ClassicProtectionAccessLevel.None)
                {
                    throw new InvalidOperationException("None is not the valid Access Level");
                }

                m_AttributeAccess.SetAnyAttribute<UInt32>("ProtectionLevel", (UInt32)value);
            }
        }

        bool IInternalClassicPlcProtectionDataAccess.SetAccessLevelPassword(SecureString password)
        {
            var passwordBytes = Encoding.ASCII.GetBytes(SecUtilities.SecureStringToString(password));
            var temporaryPassword = m_AttributeAccess.SetAnyAttribute("TemporaryPassword", new CoreBlob(passwordBytes));
            var temporaryPasswordConfirmation = m_AttributeAccess.SetAnyAttribute("TemporaryPasswordConfirmation", new CoreBlob(passwordBytes));
            // Both writes are always attempted, and the method reports success only when both
            // access codes are okay.
            return temporaryPassword.IsOkay && temporaryPasswordConfirmation.IsOkay;
        }        
    }
}
