/*
 * Value type describing a data type as a type class, a failsafe kind and optional array bounds,
 * where any instance with non-null bounds counts as an array. The public constructor always yields
 * the standard failsafe kind, while the private failsafe-only constructor fixes the type class at
 * Undef and rejects the standard kind. Equality and hashing both combine all three parts, with
 * bounds compared element by element in order. Static fields provide common scalar types and array
 * counterparts that all share the default bounds list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    [System.Diagnostics.DebuggerDisplay("{(IsArray ? \"Array of \": \"\") + FailsafeDataType.ToString() + \", \" + OperandType.ToString()}")]
    internal struct DataType
    {
        /// <summary>
        /// Passing no bounds gives a scalar; even an empty bounds sequence makes the type an array.
        /// </summary>
        public DataType(TypeClass operandType, IEnumerable<ArrayBounds> arrayBounds = null)
            : this(operandType, FailsafeDataType.StandardOperandType, arrayBounds)
        {
        }

        private DataType(FailsafeDataType dataType, IEnumerable<ArrayBounds> arrayBounds = null)
            : this(TypeClass.Undef, dataType, arrayBounds)
        {
            // The standard kind is reachable only through the public constructor, so this path
            // accepts other kinds such as Call.
            if (dataType == FailsafeDataType.StandardOperandType)
                throw new ArgumentOutOfRangeException(nameof(dataType));
        }

        private DataType(TypeClass operandType, FailsafeDataType dataType, IEnumerable<ArrayBounds> arrayBounds)
        {
            OperandType = operandType;
            m_FailsafeDataType = dataType;
            m_ArrayBounds = arrayBounds;
        }

        public bool IsArray => m_ArrayBounds != null;

        public IEnumerable<ArrayBounds> ArrayBounds
        {
            get
            {
                // A scalar throws here instead of returning null, so check IsArray first.
                if (!IsArray)
                {
                    throw new InvalidOperationException("This data type is no array!");
                }

                return m_ArrayBounds;
            }
        }

        public TypeClass OperandType { get; private set; }

        public override bool Equals(object obj)
        {
            // Null or any non-DataType object compares unequal.
            if (!(obj is DataType))
                return false;

            var other = (DataType) obj;

            return CompareArrayBounds(other.m_ArrayBounds) && other.OperandType == OperandType && other.m_FailsafeDataType == m_FailsafeDataType;
        }

        public override int GetHashCode()
        {
            // Equal values give equal hashes because Equals compares the same three parts; the
            // bounds part sums element hashes, so reordered bounds can share a hash while
            // comparing unequal.
            return GetHashCodeForArrayBounds() * 1009 + OperandType.GetHashCode() * 1087 + m_FailsafeDataType.GetHashCode() * 1124;
        }

        private int GetHashCodeForArrayBounds()
        {
            // Scalar and empty-array types both keep this seed, so they hash alike though Equals
            // tells them apart.
            var hashCode = 1234567;

            if (m_ArrayBounds != null)
            {
                foreach (var bounds in m_ArrayBounds)
                {
                    hashCode += bounds.GetHashCode() * 7;
                }
            }

            return hashCode;
        }

        private bool CompareArrayBounds(IEnumerable<ArrayBounds> arrayBounds)
        {
            if (arrayBounds == null)
            {
                return m_ArrayBounds == null;
            }

            if (m_ArrayBounds == null)
            {
                return false;
            }

            // Converting the argument once avoids enumerating a lazy sequence several times; the
            // stored bounds are still read through Count() and ElementAt, which use the count and
            // indexer for lists and arrays.
            var bounds = arrayBounds as ArrayBounds[] ?? arrayBounds.ToArray();
            if (m_ArrayBounds.Count() != bounds.Count())
            {
                return false;
            }

            // Comparison is positional: bounds (0,0),(1,2) and (1,2),(0,0) are unequal.
            for (var i = 0; i < m_ArrayBounds.Count(); i++)
            {
                if (!m_ArrayBounds.ElementAt(i).Equals(bounds.ElementAt(i)))
                {
                    return false;
                }
            }

            return true;
        }

        private static DataType ArrayOf(DataType type)
        {
            // Only the type class is kept, so the result has the standard failsafe kind and the
            // default bounds; ArrayOf(Bool) gives the Bool type class with one ArrayBounds(0, 0).
            return new DataType(type.OperandType, DefaultArrayBounds);
        }

        /// <summary>
        /// Declared before the type fields because static initializers run in textual order; placed
        /// after them, ArrayOf would receive null and the array fields would be scalars.
        /// </summary>
        public static readonly IEnumerable<ArrayBounds> DefaultArrayBounds = new List<ArrayBounds> {new ArrayBounds(0, 0)};

        public static readonly DataType Bool = new DataType(TypeClass.Bool);
        /// <summary>
        /// Depends on Bool being initialized above; moving this line earlier would copy the still
        /// zero-initialized Bool field.
        /// </summary>
        public static readonly DataType ArrayOfBool = ArrayOf(Bool);

        public static readonly DataType Byte = new DataType(TypeClass.Byte);
        public static readonly DataType ArrayOfByte = ArrayOf(Byte);

        public static readonly DataType Int = new DataType(TypeClass.Int);
        public static readonly DataType ArrayOfInt = ArrayOf(Int);

        public static readonly DataType DInt = new DataType(TypeClass.DInt);
        public static readonly DataType ArrayOfDInt = ArrayOf(DInt);

        public static readonly DataType F48INT = new DataType(TypeClass.F48INT);
        public static readonly DataType ArrayOfF48INT = ArrayOf(F48INT);

        public static readonly DataType UInt = new DataType(TypeClass.UInt);
        public static readonly DataType ArrayOfUInt = ArrayOf(UInt);

        public static readonly DataType UDInt = new DataType(TypeClass.UDInt);
        public static readonly DataType ArrayOfUDInt = ArrayOf(UDInt);

        public static readonly DataType LInt = new DataType(TypeClass.LInt);
        public static readonly DataType ArrayOfLInt = ArrayOf(LInt);

        public static readonly DataType Real = new DataType(TypeClass.Real);
        public static readonly DataType ArrayOfReal = ArrayOf(Real);

        public static readonly DataType Word = new DataType(TypeClass.Word);
        public static readonly DataType ArrayOfWord = ArrayOf(Word);

        public static readonly DataType DWord = new DataType(TypeClass.DWord);
        public static readonly DataType ArrayOfDWord = ArrayOf(DWord);

        public static readonly DataType LWord = new DataType(TypeClass.LWord);
        public static readonly DataType ArrayOfLWord = ArrayOf(LWord);

        public static readonly DataType Char = new DataType(TypeClass.Char);
        public static readonly DataType ArrayOfChar = ArrayOf(Char);

        public static readonly DataType Time = new DataType(TypeClass.Time);
        public static readonly DataType ArrayOfTime = ArrayOf(Time);

        public static readonly DataType Date = new DataType(TypeClass.Date);
        public static readonly DataType ArrayOfDate = ArrayOf(Date);

        public static readonly DataType Dtl = new DataType(TypeClass.Dtl);
        public static readonly DataType ArrayOfDtl = ArrayOf(Dtl);

        public static readonly DataType TimeOfDay = new DataType(TypeClass.TimeOfDay);
        public static readonly DataType ArrayOfTimeOfDay = ArrayOf(TimeOfDay);

        public static readonly DataType String = new DataType(TypeClass.String);
        public static readonly DataType ArrayOfString = ArrayOf(String);

        public static readonly DataType Variant = new DataType(TypeClass.Variant);
        public static readonly DataType ArrayOfVariant = ArrayOf(Variant);

        public static readonly DataType Struct = new DataType(TypeClass.Struct);
        public static readonly DataType ArrayOfStruct = ArrayOf(Struct);

        public static readonly DataType MultiFb = new DataType(TypeClass.MultiFb);

        public static readonly DataType Void = new DataType(TypeClass.Void);
        /// <summary>
        /// Built directly with the default bounds, which gives the same value ArrayOf(Void) would.
        /// </summary>
        public static readonly DataType ArrayOfVoid = new DataType(TypeClass.Void, DefaultArrayBounds);

        public static readonly DataType Undef = new DataType(TypeClass.Undef);
        public static readonly DataType ArrayOfUndef = new DataType(TypeClass.Undef, DefaultArrayBounds);

        public static readonly DataType Block_SDT = new DataType(TypeClass.Block_SDT);

        /// <summary>
        /// The only field built with the failsafe-only constructor, so its type class is Undef and
        /// it differs from Undef only in failsafe kind.
        /// </summary>
        public static readonly DataType Call = new DataType(FailsafeDataType.Call);

        /// <summary>
        /// StandardOperandType for every instance built through the public constructor.
        /// </summary>
        private readonly FailsafeDataType m_FailsafeDataType;

        private readonly IEnumerable<ArrayBounds> m_ArrayBounds;
    }
}
