/*
 * Answers, for a source and a destination TypeClass, whether an implicit conversion is offered,
 * whether it can fail at run time, and how to emit it later through an IInstructionGenerator.
 * Instances come only from the LadImplicitValueConvert factory, which rejects a null generator.
 * Check looks the ordered type pair up in a cast table of ConvertiblePair cells. That table is
 * built once, on first use and under a static lock, and is then kept in a static field that every
 * instance shares. The static builder fills it from a fixed list of entries, each naming a pair
 * class and the types that pair works on.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.PairConverters;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ValueConvert.Impl
{
    /// <summary>
    /// Each instance binds one instruction generator, while the cast table is static and shared.
    /// The constructor is private and its only shown call is in the factory, so every instance
    /// holds a non-null generator. For that reason nothing below checks m_InstructionGenerator
    /// again before dereferencing it.
    /// </summary>
    internal class ValueConvert : IValueConvert
    {
        #region fields

        /// <summary>
        /// The generator has two uses. Check hands it to every ConvertAction it creates so that
        /// action can emit instructions. The first table build reads its IdentInfo and
        /// IdentManager.IdentFactory to make the dependency that all pairs share. It is set once in
        /// the constructor and is readonly afterwards.
        /// </summary>
        private readonly IInstructionGenerator m_InstructionGenerator;
        /// <summary>
        /// The table is built lazily and shared by all instances. It stays null until the first
        /// read of ImplicitConvertCastTable and is never replaced after a successful build. Its
        /// pairs therefore keep the dependency made from the generator of whichever instance
        /// triggered that build, and instances created later reuse those same pairs. Read and
        /// assign it only inside lock (m_Lock).
        /// </summary>
        private static CastTable<ConvertiblePair> m_ImplicitConvertCastTable;

        #endregion

        /// <summary>
        /// Private so that creation goes through LadImplicitValueConvert, which performs the null
        /// check. The constructor stores the argument without checking it.
        /// </summary>
        private ValueConvert(IInstructionGenerator instructionGenerator)
        {
            // No other work happens here; the table is not touched until Check runs, so creating
            // many instances costs one small allocation each.
            m_InstructionGenerator = instructionGenerator;
        }

        /// <summary>
        /// Forwarded to the generator on each read rather than cached, so it always reflects the
        /// generator's current IdentInfo. It is read only when the shared table is built for the
        /// first time, through the instance overload of
        /// GetCastXlsImplicitConversionImplementationTable, and never from Check.
        /// </summary>
        private IIdentInfo IdentInfo
        {
            get { return m_InstructionGenerator.IdentInfo; }
        }

        /// <summary>
        /// The only shown way to obtain an instance. Each call returns a new object bound to the
        /// given generator. All such objects share the one static cast table, so calling the
        /// factory repeatedly does not rebuild or replace the table.
        /// </summary>
        public static ValueConvert LadImplicitValueConvert(IInstructionGenerator instructionGenerator)
        {
            // Checked here because the private constructor does not check. A null generator would
            // otherwise surface only later, at its first dereference during a table build or a
            // conversion.
            if (instructionGenerator == null)
            {
                // Passing the parameter name makes the exception's ParamName match the argument
                // the caller supplied.
                throw new ArgumentNullException("instructionGenerator");
            }

            return new ValueConvert(instructionGenerator);
        }

        /// <summary>
        /// Answers one conversion query without emitting anything: the result carries a delegate,
        /// and instructions are generated only when the caller invokes it. The first Check in the
        /// process forces the static table to be built, so that call pays for constructing every
        /// pair. Later calls do one lookup and allocate one ConvertAction and one CheckResult.
        /// </summary>
        public ICheckResult Check(TypeClass srcType, TypeClass destType)
        {
            // The lookup is keyed by (source, destination) in that order, so swapping the
            // arguments selects a different cell. Check(INT, DINT) gets a ConvertCannotFailPair
            // built on INT to DINT, and Check(DINT, INT) gets a ConvertCanFailPair built on DINT
            // to INT. The returned pair may carry other types than the keys: the LINT to DWORD
            // cell holds a ConvertCanFailPair on ULINT and UDINT.
            ConvertiblePair convertioFunction = ImplicitConvertCastTable.GetValue(srcType, destType);

            // Fixed at true for every lookup; only the can-fail flag and the action vary with the
            // pair returned.
            bool possibleConvert = true;

            // ConvertCanFail is read straight from the pair, so the class chosen for the cell
            // decides it. For example, REAL to LREAL yields false and LREAL to REAL yields true.
            // The inner ConvertAction is a different type from the nested
            // CheckResult.ConvertAction. The new ConvertAction captures this pair together with
            // this instance's generator. Its ActionDelegate member is then wrapped so the
            // CheckResult can run the conversion later. The generator used here comes from the
            // calling instance, whereas the pair's dependency came from the instance that built
            // the table.
            CheckResult checkResult = new CheckResult(possibleConvert, convertioFunction.ConvertCanFail,
                                                      new CheckResult.ConvertAction(
                                                          new ConvertAction(convertioFunction, m_InstructionGenerator)
                                                              .ActionDelegate));

            // A new CheckResult is returned per call; nothing from it is cached here.
            return checkResult;
        }

        /// <summary>
        /// Lazy accessor for the shared table. Every read takes the lock, including reads after the
        /// table already exists, so there is no unsynchronised path to the field. Because the build
        /// runs inside the lock, concurrent first callers wait, and only one of them constructs the
        /// table.
        /// </summary>
        private CastTable<ConvertiblePair> ImplicitConvertCastTable
        {
            get
            {
                // m_Lock is a static object created by its field initializer. The language runs
                // that initializer before any static member is used or any instance is created, so
                // the lock object is never null here, even though it is declared at the end of the
                // class.
                lock (m_Lock)
                {
                    // The field is null only before the first successful build. If the build
                    // throws, no assignment happens, the lock is released, the field stays null,
                    // and the next read tries the whole build again.
                    if (m_ImplicitConvertCastTable == null)
                    {
                        // Calls the instance overload, so the dependency is made from this
                        // instance's generator. The result is stored in the static field for every
                        // instance.
                        m_ImplicitConvertCastTable = GetCastXlsImplicitConversionImplementationTable();
                    }

                    // Returned while still holding the lock. Once assigned, this same table object
                    // is returned on every later read by any instance.
                    return m_ImplicitConvertCastTable;
                }
            }
        }

        /// <summary>
        /// Instance entry point for the build. It wraps this generator's IdentInfo and identifier
        /// factory into one dependency object and hands that to the static builder, which passes it
        /// to every pair it creates.
        /// </summary>
        private CastTable<ConvertiblePair> GetCastXlsImplicitConversionImplementationTable()
        {
            // IdentInfo comes through the property, and the identifier factory reaches the
            // dependency through IdentFactoryExtensionsAdapter. Both are read from the generator
            // at this moment, which for the cached table happens once.
            IConvertiblePairDependency convPairDepency = new ConvertiblePairDependency(
                IdentInfo, new IdentFactoryExtensionsAdapter(m_InstructionGenerator.IdentManager.IdentFactory));
            // The static overload does all the table work. This path and direct callers of the
            // internal overload therefore get the same cells, differing only in the dependency
            // passed in.
            return GetCastXlsImplicitConversionImplementationTable(convPairDepency);
        }

        /// <summary>
        /// Builds the table with its pairs on the given dependency; 020's ImplicitConvertTable
        /// makes its cells from here.
        /// </summary>
        internal static CastTable<ConvertiblePair> GetCastXlsImplicitConversionImplementationTable(IConvertiblePairDependency convPairDepency)
        {

            // Each call makes a fresh table and a fresh set of pair objects. This overload does no
            // caching, so code that calls it directly, unlike code going through
            // ImplicitConvertCastTable, pays for building every pair on each call. The only input
            // that varies is convPairDepency. The set of keys and the class and types of each cell
            // are fixed by the list below.
            CastTable<ConvertiblePair> castTable = new CastTable<ConvertiblePair>();

            // Each Add takes the source key, the destination key, then the pair that does the
            // work. Identity and same-size cells use MoveCastPair with one bit-string type on both
            // sides: REAL to REAL and REAL to DWORD both pass DWORD, DWORD. Other numeric cells
            // use ConvertCanFailPair or ConvertCannotFailPair: LREAL to REAL can fail, REAL to
            // LREAL cannot. When a key is a bit-string or character type, the pair often names an
            // unsigned integer type in its place. For example, DINT to WORD carries UDINT, UINT.
            // Pairs never added, such as BYTE to REAL, have no cell.
            castTable
                .Add(TypeClass.LREAL, TypeClass.LREAL, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LREAL, TypeClass.REAL, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.REAL))
                .Add(TypeClass.LREAL, TypeClass.LINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.LINT))
                .Add(TypeClass.LREAL, TypeClass.DINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.DINT))
                .Add(TypeClass.LREAL, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.INT))
                .Add(TypeClass.LREAL, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.SINT))
                .Add(TypeClass.LREAL, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.ULINT))
                .Add(TypeClass.LREAL, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.UDINT))
                .Add(TypeClass.LREAL, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.UINT))
                .Add(TypeClass.LREAL, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.LREAL, TypeClass.USINT))
                .Add(TypeClass.LREAL, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.REAL, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.REAL, TypeClass.LREAL))
                .Add(TypeClass.REAL, TypeClass.REAL, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.REAL, TypeClass.LINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.LINT))
                .Add(TypeClass.REAL, TypeClass.DINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.DINT))
                .Add(TypeClass.REAL, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.INT))
                .Add(TypeClass.REAL, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.SINT))
                .Add(TypeClass.REAL, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.ULINT))
                .Add(TypeClass.REAL, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.UDINT))
                .Add(TypeClass.REAL, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.UINT))
                .Add(TypeClass.REAL, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.REAL, TypeClass.USINT))
                .Add(TypeClass.REAL, TypeClass.DWORD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.LINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.LINT, TypeClass.LREAL))
                .Add(TypeClass.LINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.LINT, TypeClass.REAL))
                .Add(TypeClass.LINT, TypeClass.LINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LINT, TypeClass.DINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.DINT))
                .Add(TypeClass.LINT, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.INT))
                .Add(TypeClass.LINT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.SINT))
                .Add(TypeClass.LINT, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.ULINT))
                .Add(TypeClass.LINT, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.UDINT))
                .Add(TypeClass.LINT, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.UINT))
                .Add(TypeClass.LINT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.USINT))
                .Add(TypeClass.LINT, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LINT, TypeClass.DWORD, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UDINT))
                .Add(TypeClass.LINT, TypeClass.WORD, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.LINT, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.LINT, TypeClass.LTIME, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LINT, TypeClass.LDT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.ULINT))
                .Add(TypeClass.LINT, TypeClass.LTOD, new TODPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD, 86400000000000L))
                .Add(TypeClass.LINT, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.UINT))
                .Add(TypeClass.LINT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.USINT))
                .Add(TypeClass.DINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.DINT, TypeClass.LREAL))
                .Add(TypeClass.DINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.DINT, TypeClass.REAL))
                .Add(TypeClass.DINT, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.DINT, TypeClass.LINT))
                .Add(TypeClass.DINT, TypeClass.DINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DINT, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.INT))
                .Add(TypeClass.DINT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.SINT))
                .Add(TypeClass.DINT, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.ULINT))
                .Add(TypeClass.DINT, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.UDINT))
                .Add(TypeClass.DINT, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.UINT))
                .Add(TypeClass.DINT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.USINT))
                .Add(TypeClass.DINT, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.ULINT))
                .Add(TypeClass.DINT, TypeClass.DWORD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DINT, TypeClass.WORD, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.DINT, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.DINT, TypeClass.TIME, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DINT, TypeClass.TOD, new TODPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD, 86400000L))
                .Add(TypeClass.DINT, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.UINT))
                .Add(TypeClass.DINT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.USINT))
                .Add(TypeClass.INT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.INT, TypeClass.LREAL))
                .Add(TypeClass.INT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.INT, TypeClass.REAL))
                .Add(TypeClass.INT, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.INT, TypeClass.LINT))
                .Add(TypeClass.INT, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.INT, TypeClass.DINT))
                .Add(TypeClass.INT, TypeClass.INT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.INT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.SINT))
                .Add(TypeClass.INT, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.ULINT))
                .Add(TypeClass.INT, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.UDINT))
                .Add(TypeClass.INT, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.UINT))
                .Add(TypeClass.INT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.USINT))
                .Add(TypeClass.INT, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.INT, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.INT, TypeClass.WORD, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.INT, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.INT, TypeClass.DATE, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.UINT))
                .Add(TypeClass.INT, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.UINT))
                .Add(TypeClass.INT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.USINT))
                .Add(TypeClass.SINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.SINT, TypeClass.LREAL))
                .Add(TypeClass.SINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.SINT, TypeClass.REAL))
                .Add(TypeClass.SINT, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.SINT, TypeClass.LINT))
                .Add(TypeClass.SINT, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.SINT, TypeClass.DINT))
                .Add(TypeClass.SINT, TypeClass.INT, new ConvertCannotFailPair(convPairDepency, TypeClass.SINT, TypeClass.INT))
                .Add(TypeClass.SINT, TypeClass.SINT, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.SINT, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.SINT, TypeClass.ULINT))
                .Add(TypeClass.SINT, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.SINT, TypeClass.UDINT))
                .Add(TypeClass.SINT, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.SINT, TypeClass.UINT))
                .Add(TypeClass.SINT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.SINT, TypeClass.USINT))
                .Add(TypeClass.SINT, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.SINT, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.SINT, TypeClass.WORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.SINT, TypeClass.BYTE, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.SINT, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.SINT, TypeClass.UINT))
                .Add(TypeClass.SINT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.SINT, TypeClass.USINT))
                .Add(TypeClass.ULINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.ULINT, TypeClass.LREAL))
                .Add(TypeClass.ULINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.ULINT, TypeClass.REAL))
                .Add(TypeClass.ULINT, TypeClass.LINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.LINT))
                .Add(TypeClass.ULINT, TypeClass.DINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.DINT))
                .Add(TypeClass.ULINT, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.INT))
                .Add(TypeClass.ULINT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.SINT))
                .Add(TypeClass.ULINT, TypeClass.ULINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.ULINT, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UDINT))
                .Add(TypeClass.ULINT, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.ULINT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.ULINT, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.ULINT, TypeClass.DWORD, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UDINT))
                .Add(TypeClass.ULINT, TypeClass.WORD, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.ULINT, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.ULINT, TypeClass.LTIME, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.LINT))
                .Add(TypeClass.ULINT, TypeClass.LDT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.ULINT))
                .Add(TypeClass.ULINT, TypeClass.LTOD, new TODPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD, 86400000000000L))
                .Add(TypeClass.ULINT, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.ULINT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.UDINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.LREAL))
                .Add(TypeClass.UDINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.REAL))
                .Add(TypeClass.UDINT, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.LINT))
                .Add(TypeClass.UDINT, TypeClass.DINT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.DINT))
                .Add(TypeClass.UDINT, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.INT))
                .Add(TypeClass.UDINT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.SINT))
                .Add(TypeClass.UDINT, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.ULINT))
                .Add(TypeClass.UDINT, TypeClass.UDINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.UDINT, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.UDINT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.UDINT, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.ULINT))
                .Add(TypeClass.UDINT, TypeClass.DWORD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.UDINT, TypeClass.WORD, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.UDINT, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.UDINT, TypeClass.TIME, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.DINT))
                .Add(TypeClass.UDINT, TypeClass.TOD, new TODPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD, 86400000L))
                .Add(TypeClass.UDINT, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.UDINT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.UINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.LREAL))
                .Add(TypeClass.UINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.REAL))
                .Add(TypeClass.UINT, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.LINT))
                .Add(TypeClass.UINT, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.DINT))
                .Add(TypeClass.UINT, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.INT))
                .Add(TypeClass.UINT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.SINT))
                .Add(TypeClass.UINT, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.UINT, TypeClass.UDINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.UINT, TypeClass.UINT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.UINT, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.UINT, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.UINT, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.UINT, TypeClass.WORD, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.UINT, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.UINT, TypeClass.DATE, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.UINT, TypeClass.WCHAR, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.UINT, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.UINT, TypeClass.DB_ANY, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.USINT, TypeClass.LREAL, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.LREAL))
                .Add(TypeClass.USINT, TypeClass.REAL, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.REAL))
                .Add(TypeClass.USINT, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.LINT))
                .Add(TypeClass.USINT, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.DINT))
                .Add(TypeClass.USINT, TypeClass.INT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.INT))
                .Add(TypeClass.USINT, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.USINT, TypeClass.SINT))
                .Add(TypeClass.USINT, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.USINT, TypeClass.UDINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.USINT, TypeClass.UINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.USINT, TypeClass.USINT, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.USINT, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.USINT, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.USINT, TypeClass.WORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.USINT, TypeClass.BYTE, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.USINT, TypeClass.WCHAR, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.USINT, TypeClass.CHAR, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.LWORD, TypeClass.LREAL, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LWORD, TypeClass.LINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LWORD, TypeClass.DINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.DINT))
                .Add(TypeClass.LWORD, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.INT))
                .Add(TypeClass.LWORD, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.SINT))
                .Add(TypeClass.LWORD, TypeClass.ULINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LWORD, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UDINT))
                .Add(TypeClass.LWORD, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.LWORD, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.LWORD, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LWORD, TypeClass.DWORD, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UDINT))
                .Add(TypeClass.LWORD, TypeClass.WORD, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.LWORD, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.LWORD, TypeClass.LTIME, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LWORD, TypeClass.LDT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LWORD, TypeClass.LTOD, new TODPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD, 86400000000000L))
                .Add(TypeClass.LWORD, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.UINT))
                .Add(TypeClass.LWORD, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.USINT))
                .Add(TypeClass.DWORD, TypeClass.REAL, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DWORD, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.LINT))
                .Add(TypeClass.DWORD, TypeClass.DINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DWORD, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.INT))
                .Add(TypeClass.DWORD, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.SINT))
                .Add(TypeClass.DWORD, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.ULINT))
                .Add(TypeClass.DWORD, TypeClass.UDINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DWORD, TypeClass.UINT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.DWORD, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.DWORD, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UDINT, TypeClass.ULINT))
                .Add(TypeClass.DWORD, TypeClass.DWORD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DWORD, TypeClass.WORD, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.DWORD, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.DWORD, TypeClass.TIME, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.DWORD, TypeClass.TOD, new TODPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD, 86400000L))
                .Add(TypeClass.DWORD, TypeClass.WCHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.UINT))
                .Add(TypeClass.DWORD, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UDINT, TypeClass.USINT))
                .Add(TypeClass.WORD, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.LINT))
                .Add(TypeClass.WORD, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.DINT))
                .Add(TypeClass.WORD, TypeClass.INT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WORD, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.INT, TypeClass.SINT))
                .Add(TypeClass.WORD, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.WORD, TypeClass.UDINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.WORD, TypeClass.UINT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WORD, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.WORD, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.WORD, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.WORD, TypeClass.WORD, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WORD, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.WORD, TypeClass.S5TIME, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WORD, TypeClass.DATE, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WORD, TypeClass.WCHAR, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WORD, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.BYTE, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.LINT))
                .Add(TypeClass.BYTE, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.DINT))
                .Add(TypeClass.BYTE, TypeClass.INT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.INT))
                .Add(TypeClass.BYTE, TypeClass.SINT, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.BYTE, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.BYTE, TypeClass.UDINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.BYTE, TypeClass.UINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.BYTE, TypeClass.USINT, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.BYTE, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.BYTE, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.BYTE, TypeClass.WORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.BYTE, TypeClass.BYTE, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.BYTE, TypeClass.WCHAR, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.BYTE, TypeClass.CHAR, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.LTIME, TypeClass.LINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LTIME, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.LINT, TypeClass.ULINT))
                .Add(TypeClass.LTIME, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LTIME, TypeClass.TIME, new ConvertTCanFailPair(convPairDepency, TypeClass.LTIME, TypeClass.TIME))
                .Add(TypeClass.LTIME, TypeClass.LDT, new ConvertTCanFailPair(convPairDepency, TypeClass.LTIME, TypeClass.LDT))
                .Add(TypeClass.LTIME, TypeClass.LTOD, new ConvertTCanFailPair(convPairDepency, TypeClass.LTIME, TypeClass.LTOD))
                .Add(TypeClass.TIME, TypeClass.DINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.TIME, TypeClass.UDINT, new ConvertCanFailPair(convPairDepency, TypeClass.DINT, TypeClass.UDINT))
                .Add(TypeClass.TIME, TypeClass.DWORD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.TIME, TypeClass.LTIME, new ConvertTCannotFailPair(convPairDepency, TypeClass.TIME, TypeClass.LTIME))
                .Add(TypeClass.TIME, TypeClass.TOD, new ConvertTCanFailPair(convPairDepency, TypeClass.TIME, TypeClass.TOD))
                .Add(TypeClass.S5TIME, TypeClass.WORD, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.LDT, TypeClass.LINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.LINT))
                .Add(TypeClass.LDT, TypeClass.ULINT, new ConvertCanFailPair(convPairDepency, TypeClass.ULINT, TypeClass.LINT))
                .Add(TypeClass.LDT, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LDT, TypeClass.LTIME, new ConvertTCanFailPair(convPairDepency, TypeClass.LDT, TypeClass.LTIME))
                .Add(TypeClass.LDT, TypeClass.DTL, new ConvertTCanFailPair(convPairDepency, TypeClass.LDT, TypeClass.DTL))
                .Add(TypeClass.LDT, TypeClass.DT, new ConvertTCanFailPair(convPairDepency, TypeClass.LDT, TypeClass.DT))
                .Add(TypeClass.DTL, TypeClass.LDT, new ConvertTCanFailPair(convPairDepency, TypeClass.DTL, TypeClass.LDT))
                .Add(TypeClass.DTL, TypeClass.DT, new ConvertTCanFailPair(convPairDepency, TypeClass.DTL, TypeClass.DT))
                .Add(TypeClass.DT, TypeClass.LDT, new ConvertTCanFailPair(convPairDepency, TypeClass.DT, TypeClass.LDT))
                .Add(TypeClass.DT, TypeClass.DTL, new ConvertTCanFailPair(convPairDepency, TypeClass.DT, TypeClass.DTL))
                .Add(TypeClass.DATE, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.INT))
                .Add(TypeClass.DATE, TypeClass.UINT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.DATE, TypeClass.WORD, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.LTOD, TypeClass.LINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LTOD, TypeClass.ULINT, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LTOD, TypeClass.LWORD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LTOD, TypeClass.LTIME, new ConvertTCanFailPair(convPairDepency, TypeClass.LTOD, TypeClass.LTIME))
                .Add(TypeClass.LTOD, TypeClass.LTOD, new MoveCastPair(convPairDepency, TypeClass.LWORD, TypeClass.LWORD))
                .Add(TypeClass.LTOD, TypeClass.TOD, new ConvertTCanFailPair(convPairDepency, TypeClass.LTOD, TypeClass.TOD))
                .Add(TypeClass.TOD, TypeClass.DINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.TOD, TypeClass.UDINT, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.TOD, TypeClass.DWORD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.TOD, TypeClass.TIME, new ConvertTCanFailPair(convPairDepency, TypeClass.TOD, TypeClass.TIME))
                .Add(TypeClass.TOD, TypeClass.LTOD, new ConvertTCanFailPair(convPairDepency, TypeClass.TOD, TypeClass.LTOD))
                .Add(TypeClass.TOD, TypeClass.TOD, new MoveCastPair(convPairDepency, TypeClass.DWORD, TypeClass.DWORD))
                .Add(TypeClass.STRING, TypeClass.CHAR, new SGetPair(convPairDepency, TypeClass.STRING, TypeClass.CHAR))
                .Add(TypeClass.STRING, TypeClass.WSTRING, new WStringStringPair(convPairDepency, TypeClass.STRING, TypeClass.WSTRING))
                .Add(TypeClass.WSTRING, TypeClass.WCHAR, new SGetPair(convPairDepency, TypeClass.WSTRING, TypeClass.WCHAR))
                .Add(TypeClass.WSTRING, TypeClass.STRING, new WStringStringPair(convPairDepency, TypeClass.WSTRING, TypeClass.STRING))
                .Add(TypeClass.CHAR, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.LINT))
                .Add(TypeClass.CHAR, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.DINT))
                .Add(TypeClass.CHAR, TypeClass.INT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.INT))
                .Add(TypeClass.CHAR, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.USINT, TypeClass.SINT))
                .Add(TypeClass.CHAR, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.CHAR, TypeClass.UDINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.CHAR, TypeClass.UINT, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.CHAR, TypeClass.USINT, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.CHAR, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.ULINT))
                .Add(TypeClass.CHAR, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UDINT))
                .Add(TypeClass.CHAR, TypeClass.WORD, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.CHAR, TypeClass.BYTE, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.CHAR, TypeClass.STRING, new SSetPair(convPairDepency, TypeClass.CHAR, TypeClass.STRING))
                .Add(TypeClass.CHAR, TypeClass.WCHAR, new ConvertCannotFailPair(convPairDepency, TypeClass.USINT, TypeClass.UINT))
                .Add(TypeClass.CHAR, TypeClass.CHAR, new MoveCastPair(convPairDepency, TypeClass.BYTE, TypeClass.BYTE))
                .Add(TypeClass.WCHAR, TypeClass.LINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.LINT))
                .Add(TypeClass.WCHAR, TypeClass.DINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.DINT))
                .Add(TypeClass.WCHAR, TypeClass.INT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.INT))
                .Add(TypeClass.WCHAR, TypeClass.SINT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.SINT))
                .Add(TypeClass.WCHAR, TypeClass.ULINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.WCHAR, TypeClass.UDINT, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.WCHAR, TypeClass.UINT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WCHAR, TypeClass.USINT, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.WCHAR, TypeClass.LWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.ULINT))
                .Add(TypeClass.WCHAR, TypeClass.DWORD, new ConvertCannotFailPair(convPairDepency, TypeClass.UINT, TypeClass.UDINT))
                .Add(TypeClass.WCHAR, TypeClass.WORD, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD))
                .Add(TypeClass.WCHAR, TypeClass.BYTE, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.WCHAR, TypeClass.WSTRING, new SSetPair(convPairDepency, TypeClass.WCHAR, TypeClass.WSTRING))
                .Add(TypeClass.WCHAR, TypeClass.CHAR, new ConvertCanFailPair(convPairDepency, TypeClass.UINT, TypeClass.USINT))
                .Add(TypeClass.DB_ANY, TypeClass.UINT, new MoveCastPair(convPairDepency, TypeClass.WORD, TypeClass.WORD));
            // Cells between two different time or date types use ConvertTCanFailPair on the keys
            // as given. The one exception is TIME to LTIME, the only ConvertTCannotFailPair. Cells
            // from integer or bit-string keys to TOD or LTOD use TODPair with a constant fixed by
            // the target. Every TOD cell passes DWORD types and the smaller constant, and every
            // LTOD cell passes LWORD types and the larger one. Character and string cells use
            // SGetPair, SSetPair or WStringStringPair. The method returns castTable, the object on
            // which the Add chain started.
            return castTable;
        }

        #region static fields

        /// <summary>
        /// Static so that one lock guards the static table across all instances. A per-instance
        /// lock would let two instances build and assign the table at the same time. It is created
        /// during type initialization, before the first read of ImplicitConvertCastTable.
        /// </summary>
        private static object m_Lock = new object();

        #endregion
    }
}
