/*
 * Describes one type an operand can have: its operand class, display name and element name. It is
 * built either from an operand class and name with an optional external object, or from type data
 * whose external object is fetched on first access and then cached. Equality uses the operand
 * class and a case-insensitive name, while hashing and ordering use the operand class alone.
 */
using System;
using System.Diagnostics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface
{


    [DebuggerDisplay("{TypeName} operand={OperandType}")]
    sealed class SupportedType : ISupportedType
    {
        /// <summary>
        /// Stays null when the first constructor is used, so ExternalObject then returns only the
        /// object passed in.
        /// </summary>
        readonly ITypeData m_TypeData;
        ICoreObject m_ExternalObject;

        #region Constructors

        public SupportedType(TypeClass op, string name, ICoreObject externalObject = null)
        {
            OperandType = op;
            TypeName = name;
            ElementTypeName = TypeName;
            m_ExternalObject = externalObject;
        }

        public SupportedType(ITypeData typeData)
        {
            m_TypeData = typeData;
            OperandType = typeData.OperandType;
            TypeName = typeData.DisplayName;
            // For an array, the element type's name is used, so an element named Int gives INT.
            // Only this constructor upper-cases; the other keeps the name as given.
            ElementTypeName = (typeData.IsArray ? typeData.ElementType.DisplayName : TypeName).ToUpperInvariant();
        }

        #endregion

        #region Implementation of ISupportedType

        public ICoreObject ExternalObject
        {
            get
            {
                // If GetExternalType returns null, the lookup is repeated on every later get.
                if (m_ExternalObject == null && m_TypeData != null)
                {
                    m_ExternalObject = m_TypeData.GetExternalType();
                }
                return m_ExternalObject;
            }
        }

        public TypeClass OperandType { get; }

        /// <summary>
        /// Changing the name alters equality but not the hash code.
        /// </summary>
        public string TypeName { get; set; }

        public string ElementTypeName { get; }


        #region Implementation for IEquatable<ISupportedType>

        public bool Equals(ISupportedType other)
        {
            if (other == null)
            {
                return false;
            }
            if (OperandType != other.OperandType)
            {
                return false;
            }
            if ((TypeName == null) != (other.TypeName == null))
            {
                // One is null the other not
                return false;
            }
            // Two null names count as equal.
            return TypeName == null || TypeName.Equals(other.TypeName, StringComparison.InvariantCultureIgnoreCase);
        }

        #endregion

        #region Implementation for IComparable<ISupportedType>

        public int CompareTo(ISupportedType other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            // Names are ignored, so unequal instances of the same operand class compare as 0.
            return OperandType.CompareTo(other.OperandType);
        }

        #endregion

        public override bool Equals(object obj)
        {
            return Equals(obj as ISupportedType);
        }

        public static bool operator ==(SupportedType x, SupportedType y)
        {
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
            {
                // If both are null (Operator== has been used)
                return true;
            }
            else if (ReferenceEquals(x, null))
            {
                // If x is null
                return false;
            }
            // Equals handles a null y, so x non-null and y null gives false.
            return x.Equals(y);
        }

        public static bool operator !=(SupportedType x, SupportedType y)
        {
            return !(x == y);
        }

        public override int GetHashCode()
        {
            return OperandType.GetHashCode();
        }

        #endregion

    }

} // namespace
