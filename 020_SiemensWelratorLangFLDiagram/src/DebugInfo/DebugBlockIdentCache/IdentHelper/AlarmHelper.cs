/*
 * Caches alarm idents for the debug block information and writes them to XML and reads them back.
 * Both caching and reading rebuild the alarm as a new constant through DepositAlarmConstant from
 * four values: type class, 32-bit value, format and format flags. Each path then checks the
 * result. Caching compares its content with the source through HasSameContent, and reading
 * compares it with the operand attributes stored in the XML. Unlike an address, an alarm keeps no
 * side record in the cache and refers to no other ident.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Automation.Basics;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    /// Writes alarm idents into the debug block XML and rebuilds them from it, under the XML names
    /// defined here.
    /// </summary>
    internal class AlarmHelper : IdentHelperBase, IIdentHelper
    {
        public const string xmlElement = "Alarm";
        /// <summary>
        /// Type attribute
        /// </summary>
        public const string xmlType = "Type";
        /// <summary>
        /// Format Attribute
        /// </summary>
        public const string xmlFormat = "Format";
        /// <summary>
        /// Flags Attribute
        /// </summary>
        public const string xmlFormatFlags = "FormatFlags";
        public const string xmlValue = "Value";
        public AlarmHelper(IIdentManager identManager, IIdentDepository identDepository, IWorkingContext workingContext, IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache)
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {

        }

        // An alarm ident is a constant (the alarm's number) of the block's alarm parameter. The debug
        // information keeps it as that constant: its type, format and 32-bit value.

        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            // A non-constant ident gives null here and is reported as ArgumentNullException, the
            // same as a null argument.
            var alarm = identToCache as IConstant;
            if (alarm == null)
            {
                throw new ArgumentNullException(nameof(identToCache));
            }
            IConstant cachedAlarm = DepositAlarmConstant(alarm.Type.TypeClass, alarm.ConstantValue.DwordVal, alarm.ConstantFormat, alarm.FormatFlags);
            // Checks that depositing kept width, bit size, format and value; a mismatch throws
            // instead of returning a different alarm.
            if (!HasSameContent(alarm, cachedAlarm))
            {
                throw new DebugBlockIdentCacheException("Caching the IAlarm was not successfull.");
            }
            return cachedAlarm;
        }

        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            var alarm1 = ident1 as IConstant;
            var alarm2 = ident2 as IConstant;
            if (alarm1 == null || alarm2 == null)
            {
                return false;
            }
            // All six properties must match; the value is compared only as its 32-bit DwordVal.
            return alarm1.BitSize == alarm2.BitSize
                && alarm1.Width == alarm2.Width
                && alarm1.ConstantFormat == alarm2.ConstantFormat
                && alarm1.FormatFlags == alarm2.FormatFlags
                && alarm1.Type.TypeClass == alarm2.Type.TypeClass
                && alarm1.ConstantValue.DwordVal == alarm2.ConstantValue.DwordVal;
        }

        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }
            var alarm = ident as IConstant;
            if (alarm == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // The element carries no ref id besides its own, so nothing has to be written before
            // it.
            writer.WriteStartElement(xmlElement);
            WriteIdentXmlRefId(writer, refId);
            WriteOperandAttributes(writer, alarm);
            writer.WriteAttributeString(xmlType, alarm.Type.TypeClass.ToString());
            writer.WriteAttributeString(xmlFormat, alarm.ConstantFormat.ToString());
            // Format and flags are written as enum names, or as numbers where no name fits, and
            // Enum.Parse in ReadIdentXml accepts both.
            writer.WriteAttributeString(xmlFormatFlags, alarm.FormatFlags.ToString());
            // Invariant culture keeps the number free of culture-specific characters, matching the
            // invariant uint.TryParse on reading.
            writer.WriteAttributeString(xmlValue, alarm.ConstantValue.DwordVal.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            refId = ReadIdentXmlRefId(reader);

            TypeClass typeClass;
            string symbolicName;
            int absoluteStart;
            OperandWidth width;
            uint bitSize;
            // These values are only checked against the rebuilt alarm after deposit; the alarm
            // itself is built from the Type, Value, Format and FormatFlags attributes.
            ReadOperandAttributes(reader, out typeClass, out symbolicName, out absoluteStart, out width, out bitSize);

            TypeClass? type = OperandTypeParser.ParseOperandType(reader.GetAttribute(xmlType));
            uint value;
            // A missing or unparsable type or value, or a value outside the uint range such as -1,
            // throws DebugBlockIdentCacheException.
            if (!type.HasValue || !uint.TryParse(reader.GetAttribute(xmlValue), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new DebugBlockIdentCacheException("Can not read the alarm from xml.");
            }
            // Enum.Parse throws its own exceptions for a missing or unknown name, not
            // DebugBlockIdentCacheException.
            Format format = (Format)Enum.Parse(typeof(Format), reader.GetAttribute(xmlFormat));
            FormatFlags formatFlags = (FormatFlags)Enum.Parse(typeof(FormatFlags), reader.GetAttribute(xmlFormatFlags));

            IConstant alarm = DepositAlarmConstant(type.Value, value, format, formatFlags);
            CompareOperandAttributesThrowExceptionOnError(alarm, typeClass, width, bitSize);
            return alarm;
        }

        /// <summary>
        /// Shared by caching and reading, so both build an alarm from the same four values in the
        /// same way.
        /// </summary>
        private IConstant DepositAlarmConstant(TypeClass type, uint value, Format format, FormatFlags formatFlags)
        {
            IInitInfo initInfo = IdentManager.CreateInitInfo();
            initInfo.DataType = type;
            initInfo.DwordVal = value;
            initInfo.ConstantFormat = format;
            initInfo.ConstantFormatFlags = formatFlags;
            return IdentDepository.DepositConstant(null, initInfo, formatFlags);
        }
    }
}
