using System.Linq;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.Types.DOL.TypeSystem
{
    /// <summary>
    /// Converts an operand's software type (type class, runtime id, name) into a type of the type
    /// system, by its runtime id: a type of its own keeps class, id and name; a reference converts
    /// the type it refers to; an array takes its dimensions from the member's type data where a
    /// member is given, else from its name (Array[..] of ..). Null where the id names no type (the
    /// undefined type, an id that doesn't decode) or an array's dimensions are not known.
    /// </summary>
    internal sealed class SplTypeConverter : ISplTypeConverter
    {
        const string ReferencePrefix = "REF_TO ";

        readonly SplTypeFactory m_TypeFactory;

        internal SplTypeConverter(SplTypeFactory typeFactory)
        {
            m_TypeFactory = typeFactory;
        }

        public ISplType TryConvert(ISplSwType legacySplType, IMember member = null)
        {
            if (legacySplType == null)
            {
                return null;
            }
            if (legacySplType is ISplType splType)
            {
                return splType;
            }
            return Convert(legacySplType.TypeClass, legacySplType.Rid, legacySplType.Name, member?.TypeData);
        }

        ISplType Convert(TypeClass typeClass, uint ridValue, string name, ITypeData typeData)
        {
            var rid = new RId(ridValue);
            if (typeClass == TypeClass.Undef || !rid.IsValid)
            {
                return null;
            }
            switch (rid.Modifier)
            {
                case RidModifier.None:
                    return new SplType(typeClass, ridValue, name);

                case RidModifier.Reference:
                case RidModifier.ReferenceToArray:
                    RId referenced = rid.GetRIdOfReferencedType().Value;
                    string referencedName = name != null && name.StartsWith(ReferencePrefix) ? name.Substring(ReferencePrefix.Length) : name;
                    ISplType referencedType = Convert(referenced.Modifier == RidModifier.Array ? TypeClass.Array : referenced.TypeClass, referenced, referencedName, typeData);
                    return referencedType == null ? null : m_TypeFactory.CreateReferenceType(referencedType);

                case RidModifier.Array:
                    RId element = rid.GetRIdOfArrayElementType().Value;
                    SplArrayDimension[] dimensions;
                    string elementName;
                    if (typeData != null && typeData.IsArray)
                    {
                        dimensions = typeData.ArrayDimensions.Select(d => new SplArrayDimension(d.LowerBound, d.UpperBound)).ToArray();
                        elementName = typeData.ElementType?.DisplayName;
                    }
                    else
                    {
                        elementName = name ?? string.Empty;
                        ArrayDimension[] parsed = ArrayParser.ParseArray(ref elementName, out string arrayPart);
                        if (parsed == null)
                        {
                            return null;
                        }
                        dimensions = parsed.Select(d => ReferenceEquals(d, ArrayDimension.DynamicArrayDimension) ? SplArrayType.Dynamic : new SplArrayDimension(d.LowerBound, d.UpperBound)).ToArray();
                    }
                    ISplType elementType = Convert(element.TypeClass, element, elementName?.Trim() ?? element.TypeClass.AsString(), typeData?.ElementType);
                    return elementType == null ? null : m_TypeFactory.CreateArrayType(dimensions, elementType);

                default:
                    return null;
            }
        }
    }
}
