/*
 * Holds network data for the clipboard in encrypted form only, so the serializable object never
 * keeps the plain text. The constructor encrypts through the know-how protection service loaded
 * from the working context's DLC manager. VisibleData loads that service again and decrypts the
 * stored string on request. If the service cannot be loaded, nothing is stored and VisibleData
 * returns an empty string.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using Siemens.Automation.ObjectFrame.KnowHowProtection;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Extensions;

    [Serializable]
    public class BlockEditorFrameClipboardData
    {
        // clipboard format name
        public const string ClipboardFormatName = "Siemens.Welrator.PlcLanguages.Network";
        /// <summary>
        /// Encrypted network data. It stays null when no protection service was found at
        /// construction, which VisibleData treats as empty.
        /// </summary>
        private readonly string m_Data;

        #region constructors

        public BlockEditorFrameClipboardData(IWorkingContext workingcontext, string networkdata)
        {
            if (workingcontext == null)
            {
                throw new ArgumentNullException("workingcontext");
            }
            if (networkdata == null)
            {
                throw new System.ArgumentNullException("networkdata");
            }
            
            #region encrypt networkdata and store it in m_Data
            // The service is looked up on every call and never cached, so each working context
            // supplies its own instance.
            IKnowHowProtectionService knowHowProtectionService = workingcontext.DlcManager.LoadByDlcId<IKnowHowProtectionService>(DlcIds.Platform.ObjectFrame.KnowHowProtectionService);
            if (knowHowProtectionService != null)
            {
                this.m_Data = knowHowProtectionService.EncryptString(networkdata);
            }
            #endregion
        }
        #endregion
        #region public methods

        public string VisibleData(IWorkingContext workingcontext)
        {
            if (workingcontext == null)
            {
                throw new ArgumentNullException("workingcontext");
            }

            // No stored data means there is nothing to decrypt, so the service is not loaded at
            // all.
            if (this.m_Data.IsNullOrEmpty())
                return string.Empty;

            IKnowHowProtectionService knowHowProtectionService = workingcontext.DlcManager.LoadByDlcId<IKnowHowProtectionService>(DlcIds.Platform.ObjectFrame.KnowHowProtectionService);
            if (knowHowProtectionService != null)
            {
                // Decryption only recovers the text if this service can reverse what EncryptString
                // produced in the constructor.
                return knowHowProtectionService.DecryptString(this.m_Data);
            }
            return string.Empty;
        }

        #endregion
    }
}
