/*
 * Builds, once when the type is first used, a static two-level lookup that maps a source type
 * class to a target type class to a factory for one explicit conversion. Each cell is made by
 * Pair, which wraps a constructor call so that nothing is built until a caller invokes the factory
 * with its ident info and ident factory. Each invocation then creates a fresh
 * ConvertiblePairDependency and passes it, with the two type classes, to one of FromBoolPair,
 * MoveCastPair, TODPair, ConvertCanFailPair or ConvertCannotFailPair. The two day-length constants
 * are passed only to the TODPair cells, and GetTable hands out the one shared dictionary.
 */
using System.Collections.Generic;
using System;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Tables
{
    /// <summary>
    /// Defines the explicit convert table between the IEC data types.
    /// </summary>
    internal static partial class ExplicitConvertTable
    {
        /// <summary>
        /// The number of nanoseconds in a day: 24 * 60 * 60 = 86,400 seconds, times 1,000,000,000
        /// gives 86,400,000,000,000. That is far above the Int32 maximum of 2,147,483,647, so the L
        /// suffix and the long type are required. The property is recomputed on each access but
        /// always yields this constant, and only the LDATE_AND_TIME to LTIME_OF_DAY cell passes it
        /// to TODPair.
        /// </summary>
        private static long DayInNanoSeconds => 86400000000000L;

        /// <summary>
        /// The number of milliseconds in a day: 86,400 seconds times 1,000 gives 86,400,000. This
        /// value would fit in an int but is kept as long to match the other day constant. Only the
        /// BYTE to TIME_OF_DAY cell passes it to TODPair.
        /// </summary>
        private static long DayInMilliSeconds => 86400000L;

        /// <summary>
        /// The factory of one table cell: each call gives the pair <paramref name="createPair"/> makes
        /// on a new dependency container of the caller's ident services.
        /// </summary>
        private static ConvertiblePairFactory Pair(Func<IConvertiblePairDependency, IConvertiblePair> createPair)
        {
            // The returned lambda captures createPair, so building the table only stores closures
            // and runs no pair constructor. Each later call to the factory creates a new
            // dependency and a new pair. As a result, two lookups of the same cell, even with the
            // same ident services, never share a dependency or pair instance.
            return (identInfo, identFactoryEx) => createPair(new ConvertiblePairDependency(identInfo, identFactoryEx));
        }

        /// <summary>
        /// The outer key is the source type and the inner key is the target type, so every entry is
        /// one direction only. For example, looking up DWORD and then REAL gives a MoveCastPair
        /// factory, but REAL has no outer entry at all, so the reverse lookup finds nothing.
        /// Likewise TIME to S5TIME uses ConvertCanFailPair while S5TIME to TIME uses
        /// ConvertCannotFailPair, so each direction must be added and edited on its own. The
        /// Dictionary indexer throws KeyNotFoundException for an absent source or target, so
        /// lookups for pairs that may be missing need TryGetValue. The collection initializers call
        /// Add, so a repeated key in either level throws during type initialization and makes the
        /// whole class unusable. When adding a cell, keep the two TypeClass arguments passed to the
        /// pair constructor equal to the outer and inner keys, because nothing in this code checks
        /// that they match.
        /// </summary>
        private static readonly IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>
            s_ConvertersByTypes = new Dictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>>
            {
                {
                    TypeClass.BOOL, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.DWORD, Pair(d => new FromBoolPair(d, TypeClass.BOOL, TypeClass.DWORD))},
                        {TypeClass.INT, Pair(d => new FromBoolPair(d, TypeClass.BOOL, TypeClass.INT))}
                    }
                },
                {
                    TypeClass.WORD, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BOOL, Pair(d => new MoveCastPair(d, TypeClass.WORD, TypeClass.BOOL))},
                        {TypeClass.DWORD, Pair(d => new MoveCastPair(d, TypeClass.WORD, TypeClass.DWORD))},
                        {TypeClass.INT, Pair(d => new MoveCastPair(d, TypeClass.WORD, TypeClass.INT))},
                        {TypeClass.S5TIME, Pair(d => new MoveCastPair(d, TypeClass.WORD, TypeClass.S5TIME))},
                        {TypeClass.STRING, Pair(d => new MoveCastPair(d, TypeClass.WORD, TypeClass.STRING))},
                    }
                },
                {
                    TypeClass.DWORD, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BOOL, Pair(d => new MoveCastPair(d, TypeClass.DWORD, TypeClass.BOOL))},
                        {TypeClass.WORD, Pair(d => new MoveCastPair(d, TypeClass.DWORD, TypeClass.WORD))},
                        {TypeClass.DINT, Pair(d => new MoveCastPair(d, TypeClass.DWORD, TypeClass.DINT))},
                        {TypeClass.REAL, Pair(d => new MoveCastPair(d, TypeClass.DWORD, TypeClass.REAL))},
                        {TypeClass.STRING, Pair(d => new MoveCastPair(d, TypeClass.DWORD, TypeClass.STRING))},
                    }
                },
                {
                    TypeClass.INT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BCD16, Pair(d => new MoveCastPair(d, TypeClass.INT, TypeClass.BCD16))},
                        {TypeClass.BOOL, Pair(d => new MoveCastPair(d, TypeClass.INT, TypeClass.BOOL))},
                        {TypeClass.WORD, Pair(d => new MoveCastPair(d, TypeClass.INT, TypeClass.WORD))},
                        {TypeClass.S5TIME, Pair(d => new MoveCastPair(d, TypeClass.INT, TypeClass.S5TIME))}
                    }
                },
                {
                    TypeClass.DINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.BCD32, Pair(d => new MoveCastPair(d, TypeClass.DINT, TypeClass.BCD32))},
                        {TypeClass.DWORD, Pair(d => new MoveCastPair(d, TypeClass.DINT, TypeClass.DWORD))},
                    }
                },
                {
                    TypeClass.BYTE, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.TIME_OF_DAY, Pair(d => new TODPair(d, TypeClass.BYTE, TypeClass.TIME_OF_DAY, DayInMilliSeconds))},
                    }
                },
                {
                    TypeClass.TIME_OF_DAY, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.DWORD, Pair(d => new ConvertCannotFailPair(d, TypeClass.TIME_OF_DAY, TypeClass.DWORD))},
                        {TypeClass.LTIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.TIME_OF_DAY, TypeClass.LTIME))},
                    }
                },
                {
                    TypeClass.INT16, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.INT32, Pair(d => new ConvertCannotFailPair(d, TypeClass.INT16, TypeClass.INT32))},
                        {TypeClass.INT64, Pair(d => new ConvertCannotFailPair(d, TypeClass.INT16, TypeClass.INT64))}
                    }
                },
                {
                    TypeClass.INT8, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.INT16, Pair(d => new ConvertCannotFailPair(d, TypeClass.INT8, TypeClass.INT16))},
                        {TypeClass.UINT64, Pair(d => new ConvertCannotFailPair(d, TypeClass.INT8, TypeClass.UINT64))}, 
                        {TypeClass.INT64, Pair(d => new ConvertCannotFailPair(d, TypeClass.INT8, TypeClass.INT64))}, 
                    }
                },
                {
                    TypeClass.UDINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.UINT8, Pair(d => new ConvertCanFailPair(d, TypeClass.UDINT, TypeClass.UINT8))},
                        {TypeClass.USINT, Pair(d => new ConvertCanFailPair(d, TypeClass.UDINT, TypeClass.USINT))},
                        {TypeClass.WORD, Pair(d => new ConvertCanFailPair(d, TypeClass.UDINT, TypeClass.WORD))}
                    }
                },
                {
                    TypeClass.UINT8, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.UINT64, Pair(d => new ConvertCannotFailPair(d, TypeClass.UINT8, TypeClass.UINT64))},
                    }
                },
                {
                    TypeClass.LINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.DATE_AND_TIME, Pair(d => new ConvertCanFailPair(d, TypeClass.LINT, TypeClass.DATE_AND_TIME))},
                    }
                },
                {
                    TypeClass.INT32, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.INT64, Pair(d => new ConvertCannotFailPair(d, TypeClass.INT32, TypeClass.INT64))}
                    }
                },
                {
                    TypeClass.UINT16, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.UINT64, Pair(d => new ConvertCannotFailPair(d, TypeClass.UINT16, TypeClass.UINT64))},
                        {TypeClass.UINT32, Pair(d => new ConvertCannotFailPair(d, TypeClass.UINT16, TypeClass.UINT32))},
                    }
                },
                {
                    TypeClass.DATE_AND_TIME, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LINT, Pair(d => new ConvertCannotFailPair(d, TypeClass.DATE_AND_TIME, TypeClass.LINT))}, 
                        {TypeClass.LTIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.DATE_AND_TIME, TypeClass.LTIME))},
                        {TypeClass.LDATE_AND_TIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.DATE_AND_TIME, TypeClass.LDATE_AND_TIME))}
                    }
                },
                {
                    TypeClass.LDATE_AND_TIME, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LDATE, Pair(d => new ConvertCannotFailPair(d, TypeClass.LDATE_AND_TIME, TypeClass.LDATE))},
                        {TypeClass.LTIME_OF_DAY, Pair(d => new TODPair(d, TypeClass.LDATE_AND_TIME, TypeClass.LTIME_OF_DAY, DayInNanoSeconds))}
                    }
                },
                {
                    TypeClass.DATE, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LDATE, Pair(d => new ConvertCannotFailPair(d, TypeClass.DATE, TypeClass.LDATE))}
                    }
                },
                {
                    TypeClass.LDATE, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.LDATE, TypeClass.LTIME))},
                        {TypeClass.DATE, Pair(d => new ConvertCannotFailPair(d, TypeClass.LDATE, TypeClass.DATE))},
                    }
                },
                {
                    TypeClass.LTIME_OF_DAY,
                    new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.LTIME_OF_DAY, TypeClass.LTIME))},
                        {TypeClass.TIME_OF_DAY, Pair(d => new ConvertCannotFailPair(d, TypeClass.LTIME_OF_DAY, TypeClass.TIME_OF_DAY))},
                    }
                },
                {
                    TypeClass.ULINT, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.ULINT, TypeClass.LTIME))},
                    }
                },
                {
                    TypeClass.S5TIME,
                    new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        // The other version's cell factory took a second argument (true) here; this version's has none.
                        {TypeClass.TIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.S5TIME, TypeClass.TIME))},
                    }
                },
                {
                    TypeClass.TIME, new Dictionary<TypeClass, ConvertiblePairFactory>
                    {
                        {TypeClass.LTIME, Pair(d => new ConvertCannotFailPair(d, TypeClass.TIME, TypeClass.LTIME))},
                        {TypeClass.S5TIME, Pair(d => new ConvertCanFailPair(d, TypeClass.TIME, TypeClass.S5TIME))},
                    }
                }
            };

        /// <summary>
        /// Gets the explicit convert table.
        /// </summary>
        public static IDictionary<TypeClass, IDictionary<TypeClass, ConvertiblePairFactory>> GetTable()
        {
            // Returns the same dictionary instance on every call, not a copy, and the declared
            // type is the mutable IDictionary. Any entry a caller adds or removes is therefore
            // seen by every later lookup through this method.
            return s_ConvertersByTypes;
        }
    }
}
