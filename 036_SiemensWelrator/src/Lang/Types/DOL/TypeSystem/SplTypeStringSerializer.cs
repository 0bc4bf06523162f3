using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// Writes a type as "rid:name" (the runtime id in decimal, the name as a DOL source gives it, as
    /// the ident manager's operand software types are written "Kind:rid:name") and reads it back: the
    /// runtime id's modifier tells a reference (its name starts with REF_TO) or an array (its
    /// dimensions are read from its name by 045's ArrayParser) from a type of its own.
    /// </summary>
    internal sealed class SplTypeStringSerializer : ISplTypeStringSerializer
    {
        const string ReferencePrefix = "REF_TO ";

        readonly SplTypeFactory m_TypeFactory;
        readonly ISplCommonTypes m_CommonTypes;

        internal SplTypeStringSerializer(SplTypeFactory typeFactory, ISplCommonTypes commonTypes)
        {
            m_TypeFactory = typeFactory;
            m_CommonTypes = commonTypes;
        }

        public string Serialize(ISplType type)
        {
            SplType splType = SplTypeFactory.Of(type);
            return splType.Rid.ToString(CultureInfo.InvariantCulture) + ":" + splType.Name;
        }

        /// <summary>Throws TypeSystemException for a text that is no written type.</summary>
        public ISplType Deserialize(string value)
        {
            int colon = value?.IndexOf(':') ?? -1;
            if (colon < 0 || !uint.TryParse(value.Substring(0, colon), NumberStyles.None, CultureInfo.InvariantCulture, out uint rid))
            {
                throw new TypeSystemException("Not a serialized type: '" + value + "'");
            }
            return Read(rid, value.Substring(colon + 1), value);
        }

        ISplType Read(uint ridValue, string name, string value)
        {
            if (ridValue == (uint)RId2.Undef)
            {
                // The reference to the undefined type keeps its id (see SplTypeFactory); its name tells it.
                return name.StartsWith(ReferencePrefix) ? m_TypeFactory.CreateReferenceType(m_CommonTypes.Undef) : m_CommonTypes.Undef;
            }
            var rid = new RId(ridValue);
            if (!rid.IsValid)
            {
                throw new TypeSystemException("Invalid runtime id " + ridValue + " in serialized type '" + value + "'");
            }
            switch (rid.Modifier)
            {
                case RidModifier.Reference:
                case RidModifier.ReferenceToArray:
                    if (!name.StartsWith(ReferencePrefix))
                    {
                        throw new TypeSystemException("A reference's name starts with " + ReferencePrefix + ": '" + value + "'");
                    }
                    return m_TypeFactory.CreateReferenceType(Read(rid.GetRIdOfReferencedType().Value, name.Substring(ReferencePrefix.Length), value));

                case RidModifier.Array:
                    string elementName = name;
                    ArrayDimension[] dimensions = ArrayParser.ParseArray(ref elementName, out string arrayPart);
                    if (dimensions == null)
                    {
                        throw new TypeSystemException("An array's name gives its dimensions: '" + value + "'");
                    }
                    return m_TypeFactory.CreateArrayType(
                        dimensions.Select(d => ReferenceEquals(d, ArrayDimension.DynamicArrayDimension) ? SplArrayType.Dynamic : new SplArrayDimension(d.LowerBound, d.UpperBound)).ToArray(),
                        Read(rid.GetRIdOfArrayElementType().Value, elementName.Trim(), value));

                case RidModifier.None:
                    return new SplType(rid.TypeClass, ridValue, name);

                default:
                    throw new TypeSystemException("The type system writes no type of runtime id " + ridValue + " (" + rid.Modifier + "): '" + value + "'");
            }
        }
    }
}
