using System;
using System.Text;
using Siemens.Welrator.Lang.BlockLogic.SplTypeInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;

namespace Siemens.Welrator.Lang.VatService.Consistency.Repairer.Format
{
    /// <summary>
    /// Checks that the formats are among the ones supported by the byteconverter and that the 
    /// default formats are used in such cases and that the formats are valid for the types,
    /// single elements are checked so far only ("[" and "]" not part of format check.)
    /// A message is logged if one of these conditions is not fulfilled.
    /// </summary>
    internal class ReplaceUnsupportedFormats : IVatRepairer
    {
        /// <summary>
        /// Handle to the storage.
        /// </summary>
        private IVarTableStorage ObjectToRepair { get; }

        /// <summary>
        /// Logs messages.
        /// </summary>
        private MessageLogger Logger { get; }

        /// <summary>
        /// Gets the formats supported by the platform and the corresponding default formats.
        /// </summary>
        private IValueFormatProvider FormatProvider { get; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="objectToRepair">Storage object to be checked.</param>
        /// <param name="formatProvider">Object providing supported and default formats.</param>
        public ReplaceUnsupportedFormats(IVarTableStorage objectToRepair, IValueFormatProvider formatProvider)
        {
            ObjectToRepair = objectToRepair;
            Logger = new MessageLogger(ObjectToRepair.Name);
            FormatProvider = formatProvider;
        }

        /// <summary>
        /// Checks that the formats are among the supported ones.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Check(out string message)
        {
            return PerformCheck(false, out message);
        }

        /// <summary>
        /// Checks that the formats are among the supported ones and replaces them if necessary.
        /// </summary>
        /// <returns></returns>
        public bool Repair()
        {
            return Repair(out _);
        }

        /// <summary>
        /// Checks that the formats are among the supported ones and and replaces them if necessary.
        /// The shortened format description is given back so that it can later be logged.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Repair(out string message)
        {
            return PerformCheck(true, out message);
        }

        /// <summary>
        /// Checks and, depending on whether andRepair true or not, repairs.
        /// </summary>
        /// <param name="andRepair"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool PerformCheck(bool andRepair, out string message)
        {
            var result = true;
            using (var identAccess = ObjectToRepair.CreateIdentAccess(withEventing: false))
            {
                var allVarLines = ObjectToRepair.GetVarLineCollectionStorage().GetAllLineStorages();
                foreach (var line in allVarLines)
                {
                    result &= PerformCheck(andRepair, line, identAccess);
                }
            }

            // Here the flush comes before the message is taken, which is the reverse of the XRef
            // repairer; the two steps do not depend on each other.
            if (andRepair)
            {
                ObjectToRepair.Flush();
            }

            message = Logger.GetMessageAndClear();

            return result;
        }

        /// <summary>
        /// Checks if the row contains a correct format and replaces it if possible.
        /// </summary>
        /// <param name="andRepair"></param>
        /// <param name="line"></param>
        /// <param name="identAccess"></param>
        /// <returns></returns>
        private bool PerformCheck(bool andRepair, IVarLineStorage line, IIdentAccess identAccess)
        {
            if (line == null)
            {
                throw new ArgumentNullException(nameof(line));
            }

            if (identAccess == null)
            {
                throw new ArgumentNullException(nameof(identAccess));
            }

            // Lines with no valid reference (RefId 0 or less) are skipped as consistent, because
            // there is no operand whose type could limit the format.
            if (line.RefId <= 0)
            {
                return true;
            }

            var operand = identAccess.Get(line.RefId) as IOperand;
            ISimpleAccess simpleAccess = operand as ISimpleAccess ;            
            // Operands without a simple access fall back to the symbol-or-absolute range for the
            // format lookup.
            var range = simpleAccess != null ? simpleAccess.Range : OperandRange.AccessBySymbolOrAbsoluteValue;
            // The range is computed before the null check; a null operand gives a null
            // simpleAccess, so no exception occurs.
            if (operand == null)
            {
                return true;
            }
            // When the tag string is null, the address string is validated instead.
            string syntaxOk = line.DisplayTagString ?? line.DisplayAddressString;
            // For lines of VATs with syntax error DisplayTagString is empty and DisplayAddressString holds the string to be checked.
            if (VatValidator.IsSyntaxErrorOperand(syntaxOk, operand) ||
                VatValidator.IsDataTypeErrorOperand(operand))
            {
                // Operands with a syntax or data type error are forced to Hex, whatever the
                // supported formats for their type are.
                var format = Platform.DOLExternal.ConstantValueHandling.Format.Hex;
                return CheckFormat(andRepair, line, format, operand, range);
            }
            // e.g. TIME_OF_DAY and TIME
            var splTypeInfo = operand.TryGetSplTypeInfo();

            // SPL type info, when present (e.g. TIME_OF_DAY, TIME), takes precedence over the
            // plain type class for both the supported and the default format lookups.
            var supportedFormats = splTypeInfo == null ? FormatProvider.GetSupportedFormatsFor(operand.Type.TypeClass, range) : FormatProvider.GetSupportedFormatsFor(splTypeInfo, range);            
            // An empty list of supported formats means no restriction, so the line is accepted as
            // is.
            if (supportedFormats.Count > 0 && !supportedFormats.Contains(line.Format))
            {
                var defaultFormat = splTypeInfo == null ? FormatProvider.GetDefaultFormatFor(operand.Type.TypeClass, range) : FormatProvider.GetDefaultFormatFor(splTypeInfo, range);
                return CheckFormat(andRepair, line, defaultFormat, operand, range);
            }

            return true;
        }

        /// <summary>
        /// Logs and, depending on andRepair, replaces the format.
        /// </summary>
        /// <param name="andRepair"></param>
        /// <param name="line"></param>
        /// <param name="newFormat"></param>
        /// <param name="operand"></param>
        /// <param name="operandRange"></param>
        /// <returns></returns>
        private bool CheckFormat(bool andRepair, IVarLineStorage line, Platform.DOLExternal.ConstantValueHandling.Format newFormat,  IOperand operand, OperandRange operandRange)
        {
            var oldFormat = line.Format;
            // A format that already matches the target is accepted without logging, so repeated
            // runs stay silent.
            if (newFormat == oldFormat)
            {
                return true;
            }
            if (andRepair)
            {
                line.Format = newFormat;
                // The setter can reject the value, so it is read back to see whether the
                // replacement actually took effect.
                if (line.Format != newFormat)
                {
                    Logger.LogMessage("Unsupported Format could not be repaired:", line.UId, oldFormat, operand.Type.TypeClass, operandRange, newFormat);
                    return false;
                }
            }
            else
            {
                Logger.LogMessage("Unsupported Format found::", line.UId, oldFormat, operand.Type.TypeClass, operandRange, newFormat);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Logs messages
        /// </summary>
        private class MessageLogger
        {
            /// <summary>
            /// Name of corresponding storage.
            /// </summary>
            private string Name { get; }

            /// <summary>
            /// Logs messages.
            /// </summary>
            private readonly StringBuilder m_Builder = new StringBuilder();

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="name">Name of storage</param>
            public MessageLogger(string name)
            {
                Name = name;
            }

            /// <summary>
            /// Logs a header.
            /// </summary>
            private void LogHeader()
            {
                m_Builder.Append("Check for formats not supported anymore in ");
                m_Builder.Append(Name);
                m_Builder.AppendLine(":");
            }

            /// <summary>
            /// Logs the message, including a header for the first time the method is called..
            /// </summary>
            /// <param name="reason"></param>
            /// <param name="uid"></param>
            /// <param name="unsupportedFormat"></param>
            /// <param name="type"></param>
            /// <param name="range"></param>
            /// <param name="newFormat"></param>
            internal void LogMessage(string reason, int uid, Platform.DOLExternal.ConstantValueHandling.Format unsupportedFormat, TypeClass type, OperandRange range, Platform.DOLExternal.ConstantValueHandling.Format newFormat)
            {
                // The header is written once, before the first entry, while the builder is still
                // empty.
                if (m_Builder.Length == 0)
                {
                    LogHeader();
                }
                // AppendLine comes after the new format, so each entry ends with its own line break.
                m_Builder.Append(reason).Append(" Line UID:").Append(uid).Append(" The unsupported Format: ").Append(unsupportedFormat)
                    .Append(" for OperandType: ").Append(type).Append(" and OperandRange: ").Append(range).Append(" must be replaced with new Format: ").Append(newFormat).AppendLine();
            }

            /// <summary>
            /// Get the message.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return m_Builder.ToString();
            }

            /// <summary>
            /// Get message and clear internal BUFFER
            /// </summary>
            /// <returns></returns>
            public string GetMessageAndClear()
            {
                // Null, not an empty string, is returned when there are no findings.
                if (m_Builder.Length == 0)
                {
                    return null;
                }
                string result = m_Builder.ToString();
                m_Builder.Clear();
                return result;
            }
        }
    }
}
