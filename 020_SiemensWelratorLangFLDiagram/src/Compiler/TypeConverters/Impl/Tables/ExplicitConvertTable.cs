using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Converters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables
{
    /// <summary>
    /// Defines the explicit convert table between the IEC data types.
    /// </summary>
    internal static partial class ExplicitConvertTable
    {
        /// <summary>
        /// One day in nanoseconds: 24 h × 3600 s × 1,000,000,000 ns = 86,400,000,000,000. The L
        /// suffix keeps the literal a 64-bit long, since this value does not fit in an int.
        /// </summary>
        private static long DayInNanoSeconds => 86400000000000L;

        /// <summary>
        /// One day in milliseconds: 24 h × 3600 s × 1000 ms = 86,400,000, which is 18 shown above
        /// divided by 1,000,000. The two constants must stay consistent with each other.
        /// </summary>
        private static long DayInMilliSeconds => 86400000L;

        private static readonly IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>
            s_ConvertersByTypes = new Dictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>
            {
                {
                    TypeClass.BOOL, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.DWORD, new ConvertiblePairFactory(new BoolToIntConverter(TypeClass.DWORD))},
                        {TypeClass.INT, new ConvertiblePairFactory(new BoolToIntConverter(TypeClass.INT))}
                    }
                },
                {
                    TypeClass.WORD, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BOOL, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.DWORD, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.INT, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.S5TIME, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.STRING, new ConvertiblePairFactory(new CommonBitConverter())},
                    }
                },
                {
                    TypeClass.DWORD, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BOOL, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.WORD, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.DINT, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.REAL, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.STRING, new ConvertiblePairFactory(new CommonBitConverter())},
                    }
                },
                {
                    TypeClass.INT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BCD16, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.BOOL, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.WORD, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.S5TIME, new ConvertiblePairFactory(new CommonBitConverter())}
                    }
                },
                {
                    TypeClass.DINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BCD32, new ConvertiblePairFactory(new CommonBitConverter())},
                        {TypeClass.DWORD, new ConvertiblePairFactory(new CommonBitConverter())},
                    }
                },
                {
                    TypeClass.BYTE, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.TIME_OF_DAY, new ConvertiblePairFactory(new ByteToTimeOfDayConverter())},
                    }
                },
                {
                    TypeClass.TIME_OF_DAY, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.DWORD, new ConvertiblePairFactory(new TimeOfDayToDWordConverter())},
                        {TypeClass.LTIME, new ConvertiblePairFactory(new TimeOfDayToLTimeConverter())},
                    }
                },
                {
                    TypeClass.INT16, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.INT32, new ConvertiblePairFactory(new Int16ToInt32Converter())},
                        {TypeClass.INT64, new ConvertiblePairFactory(new Int16ToInt64Converter())}
                    }
                },
                {
                    TypeClass.INT8, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.INT16, new ConvertiblePairFactory(new Int8ToInt16Converter())},
                        {TypeClass.UINT64, new ConvertiblePairFactory(new Int8ToInt64Converter())}, 
                        {TypeClass.INT64, new ConvertiblePairFactory(new Int8ToInt64Converter())}, 
                    }
                },
                {
                    TypeClass.UDINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.UINT8, new ConvertiblePairFactory(new NotTruncatingConverter(TypeClass.UDINT, TypeClass.UINT8))},
                        {TypeClass.USINT, new ConvertiblePairFactory(new NotTruncatingConverter(TypeClass.UDINT, TypeClass.USINT))},
                        {TypeClass.WORD, new ConvertiblePairFactory(new NotTruncatingConverter(TypeClass.UDINT, TypeClass.WORD))}
                    }
                },
                {
                    TypeClass.UINT8, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.UINT64, new ConvertiblePairFactory(new UInt8ToUInt64Converter())},
                    }
                },
                {
                    TypeClass.LINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.DATE_AND_TIME, new ConvertiblePairFactory(new LIntToDateAndTimeConverter())},
                    }
                },
                {
                    TypeClass.INT32, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.INT64, new ConvertiblePairFactory(new Int32ToInt64Converter())}
                    }
                },
                {
                    TypeClass.UINT16, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.UINT64, new ConvertiblePairFactory(new UInt16ToUInt64Converter())},
                        {TypeClass.UINT32, new ConvertiblePairFactory(new UInt16ToUInt32Converter())},
                    }
                },
                {
                    TypeClass.DATE_AND_TIME, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LINT, new ConvertiblePairFactory(new DateAndTimeToLIntConverter())}, 
                        {TypeClass.LTIME, new ConvertiblePairFactory(new DateAndTimeToLTimeConverter())},
                        {TypeClass.LDATE_AND_TIME, new ConvertiblePairFactory(new DateAndTimeToLDateAndTimeConverter())}
                    }
                },
                {
                    TypeClass.LDATE_AND_TIME, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LDATE, new ConvertiblePairFactory(new LDateAndTimeToLDateConverter())},
                        {TypeClass.LTIME_OF_DAY, new ConvertiblePairFactory(new LDateAndTimeToLTimeOfDayConverter())}
                    }
                },
                {
                    TypeClass.DATE, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LDATE, new ConvertiblePairFactory(new DateToLDateConverter())}
                    }
                },
                {
                    TypeClass.LDATE, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, new ConvertiblePairFactory(new LDateToLTimeConverter())},
                        {TypeClass.DATE, new ConvertiblePairFactory(new TruncatingConverter())},
                    }
                },
                {
                    TypeClass.LTIME_OF_DAY,
                    new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, new ConvertiblePairFactory(new LTimeOfDayToLTimeConverter())},
                        {TypeClass.TIME_OF_DAY, new ConvertiblePairFactory(new TruncatingConverter())},
                    }
                },
                {
                    TypeClass.ULINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, new ConvertiblePairFactory(new TruncatingConverter())},
                    }
                },
                {
                    TypeClass.S5TIME,
                    new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.TIME, new ConvertiblePairFactory(new S5TimeToTimeConverter(), true)},
                    }
                },
                {
                    TypeClass.TIME, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, new ConvertiblePairFactory(new TruncatingConverter())},
                        {TypeClass.S5TIME, new ConvertiblePairFactory(new TimeToS5TimeConverter())},
                    }
                }
            };

        /// <summary>
        /// Gets the explicit convert table.
        /// </summary>
        public static IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetTable()
        {
            // Returns the shared static instance rather than a copy, and both the outer and inner
            // dictionaries can be written to. A caller that adds or removes entries changes the
            // table for every later lookup in the process. It is built once when the class is
            // first used, so repeated calls cost nothing.
            return s_ConvertersByTypes;
        }
    }
}
