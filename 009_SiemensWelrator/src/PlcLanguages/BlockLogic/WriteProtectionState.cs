/*
 * Exposes a block's write protection: whether it is on, whether it can apply (code block data
 * only), and whether a password is defined, all read from block data. Defining or changing the
 * password and switching protection on or off go through an attribute-security DLC, looked up by
 * name on each use of AttributeSecurity. Enabling and disabling also reset the Changed timestamp
 * and invalidate the General fingerprint. The result then comes from the block's IsWriteProtected.
 */
using System;
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.AttributeSecurity;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class WriteProtectionState : IIecplObjectWriteProtection
    {
        private readonly Block m_Block;

        /// <summary>
        /// Resolved again on every access, and callers treat null as the DLC having failed to load.
        /// </summary>
        private IAttributeSecurity? AttributeSecurity => m_Block.DlcLocater().TryLoadDlc<IAttributeSecurity>("PlcLanguages.BlockLogic.AttributeSecurity");

        public WriteProtectionState(Block block)
        {
            m_Block = block;
        }

        #region IIecplObjectWriteProtection Members

        public event EventHandler<OpenModeChangedEventArgs>? WriteProtectionOpenModeChanged;

        /// <summary>
        /// Read from the expando entry WriteProtection, with false passed as the default.
        /// </summary>
        public bool WriteProtected => m_Block.GetExpandoDataRaw<bool>("WriteProtection", false);

        public bool WriteProtectable => m_Block.CoreObject.IsCodeBlockData();

        /// <summary>
        /// A password counts as defined only when a non-empty string is stored under
        /// WriteProtectionPassword; a value that is not a string counts as undefined.
        /// </summary>
        public bool WriteProtectionPasswordDefined => !string.IsNullOrEmpty(m_Block.GetExpandoBlockAttribute("WriteProtectionPassword") as string);

        #endregion

        public bool DefineWriteProtectionPassword(SecureString password)
        {
            // Blocks that can't be protected and empty passwords are rejected before the DLC is
            // needed.
            if (!WriteProtectable || password?.Length == 0)
                return false;

            if (AttributeSecurity == null)
                throw new BlockLogicException("AttributeSecurity couldn't be loaded.");
            // Each call passes a fresh GUID string, converted by WriteProtectionHelper.GetBytes,
            // as the byte argument.
            return AttributeSecurity.DefinePassword(
                m_Block.CoreObject,
                WriteProtectionHelper.WriteProtectionSecuredAttributeDefinition,
                WriteProtectionHelper.GetBytes(Guid.NewGuid().ToString()),
                password);
        }

        public bool ChangeWriteProtectionPassword(SecureString currentPassword, SecureString newPassword)
        {
            // A change needs an existing password and a non-empty current password.
            if (!WriteProtectionPasswordDefined || currentPassword?.Length == 0)
                return false;

            if (AttributeSecurity == null)
                throw new BlockLogicException("AttributeSecurity couldn't be loaded.");
            return AttributeSecurity.ChangePassword(
                m_Block.CoreObject,
                WriteProtectionHelper.WriteProtectionSecuredAttributeDefinition,
                WriteProtectionHelper.GetBytes(Guid.NewGuid().ToString()),
                currentPassword,
                newPassword);
        }

        public bool EnableWriteProtection(SecureString password)
        {
            AttributeSecurity!.SetAttribute(m_Block.CoreObject, WriteProtectionHelper.WriteProtectionSecuredAttributeDefinition, true, password);
            m_Block.TimeStamps.Set(TimestampType.Changed, default(DateTime)); //invalidates header timestamps etc.
            m_Block.CoreObject.InvalidateFingerprint(FingerprintId.General);
            // The result is read back from the block rather than from SetAttribute, so true means
            // protection is now on.
            return m_Block.IsWriteProtected;
        }

        public bool DisableWriteProtection(SecureString password)
        {
            AttributeSecurity!.SetAttribute(m_Block.CoreObject, WriteProtectionHelper.WriteProtectionSecuredAttributeDefinition, false, password);
            m_Block.TimeStamps.Set(TimestampType.Changed, default(DateTime)); //invalidates header timestamps etc.
            m_Block.CoreObject.InvalidateFingerprint(FingerprintId.General);
            // Read back from the block as well, so true means protection is now off.
            return !m_Block.IsWriteProtected;
        }

        internal void FireOpenModeChange()
        {
            // Raised with null event args, so handlers can't rely on the args value.
            WriteProtectionOpenModeChanged?.Invoke(this, null);
        }
    }
}
