/*
 * Holds one operand's software type as an enum value, a number and a type name. It converts that
 * type to and from the type system's TypeClass and ISplSwType, and reads and writes it as an
 * OperandSoftwareType XML element. GetXml omits every attribute still at its default and writes
 * nothing at all when all three are default, while SetXml only overwrites fields whose attribute
 * is present, so defaults survive a round trip. IsContentEqual compares the same three fields and
 * treats null and empty type names alike.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation;
using System;
using System.Globalization;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    internal class OperandSoftwareTypeV12_0
    {
        #region members
        private int m_Number;
        private string m_TypeName;
        /// <summary>
        /// Undef together with Number 0 and a null or empty TypeName is the empty state that
        /// IsEmpty tests.
        /// </summary>
        private DebugInformationOperandTypeV12_0 m_OperandType = DebugInformationOperandTypeV12_0.Undef;
        #endregion

        #region constructors

        /// <summary>
        /// constructor
        /// </summary>
        public OperandSoftwareTypeV12_0()
        {
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="operandSoftwareTypeV12_0"></param>
        public OperandSoftwareTypeV12_0(OperandSoftwareTypeV12_0 operandSoftwareTypeV12_0)
        {
            if (operandSoftwareTypeV12_0 == null) {
                throw new ArgumentNullException(nameof(operandSoftwareTypeV12_0));
            }
            m_Number = operandSoftwareTypeV12_0.m_Number;
            m_OperandType = operandSoftwareTypeV12_0.m_OperandType;
            // Strings are immutable, so sharing the reference keeps the copy independent of later
            // changes to the source.
            m_TypeName = operandSoftwareTypeV12_0.m_TypeName;
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="type">software type</param>
        /// <param name="number">number</param>
        /// <param name="typeName">type name</param>
        public OperandSoftwareTypeV12_0(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type,
            int number,
            string typeName)
        {
            SetOperandSoftwareType(type, number, typeName);
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets/sets operand type as debug information operand type
        /// </summary>
        public DebugInformationOperandTypeV12_0 Type {
            get { return m_OperandType; }
            set {
                m_OperandType = value;
            }
        }

        /// <summary>
        /// Gets/sets number
        /// </summary>
        public int Number {
            get { return m_Number; }
            set {
                m_Number = value;
            }
        }

        /// <summary>
        /// Gets/sets type name
        /// </summary>
        public string TypeName {
            get { return m_TypeName; }
            set {
                m_TypeName = value;
            }
        }
        #endregion

        /// <summary>
        /// function sets operand software type in new format
        /// </summary>
        /// <param name="type">type</param>
        /// <param name="number">number</param>
        /// <param name="typeName">type name</param>
        public void SetOperandSoftwareType(
            Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type,
            int number,
            string typeName)
        {
            // A new converter is created on each call; the enum value it returns is what GetXml
            // writes by name.
            Type = new DebugInformationOperandTypeConverterV12_0().ConvertOperandTypeToDebugInformationOperandType(type);
            Number = number;
            // An empty name is replaced with the text form of type, so a caller passing null still
            // gets a readable TypeName.
            if (string.IsNullOrEmpty(typeName)) {
                typeName = Siemens.Welrator.PlcLanguages.Public.BlockInterface.OperandTypeUtilites.AsString(type);
            }
            TypeName = typeName;
        }

        /// <summary>
        /// function returns the type of the operand
        /// </summary>
        /// <returns>ISplSwType</returns>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType GetOperandSoftwareType()
        {
            // Turns the stored enum back into a TypeClass with the same converter class that
            // SetOperandSoftwareType uses in the other direction.
            var type = ConvertToIndependent(Type);
            // Number is cast to UInt32; in an unchecked context a negative number wraps, for
            // example -1 becomes 4294967295.
            var typeInterface = Siemens.Welrator.Lang.API.TypeSystem.SplTypes.GetCompatibilityWrapperFactory()
                 .CreateType(type, (UInt32)Number, TypeName);
            return typeInterface;
        }

        /// <summary>
        /// function converts from new format to old format
        /// </summary>
        /// <param name="operandTypeV12"></param>
        public Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass ConvertToIndependent(DebugInformationOperandTypeV12_0 operandTypeV12)
        {
            var type = new DebugInformationOperandTypeConverterV12_0().ConvertDebugInformationOperandTypeToOperandType(operandTypeV12);
            return type;
        }

        /// <summary>
        /// Check wether the content of variable is empty.
        /// </summary>
        /// <returns>true is empty, otherwise false</returns>
        public bool IsEmpty()
        {
            // Any one non-default field makes the object non-empty; Number 0, Type Undef and
            // TypeName "" still count as empty.
            if ((m_Number != 0) || ((m_OperandType != DebugInformationOperandTypeV12_0.Undef)) || (!string.IsNullOrEmpty(m_TypeName))) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills the class with informations of the given xml reader.
        /// </summary>
        /// <param name="xmlContent">xml reader</param>
        public bool SetXml(XmlReader xmlContent)
        {
            if (xmlContent == null) {
                throw new ArgumentNullException(nameof(xmlContent));
            }
            if (xmlContent.NodeType != XmlNodeType.Element) {
                throw new ArgumentException("NodeType != Element");
            }
            if (xmlContent.Name != DebugInformationXmlStringsV12_0.xmlNodeOperandSoftwareType) {
                throw new ArgumentException("Name != FormatInfo");
            }

            string temp;

            // Each attribute is optional: when it is missing or empty the field keeps its current
            // value, so reading into a reused object can mix old and new values.
            temp = xmlContent.GetAttribute(DebugInformationXmlStringsV12_0.xmlAttributeType);
            if (!string.IsNullOrEmpty(temp)) {
                // Parsing ignores case, so "undef" matches Undef; a name not in the enum throws
                // ArgumentException.
                Type = (DebugInformationOperandTypeV12_0)Enum.Parse(typeof(DebugInformationOperandTypeV12_0), temp, true);
            }

            // Number is read with the same culture that GetXml uses to write it.
            temp = xmlContent.GetAttribute(DebugInformationXmlStringsV12_0.xmlAttributeNumber);
            if (!string.IsNullOrEmpty(temp)) {
                // Text that is not an integer throws FormatException.
                Number = int.Parse(temp, CultureInfo.CurrentCulture);
            }

            temp = xmlContent.GetAttribute(DebugInformationXmlStringsV12_0.xmlAttributeTypeName);
            if (!string.IsNullOrEmpty(temp)) {
                // Decodes the escaped form written by GetXml back into the plain type name.
                TypeName = XmlConvert.DecodeName(temp);
            }

            // Steps off the start tag to the next content node, skipping whitespace and comments,
            // so the caller continues from there.
            xmlContent.Read();
            xmlContent.MoveToContent();

            return true;
        }

        /// <summary>
        /// Writes the xml content of the class.
        /// </summary>
        /// <param name="xmlContent">xml writer</param>
        public bool GetXml(XmlWriter xmlContent)
        {
            if (xmlContent == null) {
                throw new ArgumentNullException(nameof(xmlContent));
            }
            // An empty object writes no element, so a reader that finds no OperandSoftwareType
            // element keeps the same defaults.
            if (IsEmpty()) {
                return true;
            }
            xmlContent.WriteStartElement(DebugInformationXmlStringsV12_0.xmlNodeOperandSoftwareType);

            // Each default value is left out; SetXml keeps the default for any missing attribute,
            // so nothing is lost on reading back.
            if (Type != DebugInformationOperandTypeV12_0.Undef) {
                xmlContent.WriteAttributeString(DebugInformationXmlStringsV12_0.xmlAttributeType, Type.ToString());
            }

            if (Number != 0) {
                // Written with the current culture, matching the int.Parse call in SetXml.
                xmlContent.WriteAttributeString(DebugInformationXmlStringsV12_0.xmlAttributeNumber, Number.ToString());
            }

            if (!string.IsNullOrEmpty(TypeName)) {
                xmlContent.WriteAttributeString(DebugInformationXmlStringsV12_0.xmlAttributeTypeName, PlcLanguages.XmlUtilities.XmlConvert.Instance.EncodeName(TypeName));
            }

            xmlContent.WriteEndElement();
            return true;
        }

        /// <summary>
        ///  Checks the xml content of the class.
        /// </summary>
        /// <param name="ost">operand software type</param>
        /// <returns>true, if both contents are equal</returns>
        public bool IsContentEqual(OperandSoftwareTypeV12_0 ost)
        {
            if (ost == null) {
                throw new ArgumentNullException(nameof(ost));
            }
            // Number and Type must match exactly before the names are compared.
            if ((Number != ost.Number) || (Type != ost.Type)) {
                return false;
            }

            // Null and empty names count as equal; if exactly one name is empty the objects
            // differ, so null against "Int" returns false.
            if (string.IsNullOrEmpty(TypeName) || string.IsNullOrEmpty(ost.TypeName)) {
                if (string.IsNullOrEmpty(TypeName) ^ string.IsNullOrEmpty(ost.TypeName)) {
                    return false;
                }
            }
            else {
                // This is a case-sensitive comparison under the invariant culture, so "Int" and
                // "INT" differ.
                if (String.Compare(TypeName, ost.TypeName, false, CultureInfo.InvariantCulture) != 0)
                    return false;
            }

            return true;
        }
    }
}
