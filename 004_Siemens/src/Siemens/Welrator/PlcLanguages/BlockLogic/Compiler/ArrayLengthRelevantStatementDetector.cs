/*
 * Records which instructions carry array-element-number information, and supplies an output that
 * discards every call. For each instruction start, the detector first calls the inherited handler.
 * Then, for operators the inherited relevance check accepts, it asks the compile context's
 * array-element-number service about the instruction uid. When the service reports success, it
 * stores the provider's current SAC paired with the returned number. Entries accumulate in call
 * order and are never cleared here. BlindMC7plusExchange2 is a single shared instance whose
 * methods all do nothing.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using System.Collections;
using Siemens.Welrator.Lang.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Collects SAC list entries for instructions relevant to array lengths.
    /// </summary>
    internal class ArrayLengthRelevantStatementDetector : InstructionDetector
    {
        /// <summary>
        /// Returns the internal list itself rather than a copy, so callers see entries added later.
        /// </summary>
        public IList<SacListEntry> Entries
        {
            get { return m_Entries;}
        }

        private IList<SacListEntry> m_Entries = new List<SacListEntry>();
        private ICompileContext m_CompileContext;
        private IMC7plusSACProvider m_SacProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="output">The destination of all calls.</param>
        /// <param name="instructionHashSet">The relevant instructions.</param>
        /// <param name="compileContext">The compile context.</param>
        /// <param name="sacProvider">The provider of the current SAC.</param>
        public ArrayLengthRelevantStatementDetector(IMC7plusExchange2 output, HashSet<PlusOperator> instructionHashSet, ICompileContext compileContext, IMC7plusSACProvider sacProvider)
            : base(output, instructionHashSet)
        {
            m_SacProvider = sacProvider;
            m_CompileContext = compileContext;
        }
        
        public override void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            // The base handler runs for every instruction, relevant or not, and before any entry
            // is recorded.
            base.BeginInstruction(uid, plusOperator, condition, condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);

            if(IsRelevant(plusOperator))
            {
                // The service is looked up again for each relevant instruction. If the context has
                // none, the instruction is skipped silently and no entry is added.
                var arrayElementNumberInfoService = m_CompileContext.GetService<IArrayElementNumberInfoService>();
                if (arrayElementNumberInfoService == null)
                {
                    return;
                }
                int arrayElementNumberInfo;
                // The out value is only used when the call returns true; on false the instruction
                // yields no entry.
                var result = arrayElementNumberInfoService.GetArrayElementNumberInfoMoveStruct(uid, out arrayElementNumberInfo);
                if(result)
                {
                    // The SAC is read at the moment the instruction begins, so each entry pairs
                    // that position with the instruction's element-number value.
                    uint sac = m_SacProvider.GetCurrentSAC();
                    var sacListEntry = new SacListEntry(sac, arrayElementNumberInfo);
                    m_Entries.Add(sacListEntry);
                }
            }
        }
    }

    /// <summary>
    /// An output that ignores all calls.
    /// </summary>
    internal class BlindMC7plusExchange2 : IMC7plusExchange2
    {
        /// <summary>
        /// Created eagerly at type initialisation; the private constructor below keeps this the
        /// only instance, handed out by GetInstance.
        /// </summary>
        private static readonly BlindMC7plusExchange2 s_Instance = new BlindMC7plusExchange2();

        private BlindMC7plusExchange2()
        {
            
        }

        public static BlindMC7plusExchange2 GetInstance()
        {
            return s_Instance;
        }

        public void AddDirectArea(int uid, Area area, uint offset)
        {
        }

        public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
        }

        public void AddDirectNative(int uid, Scope scope, Location location, uint nr)
        {
        }

        public void AddImmediate(int uid, PlusType type, ulong constant)
        {
        }

        public void AddImmediateLong(int uid, PlusType type, byte[] bytes)
        {
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr, uint offset)
        {
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, Scope ptrScope, uint ptrNr,
            Scope slotScope, Location slotLocation, uint slotNr)
        {
        }

        public void AddType(PlusType type)
        {
        }

        public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag,
            bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
        }
    }
}
