using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    /// <summary>
    /// Die Längen der Kanäle müssen kleiner sein als der CRC Header (Echtzeittest).
    /// </summary>
    internal class CheckModuleDataLength : ISemanticRule
    {
        #region Public Methods

        /// <summary>
        /// Führt die Prüfung der Kanäle durch.
        /// </summary>
        /// <param name="context">Kontext um auf das Projekt zu zugreifen.</param> 
        /// <returns>Anzeige Meldungen</returns>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Each module failing the structure check gives one entry, identified by its input
            // start byte address.
            List<IFeedbackEntry> messages = new List<IFeedbackEntry>();

            foreach (IFModule module in context.CurrentCpu.FModules)
            {
                if (!CheckForValidChannelStructure(module.DataStructure, module.ModuleInformationExtension))
                {
                    // The input start address is shown even when only the output side is too long.
                    IFailsafeAddress failsafeAddress = module.AddressLogic.GetStartAddress(OperandRange.Input);
                    IFeedbackEntry entry = FeedbackEntryFactory.CreateFeedbackEntry(
                        context.Section,
                        MessageClass.Text,
                        FeedbackMessage.ModuleStructureNotSupported,
                        context.CurrentCpu,
                        failsafeAddress.ByteAdr.ToString());

                    messages.Add(entry);
                }
            }

            return messages;
        }

        /// <summary>
        /// Prüft ob die Kanalstruktur bereits das CRC-Senden unterstützt. Ist dies der Fall
        /// hat ein CRC-Wert 3 Bytes und wir müssen somit prüfen ob die Nutzdaten in die Station
        /// passen.
        /// </summary>
        /// <param name="moduleDataStructure">Die Modul-Datenstruktur.</param>
        /// <param name="moduleInformationExtension">Die Modul-Informationen.</param>
        /// <returns>True, die Struktur ist korrekt, sonst false.</returns>
        private bool CheckForValidChannelStructure(IFModuleDataStructureExtension moduleDataStructure, IFModuleInformationExtension moduleInformationExtension)
        {
            // Payload limit in bytes once the CRC bytes are removed; it is 13 when F_CRC_Seed is
            // 1, else 12.
            int maxDataWithCRC = 12;

            if (moduleInformationExtension.F_CRC_Seed == 1)
            {
                maxDataWithCRC = 13;
            }
            
            int CRCLength = moduleInformationExtension.F_CRC_Seed_Length;
            // Seed lengths other than 0 and 3 (e.g. 2, the 4-byte CRC of telegrams with up to 123
            // bytes of user data) leave int.MinValue, so the subtraction below wraps to a negative
            // length and only the channel type checks apply.
            int CRCLengthBytes = int.MinValue;
            if (CRCLength == 0)
            {
                CRCLengthBytes = 4;
            }
            else if (CRCLength == 3)
            {
                CRCLengthBytes = 5;
            }

            // Example: 16 input bytes with seed length 0 leaves 12 bytes of payload, which passes
            // the 12-byte limit; 17 would fail.
            int lengthByteInWithoutCRC = moduleDataStructure.LengthByteInWithFailsafe - CRCLengthBytes;
            int lengthByteOutWithoutCRC = moduleDataStructure.LengthByteOutWithFailsafe - CRCLengthBytes;

            if (lengthByteInWithoutCRC > maxDataWithCRC || lengthByteOutWithoutCRC > maxDataWithCRC)
            {
                return false;
            }

            // Any U8U8, composite or real channel makes the structure unsupported, whatever its
            // length.
            if (moduleDataStructure.CountByteU8U8In > 0 || moduleDataStructure.CountByteU8U8Out > 0)
            {
                return false;
            }

            if (moduleDataStructure.CountByteCompositeIn > 0 || moduleDataStructure.CountByteCompositeOut > 0)
            {
                return false;
            }

            if (moduleDataStructure.CountChannelRealIn > 0 || moduleDataStructure.CountChannelRealOut > 0)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
