/*
 * Builds read requests for debug values. Each request pairs one plus statement with the object
 * that will receive the read result, and the two are linked by setting the statement's UId to that
 * object's Mc7PlusUid. Operand reads first adapt the requested type class to one that an Opn
 * statement accepts, then reject unsupported operands, then size the value from the adapted type,
 * the operand type or the operand itself. Age reads pair an Abc statement with an age provider
 * instead. The set of accepted type classes is fetched once and cached in a static field that
 * every instance shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using IDebugValue = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue;
using TypeClassExtended = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Holds no per-read state, so one instance can serve any number of reads against the same
    /// ident manager.
    /// </summary>
    internal class DebugOperandReader : IDebugOperandReader
    {
        /// <summary>
        /// Static, so one lock guards the shared type cache for all instances, not just this one.
        /// </summary>
        private static readonly object m_Lock = new object();

        private readonly IDebugInfoCreator m_DebugInfoCreator;
        private readonly IIdentManager m_IdentManager;
        private readonly IBlockLogicExtractionInterface m_BlockLogicExtractionInterface;
        private readonly IIdentInfo m_IdentInfo;
        private readonly IPlusExpandUtilities m_PlusExpandUtilities;

        /// <summary>
        /// Null until the first type check; after that it is filled once and reused by every
        /// instance.
        /// </summary>
        private static ICollection<TypeClass> s_AllowedTcsTypes;

        private ICollection<TypeClass> AllowedTcsTypes
        {
            get
            {
                lock (m_Lock)
                {
                    // The lock covers both the null test and the fill, so concurrent first callers
                    // cannot build the set twice. The set comes from whichever instance's
                    // extraction interface gets there first.
                    return s_AllowedTcsTypes ?? (s_AllowedTcsTypes =
                        new HashSet<TypeClass>(m_BlockLogicExtractionInterface.CreateInstructionInfoManager().GetAllowedTypes(PlusOperator.Opn, 0)));
                }
            }
        }

        /// <summary>
        /// Resolves the extraction interface from the ident manager's working context and derives
        /// the ident info and expand utilities from it, so all three dependencies come from the
        /// same source.
        /// </summary>
        public static IDebugOperandReader Create(IDebugInfoCreator debugInfoCreator, IIdentManager identManager)
        {
            IBlockLogicExtractionInterface blockLogicExtractionInterface = null;
            IIdentInfo identInfo = null;
            IPlusExpandUtilities plusExpandUtilities = null;

            if (identManager != null)
            {
                blockLogicExtractionInterface = identManager.WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>();
                identInfo = blockLogicExtractionInterface.CreateIdentInfo();
                plusExpandUtilities = blockLogicExtractionInterface.CreatePlusExpandUtilities();
            }

            return new DebugOperandReader(debugInfoCreator, identManager, blockLogicExtractionInterface, identInfo, plusExpandUtilities);
        }

        /// <summary>
        /// All five dependencies are required; any null one raises ArgumentNullException before any
        /// field is set.
        /// </summary>
        public DebugOperandReader(IDebugInfoCreator debugInfoCreator, IIdentManager identManager,
            IBlockLogicExtractionInterface blockLogicExtractionInterface, IIdentInfo identInfo,
            IPlusExpandUtilities plusExpandUtilities)
        {
            if (debugInfoCreator == null)
            {
                throw new ArgumentNullException("debugInfoCreator");
            }

            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (blockLogicExtractionInterface == null)
            {
                throw new ArgumentNullException("blockLogicExtractionInterface");
            }

            if (identInfo == null)
            {
                throw new ArgumentNullException("identInfo");
            }

            if (plusExpandUtilities == null)
            {
                throw new ArgumentNullException("plusExpandUtilities");
            }

            m_DebugInfoCreator = debugInfoCreator;
            m_IdentManager = identManager;
            m_BlockLogicExtractionInterface = blockLogicExtractionInterface;
            m_IdentInfo = identInfo;
            m_PlusExpandUtilities = plusExpandUtilities;
        }

        public ReadDebugOperand<IAgeProvider> ReadAge()
        {
            return CreateAgeProviderOperand();
        }

        /// <summary>
        /// Reads the native register selected by RegisterMask.BR as a Bool, going through the same
        /// path as any other operand.
        /// </summary>
        public ReadDebugOperand<IDebugValue> ReadRlo()
        {
            IOperand nativeRegister = GetNativeRloRegister();
            return ReadOperand(nativeRegister, (TypeClass)TypeClassExtended.Bool);
        }

        public ReadDebugOperand<IDebugValue> ReadOperand(IIdent operand, TypeClass operandType)
        {
            return CreateReadOperand(operand, operandType);
        }

        /// <summary>
        /// The given bitSize replaces the computed size, even for strings, Time and Date_And_Time.
        /// </summary>
        public ReadDebugOperand<IDebugValue> ReadOperand(IIdent operand, TypeClass operandType, uint bitSize)
        {
            return CreateReadOperand(operand, operandType, bitSize);
        }

        /// <summary>
        /// Returns null, without throwing, when the type cannot be adapted or the operand is
        /// rejected. Only a null operand throws.
        /// </summary>
        private ReadDebugOperand<IDebugValue> CreateReadOperand(IIdent operand, TypeClass operandType, uint? explicitBitSize = null)
        {
            if (operand == null)
            {
                throw new ArgumentNullException("operand");
            }

            var tcsStatement = CreateTcsStatement(operand, operandType);

            if (tcsStatement == null)
            {
                return null;
            }

            // Slot 0 holds the adapted type, not the caller's operandType, and both are passed on
            // because the size rules look at each of them.
            var tcsType = tcsStatement.Types[0];
            var debugValue = explicitBitSize != null ? CreateDebugValue(explicitBitSize.Value) : CreateDebugValue(operand, tcsType, operandType);
            // This shared UId is what ties the statement to the value that receives its result.
            tcsStatement.UId = debugValue.Mc7PlusUid;

            return new ReadDebugOperand<IDebugValue>(new[] { tcsStatement }, debugValue);
        }

        private IDebugValue CreateDebugValue(IIdent operand, TypeClass tcsType, TypeClass operandType)
        {
            uint bitSize = GetOperandBitSizeToRead(operand, tcsType, operandType);
            return CreateDebugValue(bitSize);
        }

        private IDebugValue CreateDebugValue(uint bitSize)
        {
            return m_DebugInfoCreator.CreateDebugValue(bitSize);
        }

        /// <summary>
        /// The type is checked before the operand, so a type that cannot be adapted returns null
        /// without looking at the operand.
        /// </summary>
        private IPlusStatement CreateTcsStatement(IIdent operand, TypeClass operandType)
        {
            TypeClass tcsType = AdaptTypeForTcs(operandType);

            if (tcsType == TypeClass.Void)
            {
                return null;
            }

            if (IsSupportedOperand(operand) == false)
            {
                return null;
            }

            var tcsStatement = m_BlockLogicExtractionInterface.CreatePlusStatement(PlusOperator.Opn);
            // Type and operand both go into slot 0 of the Opn statement.
            tcsStatement.Types[0] = tcsType;
            tcsStatement.SetOperand(0, 0, operand);
            return tcsStatement;
        }

        /// <summary>
        /// Tries, in order: the type unchanged, the block-type mapping, the reference-type mapping,
        /// and finally the hardware-to-base-type mapping. Only that last result is checked against
        /// the allowed set again. The first two mappings are returned as they are. Void means
        /// nothing fits.
        /// </summary>
        private TypeClass AdaptTypeForTcs(TypeClass operandType)
        {
            if (IsSupportedTcsType(operandType))
            {
                return operandType;
            }

            TypeClass adaptedType;

            if(AdaptBlockType(operandType, out adaptedType))
            {
                return adaptedType;
            }

            if(AdaptReferenceType(operandType, out adaptedType))
            {
                return adaptedType;
            }

            // Reached only for types that are not allowed directly and that neither switch maps;
            // if the base type is still not allowed, the read is dropped.
            adaptedType = HWOperandTypeMapping.HWTypeToBaseType(operandType);

            if (IsSupportedTcsType(adaptedType))
            {
                return adaptedType;
            }

            return TypeClass.Void;
        }

        private ReadDebugOperand<IAgeProvider> CreateAgeProviderOperand()
        {
            var tcsStatement = CreateTcsNoopStatement();
            var ageProvider = CreateAgeProvider();
            tcsStatement.UId = ageProvider.Mc7PlusUid;
            return new ReadDebugOperand<IAgeProvider>(new[] { tcsStatement }, ageProvider);
        }

        private IPlusStatement CreateTcsNoopStatement()
        {
            return m_BlockLogicExtractionInterface.CreatePlusStatement(PlusOperator.Abc);
        }

        private IAgeProvider CreateAgeProvider()
        {
            return m_DebugInfoCreator.CreateAgeProvider();
        }

        /// <summary>
        /// Example: for operandType Time where Time itself is not allowed, AdaptReferenceType gives
        /// DInt, but the Time branch below still sets 96 bits, because that branch tests
        /// operandType, not tcsType.
        /// </summary>
        private static uint GetOperandBitSizeToRead(IIdent operand, TypeClass tcsType, TypeClass operandType)
        {
            uint bitSize;

            // String sizes come from the operand's own BitSize, since the type class alone does
            // not give a length.
            if (tcsType == TypeClass.WString || tcsType == TypeClass.String)
            {
                bitSize = GetDeclaredBitSizeOfString(operand);
            }
            else if (operandType == TypeClass.Time)
            {
                // Fixed sizes chosen by operandType override whatever size the adapted type would
                // have.
                bitSize = 96;
            }
            else if (operandType == TypeClass.Date_And_Time)
            {
                bitSize = 128;
            }
            else
            {
                // Types without a fixed size report 0 here, so the operand's own BitSize is used
                // instead. If the operand is not an IOperand, the result stays 0.
                bitSize = tcsType.TypeToBitsize();

                if (bitSize == 0)
                {
                    bitSize = GetBitSizeFromOperand(operand);
                }
            }

            return bitSize;
        }

        private static uint GetDeclaredBitSizeOfString(IIdent operand)
        {
            return GetBitSizeFromOperand(operand);
        }

        /// <summary>
        /// Any ident that is not an IOperand yields 0.
        /// </summary>
        private static uint GetBitSizeFromOperand(IIdent operand)
        {
            var tOperand = operand as IOperand;

            if (tOperand != null)
            {
                return tOperand.BitSize;
            }

            return 0;
        }

        /// <summary>
        /// Timer and counter kinds map to BLOCK_FB, and the listed block, module and system kinds
        /// map to ANY. Every other type is left unchanged and returns false.
        /// </summary>
        private static bool AdaptBlockType(TypeClass operandType, out TypeClass tcsType)
        {
            tcsType = operandType;

            switch (operandType)
            {
                case TypeClass.Timer:
                case TypeClass.Cnt:
                case TypeClass.SFC_TIMER:
                case TypeClass.SFC_COUNTER:
                case TypeClass.TIMER_IEC_V1:
                    tcsType = TypeClass.BLOCK_FB;
                    return true;
                case TypeClass.Int_Var:
                case TypeClass.Mod:
                case TypeClass.Const_DB:
                case TypeClass.Const_FB:
                case TypeClass.Extern_FB:
                case TypeClass.Extern_FC:
                case TypeClass.Extern_DB:
                case TypeClass.Modpara:
                case TypeClass.SFC:
                case TypeClass.SFB:
                case TypeClass.SFCT:
                case TypeClass.SFBT:
                case TypeClass.FBT:
                case TypeClass.FCT:
                    tcsType = TypeClass.ANY;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Time maps to DInt and Date_And_Time maps to ANY. This runs only when the type is not
        /// already allowed as it is.
        /// </summary>
        private static bool AdaptReferenceType(TypeClass referenceType, out TypeClass tcsType)
        {
            tcsType = referenceType;

            switch (referenceType)
            {
                case TypeClass.Time:
                    tcsType = TypeClass.DInt;
                    return true;
                case TypeClass.Date_And_Time:
                    tcsType = TypeClass.ANY;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a DB whose type is a struct is always accepted. Any
        /// other operand is accepted unless it is a peripheral output access or a type operand.
        /// </summary>
        private bool IsSupportedOperand(IIdent operand)
        {
            return IsDbOfType(operand) || !IsPeripherieOutputAccess(operand) && !IsTypeOperand(operand);
        }

        private static bool IsPeripherieOutputAccess(IIdent operand)
        {
            var simpleAccess = operand as ISimpleAccess;
            // Both the Peripheral modifier and the P_Output range must hold; a peripheral input or
            // a plain output passes.
            return simpleAccess != null && simpleAccess.SimAccModifier == SimpleAccessModifier.Peripheral &&
                   simpleAccess.Range == OperandRange.P_Output;
        }

        private static bool IsTypeOperand(IIdent operand)
        {
            return operand is ITypeOperand;
        }

        private bool IsDbOfType(IIdent operand)
        {
            var db = operand as IDBBlock;
            return db != null && m_PlusExpandUtilities.IsStruct(db.Type.TypeClass);
        }

        /// <summary>
        /// The first call fills the shared cache, so it needs a working extraction interface.
        /// </summary>
        private bool IsSupportedTcsType(TypeClass operandType)
        {
            return AllowedTcsTypes.Contains(operandType);
        }

        private INativeRegister GetNativeRloRegister()
        {
            return m_IdentInfo.GetNativeRegister(m_IdentManager, RegisterMask.BR, (TypeClass)TypeClassExtended.Bool);
        }
    }
}
