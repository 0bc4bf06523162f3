/*
 * Builds failsafe networks (compile units) inside an offline block and fills them with AWL
 * statements that work on coded operands instead of standard ones. A caller first opens a unit
 * with InsertCompileUnit, AppendCompileUnit or GetCompileUnit, which sets m_CompileUnit, a fresh
 * uid provider and the temporary statement compiler. It then adds statements through the
 * AddStatement overloads, AddOperands or AddCommunicationCopySequence, and finally calls
 * WriteCompileUnit, which optimizes the collected statements and stores the unit's XML. On the
 * way, standard idents are mapped to coded counterparts: _C, _L or _H name suffixes, image and
 * channel-driver data blocks, and type operands for function blocks and multi-instances. CALL
 * statements get call info with interface, template and cardinality data, and coded instance data
 * blocks are created or refreshed on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.Safety.Compiler;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using System.Text;
using Siemens.Welrator.Safety.Compiler.Classic;
using Siemens.Automation.ObjectFrame;


using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using ProgrammingLanguage = global::Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using ConstantValueHandling = global::Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Holds the state of one compile unit at a time. Opening another unit replaces m_CompileUnit
    /// and the uid provider, but the multi-instance map survives until Dispose, and the statement
    /// list survives until WriteCompileUnit. The temporary statement compiler is set again by
    /// Insert and Append, but GetCompileUnit keeps one that already exists. Public members must not
    /// be used before a unit is open, because GetXref reads m_CompileUnit.RefId and AddStatement
    /// needs the uid provider.
    /// </summary>
    internal class F_CompileUnitFactory : IFailsafeCompileUnitFactory
    {
        #region Operand Usage
        // PLUG copied static values from BRIVOBEXCompiler
        // as CrossRefAccessKind aren't localized translation is a simple cast
        private static readonly CrossRefAccessKind[,] s_OpndUsage =
            {
                // none         a       r       v       d       s       l       
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // none
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // LD
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // =
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // = (negated)
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // CLR
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // SET
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // A                          
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // AN
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // O                          
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // ON
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // = (open/close BIE)
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // PUSH                     
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.Read,  CrossRefAccessKind.Read, CrossRefAccessKind.Read, CrossRefAccessKind.None }, // POP                      
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // NOP 0
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // NOP 1
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // JU                       
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // JC
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // JCN    
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // MCRA                     
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // MCRD
                { CrossRefAccessKind.None,  CrossRefAccessKind.Read, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // CALL                     
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // RET
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // AUF
                { CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // L                          
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write,  CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // T
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write,  CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // T-Zugriff
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.Write,  CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // T-Zugriff MCR
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // Z-Bit laden
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.Write,  CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // Z-Bit weiter1
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.Write,  CrossRefAccessKind.Write, CrossRefAccessKind.Write, CrossRefAccessKind.None }, // Z-Bit UW
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // Z-Bit  laden VKE
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // Z-Bit Weiter1 VKE
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // Z-Bit UW VKE
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // ENT
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None }, // : Label
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // CC
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // CN
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // KOP-Box
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // Zubu2
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // Zubu3
                { CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None,  CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None, CrossRefAccessKind.None }, // comment
            };
        #endregion

        #region private member

        /// <summary>
        /// Helper member for creating statement. In *.brivobex compiler mode the statements correspondeing to the F-Coding are wrapped
        /// into FFunctions. As FFunctions are not shown by the LAD-editor, we must finally remove them.
        /// This member is used by WriteCompileUnit to get an internal represantation on an empty code snipped.
        /// </summary>
        IAwlStatementCompiler m_TempAwlCompiler;

        /// <summary>
        /// Current target unit. GetXref, NetId, GetCodedCodeblockIdent and GetOperand2 all read it,
        /// so every operand created for a statement is tied to this unit's RefId as its network id.
        /// </summary>
        private IFCompileUnit m_CompileUnit;
        /// <summary>
        /// Replaced by a new FailsafeUIdProvider each time a unit is opened, so uids restart for
        /// every network and are unique only within it. Statements and cross-reference locations
        /// draw from the same counter.
        /// </summary>
        private IUIdProvider m_UidProvider;
        /// <summary>
        /// Gives access to the ident factory and ident manager that create every label, constant,
        /// type operand and access ident in this class. Dispose nulls it, so the factory cannot be
        /// used afterwards.
        /// </summary>
        private IFailsafeIdentManager m_IdentManager;
        /// <summary>
        /// Statements in the order they were appended. WriteCompileUnit hands them to the optimizer
        /// and the NOP removal, then clears the list, so each written unit starts with an empty
        /// list.
        /// </summary>
        private List<IBaseStatement> m_Statements;
        /// <summary>
        /// Label idents keyed by their label text, written only by the Label case of
        /// GetParamForStatement. The indexer assignment lets a later label with the same text
        /// replace the earlier entry, so no duplicate-key exception occurs.
        /// </summary>
        private Dictionary<string, IIdent> m_LabelDict;
        /// <summary>
        /// Filled by GetCodedCodeblockIdent, GetPolymorphCallFb and the multi-instance path of
        /// GetParamForStatement, and read by GetTypeIdentRefId. Each add is guarded by ContainsKey,
        /// so the first type operand recorded for a ref id wins. It is cleared only in Dispose, so
        /// entries persist across units.
        /// </summary>
        private readonly Dictionary<int, IIdent> m_MultiinstanceTypeId; // pair of multiinstanceIdent ref. id and typeOperand symbol id

        /// <summary>
        /// Dictionary: uid to instruction type
        /// </summary>
        Dictionary<int, IFObject> m_InstructionTypes;

        /// <summary>
        /// While it is non-null, the next statement built by AddLabelDefinition or the node
        /// AddStatement receives the label "_" plus the network number, and the field is then set
        /// to null. So only the first labelled statement after Insert or Append carries the network
        /// label.
        /// </summary>
        string m_NetworkLabel;

        /// <summary>
        /// clean/check instruction name code. The mapping is equal for KOP, FUP and BRIVOBEX code
        /// </summary>
        private IClassicCompileFactory CompileFactory { get; }

        /// <summary>
        /// Used to create general FObject instances
        /// </summary>
        private IFailsafeObjectFactory ObjectFactory { get; }

        /// <summary>
        /// Loaded lazily by GetSyntaxChecker and reused by constant parsing.
        /// GetOperandsForStatement does not use it: it loads a separate checker from CompileFactory
        /// on each call.
        /// </summary>
        ISyntaxCheck m_SyntaxChecker;

        #endregion

        #region public methods
        /// <summary>
        /// Determines the operand usage of an operand given as parInd argument of a given awloperator.
        /// </summary>
        private CrossRefAccessKind Usage(AwlOperator operation, int operandNumber)
        {
            // Index the table by operator value and a 1-based operand position; column 0 is the
            // "none" column, so position 1 maps to column 1. Any operator whose value is at or beyond the row count, or an
            // operandNumber outside 0..6, throws IndexOutOfRangeException.
            return s_OpndUsage[(int)operation, operandNumber];
        }


        /// <summary>
        /// Only stores the collaborators and creates the empty collections. No unit, uid provider
        /// or temporary compiler exists until one of the open methods runs.
        /// </summary>
        public F_CompileUnitFactory(IFailsafeIdentManager failsafeIdentManager, IClassicCompileFactory compileFactory, IFailsafeObjectFactory objectFactory)
        {
            CompileFactory = compileFactory;
            ObjectFactory = objectFactory;

            m_Statements = new List<IBaseStatement>();
            m_IdentManager = failsafeIdentManager;
            m_LabelDict = new Dictionary<string, IIdent>();
            m_MultiinstanceTypeId = new Dictionary<int, IIdent>();
        }

        /// <summary>
        /// Shortcut to the ident manager wrapped by the failsafe ident manager. It throws once
        /// Dispose has set m_IdentManager to null.
        /// </summary>
        private IIdentManagerExternal IdentManager
        {
            get { return m_IdentManager.IdentManager; }
        }

        /// <summary>
        /// Read only by the Operand case of GetParamForStatement when no node is given: the value
        /// with "_C" appended becomes a local ident, for example "Corner" becomes "Corner_C".
        /// </summary>
        public string NameOfMultiinstanceItem { get; set; }

        /// <summary>
        /// try to retrieve as IOperand the intern known IInstructionType from a given RefId
        /// </summary>
        /// <param name="uid">uid of instance fb</param>
        /// <returns>IOperand instance of Type</returns>
        IFObject GetInstructionType(int uid)
        {
            // Returns null both when no instruction type was ever recorded (the dictionary is
            // created lazily) and when the uid has no entry.
            IFObject result = null;
            if (m_InstructionTypes != null)
            {
                // TryGetValue leaves result null on a miss, so callers can treat null as "not a
                // library instruction".
                m_InstructionTypes.TryGetValue(uid, out result);
            }
            return result;
        }

        /// <summary>
        /// Set IOperand for a given uid
        /// </summary>
        /// <param name="uid">uid of instance fb</param>
        /// <param name="core">an IOperand (Type)</param>
        void SetInstructionType(int uid, IFObject core)
        {
            // The dictionary is created on the first write, which is why GetInstructionType must
            // accept a null dictionary.
            if (m_InstructionTypes == null)
            {
                m_InstructionTypes = new Dictionary<int, IFObject>();
            }
            if (m_InstructionTypes != null)
            {
                // Removing an existing key before Add makes a repeated uid overwrite its entry
                // rather than throw, so the most recent type for a uid wins.
                if (m_InstructionTypes.ContainsKey(uid))
                {
                    m_InstructionTypes.Remove(uid);
                }
                m_InstructionTypes.Add(uid, core);
            }
        }


        /// <summary>
        /// Insert one compile unit at given index. If index exceeds the number of insertions available,
        /// the unit is appended.
        /// </summary>
        /// <param name="block">Parent of Compile Unit</param>
        /// <param name="index">Position of Compile Unit</param>
        /// <param name="networkLabel">Label of Compile Unit</param>
        /// <param name="lang">Programming language of compile unit.</param>
        public bool InsertCompileUnit(IOfflineBlockBase block, int index, string networkLabel, ProgrammingLanguage lang)
        {
            // Snapshot of the existing units, used to clamp the index and, on failure, to decide
            // whether the unit at the target position must be removed.
            IEnumerable<IFCompileUnit> compileUnits = block.GetCompileUnits();
            // Cleared first, so GetCompileUnit and NetId do not report the previous unit if the
            // insertion throws before assignment.
            m_CompileUnit = null;
            m_NetworkLabel = networkLabel;
            // Removes know-how protection before the block is modified, because the insertion
            // below changes the block's content.
            UnlockBlock(block);

            if (compileUnits != null)
            {
                int i = index;
                // Clamps an index past the end to an append. For example, with 3 units and index 7
                // the unit is inserted at position 3.
                if (index >= compileUnits.Count())
                {
                    i = compileUnits.Count();
                }

                try
                {
                    // Creates the unit in the requested language at position i. If this or the
                    // conversion throws ApplicationException, the catch below runs and the method
                    // returns false.
                    m_CompileUnit = block.InsertCompileUnitAt(i, lang);          // LAD/FBD: creates an F-coded compile unit

                    // Any language other than Lad is converted right away, so all statements are
                    // built against a Lad unit, as the existing comment on the conversion
                    // explains.
                    if (lang != ProgrammingLanguage.Lad)
                    {
                        m_CompileUnit.ConvertTo(ProgrammingLanguage.Lad);        // convert to LAD as calleridents are handled as cross reference (PDL/E3)
                    }

                }
                catch (ApplicationException)
                {
                    // FUP segments which consists of not executable functions permit the addition af an BRIVOBEX segment. Functions are ignored in this case! Ungly fix (not available for mixed FBD/LAD segments)
                    if (compileUnits.Count() > i && compileUnits.ElementAt(i).ProgrammingLanguage != block.Language && compileUnits.ElementAt(i).ProgrammingLanguage == lang)
                    {
                        // Deletes the unit at i only when its language differs from the block's
                        // language and matches the requested language. Other failures leave the
                        // block's units untouched.
                        block.DeleteCompileUnitAt(i);
                    }
                    // On failure no uid provider or temporary compiler is set up for the new unit,
                    // so the caller must check the result before adding statements.
                    return false;
                }
            }

            //create dummy network stuff
            m_UidProvider = new FailsafeUIdProvider();
            // Adding statements depends on this compiler. It comes from m_CompileUnit, so this
            // point needs the insertion above to have produced a unit.
            m_TempAwlCompiler = m_CompileUnit.GetAwlCompiler();
            return true;
        }

        /// <summary>
        /// Insert one compile unit at given index. If index exceeds the number of insertions available,
        /// the unit is appended.
        /// </summary>
        /// <param name="block">Parent of Compile Unit</param>
        /// <param name="index">Position of Compile Unit</param>
        /// <param name="networkLabel">Label of Compile Unit</param>
        public void InsertCompileUnit(IOfflineBlockBase block, int index, string networkLabel)
        {
            // Passes Lad, so no language conversion happens, and discards the success flag
            // returned by the four-argument overload.
            InsertCompileUnit(block, index, networkLabel, ProgrammingLanguage.Lad);
        }

        /// <summary>
        /// Insert one compile unit at the end.
        /// </summary>
        /// <param name="block">Parent of Compile Unit</param>
        /// <param name="networkLabel">Label of Compile Unit</param>
        /// <param name="comment">Comment of Compile Unit network</param>
        /// <param name="lang">Programming language of compile unit.</param>
        public void AppendCompileUnit(IOfflineBlockBase block, string networkLabel, string comment, ProgrammingLanguage lang)
        {
            // Counted before the insertion, so the count is both the append position and, in the
            // catch, the key to finding the last unit that existed before.
            IEnumerable<IFCompileUnit> compileUnits = block.GetCompileUnits();
            // Reset so a failed append does not leave the previous unit as the current one.
            m_CompileUnit = null;
            m_NetworkLabel = networkLabel;

            try
            {
                // Inside the try, so an ApplicationException thrown while unlocking is handled
                // like a failed insertion.
                UnlockBlock(block);
                // Inserting at the current count appends the unit after all existing ones.
                m_CompileUnit = block.InsertCompileUnitAt(compileUnits.Count(), lang);       // LAD/FBD: creates an F-coded compile unit

                // Created before the optional conversion, so a unit that converted successfully
                // already has its uid counter starting at 21.
                m_UidProvider = new FailsafeUIdProvider();

                if (lang != ProgrammingLanguage.Lad)
                {
                    m_CompileUnit.ConvertTo(ProgrammingLanguage.Lad);                // convert to LAD as calleridents are handled as cross reference (PDL/E3)
                }


            }
            catch (ApplicationException)
            {
                // Removes the last pre-existing unit only if its language differs from the block's
                // language and equals the requested one. The method then returns without reporting
                // failure.
                if (compileUnits.Any() && compileUnits.ElementAt(compileUnits.Count() - 1).ProgrammingLanguage != block.Language && compileUnits.ElementAt(compileUnits.Count() - 1).ProgrammingLanguage == lang)
                {
                    block.DeleteCompileUnitAt(compileUnits.Count() - 1);
                }
                return;
            }

            // A null comment leaves the unit's comment untouched, and an empty string is still
            // written.
            if (comment != null)
            {
                m_CompileUnit.SetComment(null, comment);
            }

            // Without this instance, the statement-adding methods find m_TempAwlCompiler null and
            // create no statements, as the existing comment says.
            m_TempAwlCompiler = m_CompileUnit.GetAwlCompiler(); // we need one instance to create statement. see WriteCompileUnit
        }
        /// <summary>
        /// Insert one compile unit at the end.
        /// </summary>
        /// <param name="block">Parent of Compile Unit</param>
        /// <param name="networkLabel">Label of Compile Unit</param>
        /// <param name="comment">Comment of Compile Unit network</param>
        public void AppendCompileUnit(IOfflineBlockBase block, string networkLabel, string comment)
        {
            // Lad overload: the new unit needs no conversion.
            AppendCompileUnit(block, networkLabel, comment, ProgrammingLanguage.Lad);
        }
        private void UnlockBlock(IOfflineBlockBase block)
        {
            // The service may be missing. In that case the block is used without unlocking.
            IFailsafeKnowHowProtection pwdFacilty = this.CompileFactory.LoadKnowHowProtectionService();

            if (pwdFacilty != null)
            {
                pwdFacilty.UnlockBlock(block);
            }
        }

        /// <summary>
        /// Remove superfluous statements
        /// </summary>
        /// <remarks>
        /// Statements have been added like NOP to create the FFunctions/ FFunctionBlocks
        /// All of these NOP statements must be removed.
        /// </remarks>
        private void RemoveNopOperations()
        {
            // Only IAwlStatement entries are examined. OfType skips other statement kinds held in
            // the list.
            foreach (IAwlStatement statement in m_Statements.OfType<IAwlStatement>())
            {
                // NOPs added (see AddStatement to create compound statements [object/FUP BOX start,..])
                if (statement.Operation == AwlOperator.NopBn || statement.Operation == AwlOperator.NopBu)
                {
                    // A NOP that carries a label is kept, because the label string makes it a
                    // possible target for other statements. Only unlabelled helper NOPs are
                    // invalidated.
                    if (statement.LabelString == null)   // shall be KOP-Box start NOP only (no label)
                    {
                        // Invalidation goes through the optimizer's static helper with this unit's
                        // network id, rather than removing the statement from m_Statements.
                        FCodeOptimizer.InvalidateStatement(NetId, statement);
                    }
                }
            }
        }

        /// <summary>
        /// write a LAD/FBD compile unit
        /// </summary>
        public void WriteCompileUnit(bool getDebugInfo, bool removeNops)
        {
            // The optimizer runs before the optional NOP removal, so it still sees the helper NOP
            // statements added while the statements were being built.
            FCodeOptimizer optimizer = new FCodeOptimizer();
            optimizer.Optimize(NetId, m_Statements);

            // The compiler is fetched fresh from the unit rather than taken from
            // m_TempAwlCompiler. The XML is produced from the unit's own statement compiler.
            IAwlStatementCompiler awlCompiler = m_CompileUnit.GetAwlCompiler();

            if (removeNops)
                RemoveNopOperations();

            // The XML is read only after optimization and NOP invalidation, so it reflects both.
            string xml = awlCompiler.GetXml();

            // deliver xml string to engine.
            m_CompileUnit.Xml = xml;

            if (getDebugInfo == true)
            {
                // The property is read only for its side effect. The returned value is discarded.
                _ = m_CompileUnit.DebugUnitInformation;
            }

            // Clearing here lets the same factory build another unit without carrying statements
            // over. m_TempAwlCompiler is not reset.
            m_Statements.Clear();
        }

        /// <summary>
        /// change compile unit's language
        /// </summary>
        public void ChangeLanguage(ProgrammingLanguage lang)
        {
            // Does nothing while no unit is open.
            if (m_CompileUnit != null)
            {
                m_CompileUnit.ConvertTo(lang);
            }
        }


        /// <summary>
        /// Builds one simple statement from up to two idents. A null ident leaves that operand slot
        /// unset, and netNum is used only if the network label is still pending.
        /// </summary>
        public void AddStatement(IFailsafeRuntimegroup alg, AwlOperator op, IIdent ident1, int uid1, IIdent ident2, int uid2, int netNum)
        {
            // Returns null when no temporary compiler exists. In that case the CreateReference
            // calls below are reached with a null statement.
            IAwlStatement statement = AddStatement();

            IReference operand1 = null;
            if (ident1 != null)
            {
                // The reference binds the ident to the statement under uid1. AddOperands later
                // writes the reference's operand back into slot 0 with the same uid.
                operand1 = statement.CreateReference(uid1, ident1);
            }

            IReference operand2 = null;
            if (ident2 != null)
            {
                operand2 = statement.CreateReference(uid2, ident2);
            }

            if (statement != null)  // no valid exp. found / expresseion friendly
            {
                // Passes null for the private selector and the node, so a CALL built this way gets
                // call info without node-derived template or type data.
                AddOperands(statement, alg, op, operand1, uid1, operand2, uid2, netNum, null, null);
            }
        }

        /// <summary>
        /// Appends an empty statement to the temporary compiler and gives it the next uid. This
        /// happens before any operand xref is drawn, so the statement's uid is lower than the uids
        /// of its own operands.
        /// </summary>
        public IAwlStatement AddStatement()
        {
            IAwlStatement statement = null;
            // Without a temporary compiler, that is before a unit is opened, the method returns
            // null and records nothing.
            if (m_TempAwlCompiler != null)
            {
                statement = m_TempAwlCompiler.AppendNewStatement();
                statement.UId = m_UidProvider.GetUId();
            }

            if (statement != null)
            {
                // Recorded so that WriteCompileUnit can optimize it and RemoveNopOperations can
                // inspect it.
                m_Statements.Add(statement);
            }

            return statement;
        }

        /// <summary>
        /// Applies the operator and operands to a statement that already exists. For CALL it also
        /// builds the call info, and afterwards it attaches the pending network label, if any.
        /// </summary>
        public void AddOperands(IAwlStatement statement, IFailsafeRuntimegroup alg, AwlOperator op, IReference ident1, int uid1, IReference ident2, int uid2, int netNum = 0, string privateSel = null, IFailsafeNode node = null)
        {
            // Set before the operands so AddCallInfo and the label xref see the final operator.
            statement.Operation = op;
            if (ident1 != null)
            {
                // Slot 0 receives the ident inside the reference together with the uid of the
                // reference's location.
                statement.SetOperand(0, uid1, ident1.Operand);
            }
            if (ident2 != null)
            {
                statement.SetOperand(1, uid2, ident2.Operand);
            }

            if (op == AwlOperator.Call)          // Call
            {
                // AddCallInfo resolves the callee from ident1 and the instance data from ident2.
                // Its return value is not kept here; the call info is added to the statement
                // inside it.
                AddCallInfo(alg, statement, op, node, ident1, ident2, privateSel);
                if (alg != null)
                {
                    // Resets the open DB register after the call, so the next operand resolution
                    // does not inherit a DB opened while the call parameters were supplied.
                    alg.OpenDBRegister = 0;
                }
            }

            // Always called, but it attaches a label only while m_NetworkLabel is non-null.
            AddLabelDefinition(statement, op, netNum);
        }

        /// <summary>
        /// JUMP target support (old name FUP box).
        /// </summary>
        private void AddLabelDefinition(IAwlStatement statement, AwlOperator op, int netNum)
        {
            // Only the first statement after opening a unit gets the label, because the field is
            // cleared below.
            if (m_NetworkLabel != null)
            {
                IFormatProvider formatString = new System.Globalization.NumberFormatInfo();
                // For example, netNum 5 gives "_5". A NumberFormatInfo created with new formats
                // with culture-neutral defaults, so the digits do not depend on the current
                // culture.
                string lab = "_" + netNum.ToString(formatString);

                CrossRefLocation itern;

                int uint32;
                // Draws a new uid for the label location with access kind Label, independent of
                // the operand usage table.
                itern = GetXref(op, CrossRefAccessKind.Label, out uint32);

                // The label is an ident in Label scope whose name is the label text.
                IIdent labelIdent = m_IdentManager.IdentFactory.CreateIdent(itern, lab, OperandScope.Label);
                IReference labelOperand = statement.CreateReference(uint32, labelIdent);
                // Both the label reference and its plain string are set. RemoveNopOperations
                // checks the string.
                statement.Label = labelOperand;
                statement.LabelString = lab;
                // Consumes the pending label so no later statement in this unit repeats it.
                m_NetworkLabel = null;
            }
        }

        /// <summary>
        /// creates an instruction containing a makro.
        /// </summary>
        public void AddStatement(IFailsafeRuntimegroup group, IFailsafeCompileMakroInstruction instruction, int makroIndex,
            List<IIdent> inParams, List<IIdent> outParams, List<IIdent> outParamsHigh,
            List<IIdent> opParams, out IIdent lastTParam)
        {
            // Default label text. It is replaced whenever the instruction defines a label.
            string labelingString = "A001";
            IAwlStatement statement = null;
            IReference labelOperand = null;
            IReference operand1 = null;
            IReference operand2 = null;

            // A parameter equal to NotUsed produces no operand for that slot.
            FCompileMakroParam param1 = instruction.Param1;
            FCompileMakroParam param2 = instruction.Param2;

            // Set to null and not assigned again below, so callers always receive null.
            lastTParam = null;

            // Without a temporary compiler, statement stays null and the accesses after this block
            // fail, so a unit must be open before this overload is called.
            if (m_TempAwlCompiler != null)
            {
                statement = m_TempAwlCompiler.AppendNewStatement();
                statement.Operation = instruction.OpCode;

                if (param1 != FCompileMakroParam.NotUsed)
                {
                    // High-component instructions take their first operand from outParamsHigh
                    // instead of outParams. The input and operand lists are the same for both
                    // halves.
                    if (instruction.IsHighComponent())
                    {
                        // The instruction's own data type is passed so that constant operands in
                        // slot 1 are parsed with the type the macro expects.
                        operand1 = GetParamRef(statement, group, instruction.OpCode, param1, 1, instruction.AddInfo1, instruction.Detail1, instruction.Datatype1
                            , makroIndex, inParams, outParamsHigh, opParams);
                    }
                    else
                    {
                        operand1 = GetParamRef(statement, group, instruction.OpCode, param1, 1, instruction.AddInfo1, instruction.Detail1, instruction.Datatype1
                            , makroIndex, inParams, outParams, opParams);
                    }
                }
                if (param2 != FCompileMakroParam.NotUsed)
                {
                    //the second operand is never a type operand. Thus expected data type for constants is given as
                    //class any
                    operand2 = GetParamRef(statement, group, instruction.OpCode, param2, 2, instruction.AddInfo2, instruction.Detail2, TypeClass.Any
                        , makroIndex, inParams, outParams, opParams);
                }

                if (instruction.Label != null)
                {
                    // The label combines the instruction's label index with the macro index. For
                    // example, LabelIndex 2 and makroIndex 7 give "C7".
                    BuildLabelString(instruction.LabelIndex, makroIndex, out labelingString);

                    CrossRefLocation itern;
                    int uint32;
                    // NonOpCode is used as the operation id of the label location, whatever the
                    // statement's real operator is.
                    itern = GetXref(AwlOperator.NonOpCode, CrossRefAccessKind.Label, out uint32);
                    IIdent labelIdent = m_IdentManager.IdentFactory.CreateIdent(itern, labelingString, OperandScope.Label);
                    labelOperand = statement.CreateReference(uint32, labelIdent);
                }

                if (operand1 != null)
                {
                    // Operands are assigned straight into the operand array, bypassing SetOperand,
                    // because the references already carry their uids.
                    statement.Operands[0] = operand1;
                }
                if (operand2 != null)
                {
                    statement.Operands[1] = operand2;
                }
                if (instruction.OpCode == AwlOperator.Call)
                {
                    // The returned call info is assigned to the statement explicitly. No node or
                    // private selector is given, so no type selector is filled.
                    statement.CallInfo = this.AddCallInfo(group, statement, instruction.OpCode, null, operand1, operand2, null);
                }

                if (labelOperand != null)
                {
                    statement.Label = labelOperand;
                    statement.LabelString = labelingString;
                }

            }

            if (labelOperand != null)
            {
                // Assigns the same label string again after the block, with the same result as
                // inside it.
                statement.LabelString = labelingString;
            }

            // Copies the instruction's condition to the statement.
            statement.StatementCondition = instruction.StatementCondition;

            // The statement's uid is drawn after all operand and label uids, so in macro
            // statements the statement uid is the highest of the group.
            statement.UId = m_UidProvider.GetUId();
            // Recorded for optimization in WriteCompileUnit.
            m_Statements.Add(statement);
        }

        /// <summary>
        /// create an instruction for a given node. via AddOperands the instruction is added to the code element.
        /// </summary>
        /// <param name="genericIndex">TemplateParameterInfo in BlockInterfaceData leads to fixed interface with a dedicated index (default: -1)</param>
        public void AddStatement(IFailsafeCompileMakroInstruction instruction, IFailsafeNode node,
            IFailsafeRuntimegroup group, IHwcnInfo globalHwcnInfo, int teilpfadNr, int teilpfadInput, int genericIndex,
            out bool hasLabel)
        {
            // Default label text. It is replaced when the instruction or a pending network label
            // provides one.
            string labelingString = "A001";
            IReference labelOperand = null;

            IAwlStatement statement = null;
            // Reset first, so hasLabel is false unless operand resolution or one of the label
            // branches below sets it.
            hasLabel = false;
            if (m_TempAwlCompiler != null)
            {
                IReference operands1, operands2;

                // Tracer and Plz operands are preceded by a separate OPN statement for the
                // CTRL2_DB, so the operand is resolved with that DB open.
                if (instruction.Param1 == FCompileMakroParam.Tracer || instruction.Param1 == FCompileMakroParam.Plz)
                {
                    int currentAlgNETNUM = 0;
                    if ((node != null) && (node.Net != null))
                    {
                        // Without a node or net the network number stays 0. It matters only if the
                        // network label is still pending.
                        currentAlgNETNUM = node.Net.NetNum;
                    }

                    IIdent ident = null;
                    // With t null, CreateIdent falls through to a local ident, so CTRL2_DB is
                    // referenced by name rather than as a DB type operand.
                    ident = CreateIdent(AwlOperator.Opn, parIndex: 1,
                        t: null, blkNr: 0, name: new[] { "CTRL2_DB" },
                        block: null, uid: out int ctrl2Uid);

                    // This inserts the OPN statement. If the network label is still pending, that
                    // helper statement takes it, not the instruction statement built below.
                    AddStatement(group, AwlOperator.Opn, ident, ctrl2Uid, null, 0, currentAlgNETNUM);
                    if (group != null)
                    {
                        // Records the CTRL2 DB number as the open DB, so later operand compilation
                        // knows which DB the OPN selected.
                        group.OpenDBRegister = group.AlgInfo.Ctrl2Nr;
                    }
                }

                // The instruction statement is appended after the optional OPN, which keeps the
                // order required at run time.
                statement = m_TempAwlCompiler.AppendNewStatement();

                // Resolves both operands. hasLabel can already become true here when the first
                // operand is a label parameter.
                this.GetOperandsForStatement(statement, instruction, node, group,
                    globalHwcnInfo, teilpfadNr,
                    teilpfadInput, genericIndex,
                    out operands1, out operands2, out hasLabel);

                // A label defined by the instruction takes precedence over the pending network
                // label, which then stays pending.
                if (!string.IsNullOrEmpty(instruction.Label))
                {
                    hasLabel = true;
                    // create label for the node
                    BuildLabelString(instruction.LabelIndex, node.Block.GetLabelCounter(), out labelingString);

                    CrossRefLocation itern;
                    int uint32;
                    itern = GetXref(AwlOperator.NonOpCode, CrossRefAccessKind.Label, out uint32);
                    IIdent labelIdent = m_IdentManager.IdentFactory.CreateIdent(itern, labelingString, OperandScope.Label);
                    labelOperand = statement.CreateReference(uint32, labelIdent);
                }
                else if (m_NetworkLabel != null)
                {
                    hasLabel = true;
                    IFormatProvider formatString = new System.Globalization.NumberFormatInfo();
                    // For example, network number 3 gives "_3". Unlike AddLabelDefinition, the
                    // number is taken from the node's net.
                    labelingString = "_" + node.Net.NetNum.ToString(formatString);

                    CrossRefLocation itern;

                    int uint32;
                    itern = GetXref(AwlOperator.NonOpCode, CrossRefAccessKind.Label, out uint32);

                    IIdent labelIdent = m_IdentManager.IdentFactory.CreateIdent(itern, labelingString, OperandScope.Label);
                    labelOperand = statement.CreateReference(uint32, labelIdent);
                    // Consumed so that only this first statement carries the network label.
                    m_NetworkLabel = null;
                }
                // The operator is set after operand resolution, and the label xref above records
                // NonOpCode as its operation id.
                statement.Operation = instruction.OpCode;

                if (operands1 != null)
                {
                    IIdent typeIdent;
                    GetTypeIdentRefId(operands1, out typeIdent);
                    // Assigned directly into the operand array, because the reference already
                    // carries its own uid.
                    statement.Operands[0] = operands1;
                }
                if (operands2 != null)
                {
                    statement.Operands[1] = operands2;
                }
                if (instruction.OpCode == AwlOperator.Call)
                {
                    // Passes the node and the FEngine selector string, so
                    // FillTypeSelectorInCallInfo fills template types from the node.
                    AddCallInfo(group, statement, instruction.OpCode, node, operands1, operands2, "Siemens.Welrator.FPlus.FEngine");
                }

                if (labelOperand != null)
                {
                    statement.Label = labelOperand;
                    // Label reference and text are set together, so the NOP removal can tell
                    // labelled statements apart.
                    statement.LabelString = labelingString;
                }
            }

            //copy node statement condition from from coded instruction 
            statement.StatementCondition = instruction.StatementCondition;

            // As in the macro overload, the statement uid is drawn last, after every operand and
            // label uid.
            statement.UId = m_UidProvider.GetUId();
            m_Statements.Add(statement);
        }

        private IIdent CreateLocalIdent(CrossRefLocation xref, string name)
        {
            // local defined operands i.e. absolut disp is empty
            return m_IdentManager.IdentFactory.CreateIdent(xref, name, OperandScope.Local);
        }

        /// <summary>
        /// create instructions and operane for load and transfer instructions
        /// </summary>
        public IIdent CreateIdent(AwlOperator op, int parIndex, System.Type t, int blkNr, string[] name, IOfflineBlockBase block, out int uid)
        {
            // Dispatches on the CLR type passed in t. For constants, block numbers and global
            // accesses, blkNr is reused as the value or DB number, and name[0] is the display
            // text.
            IIdent ident = null;

            // The access kind comes from the operand usage table for op and parIndex, so the cross
            // reference marks the operand as read, write or none.
            CrossRefLocation xref = GetXref(op, parIndex, out uid);

            // BlockOperand
            if (t == typeof(IConstant))
            {
                IInitInfo initInfo = m_IdentManager.IdentManager.CreateInitInfo();
                // The number is stored as a Word constant in hexadecimal format, while name[0]
                // supplies its display text.
                initInfo.DintVal = blkNr;
                initInfo.DataType = TypeClass.Word;
                initInfo.ConstantFormat = ConstantValueHandling.Format.HEX;
                ident = m_IdentManager.IdentFactory.CreateConstant(xref, name[0], initInfo, ConstantValueHandling.FormatFlags.None);
            }
            else if (t == typeof(IFBBlock))
            {
                // FB, FC and DB cases all create a type operand from the block object. The block
                // number is not used in these cases.
                ident = m_IdentManager.IdentFactory.CreateTypeOperand(xref, block);
            }
            else if (t == typeof(IInstruction))
            {
                // Instruction idents need the exact library version of the block's coded variant.
                // The lookup is scoped by the FEngine selector string.
                var blk = block.ExtractEncapsulatedBlock<IBlock>();

                VelvoTroLibElement libBlock;
                CompileFactory.FailsafeLibraryService.ClassicService.GetCodedBlockLookupExactVersion(blk, out libBlock, "Siemens.Welrator.FPlus.FEngine");

                IFObject instructionBlock = CompileFactory.FailsafeObjectFactory.Create<IFObject>((ICoreObject)((VelvoTroLibInstruction)libBlock).GetService(typeof(IECPLInstructionProxyData)));
                // CreateInstruction also records the instruction type under this uid, so a later
                // CALL with this operand can find its callee.
                ident = CreateInstruction(xref, uid, instructionBlock, block);
            }
            else if (t == typeof(IFCBlock))
            {
                ident = m_IdentManager.IdentFactory.CreateTypeOperand(xref, block);
            }
            else if (t == typeof(IDBBlock))
            {
                ident = m_IdentManager.IdentFactory.CreateTypeOperand(xref, block);
            }
            else if (t == typeof(IGlobalAccess))
            {
                // One path element per name, without index references. For example, names
                // {"Axis","Speed"} with blkNr 10 become the path Axis.Speed in DB 10.
                PathElement[] pElem = new PathElement[name.Length];
                for (int i = 0; i < pElem.Length; i++)
                {
                    pElem[i] = new PathElement(name[i], null);
                }
                ident = m_IdentManager.IdentFactory.CreateGlobalAccess(xref, blkNr, pElem);
            }
            else
            {
                // Any other or null type creates a local ident from the first name only. Further
                // names are ignored.
                ident = this.CreateLocalIdent(xref, name[0]);
            }

            return ident;
        }

        /// <summary>
        /// create an instruction operand
        /// </summary>
        /// <param name="uid">Unique reference id across compile unit</param>
        /// <param name="inheritVersion">Creates block instance bound to exact library version</param>
        private IIdent CreateInstruction(CrossRefLocation xref, int uid, IFObject libBlock, IOfflineBlockBase part = null, string privateCompilerSelector = null, bool inheritVersion = false, bool isCallee = false)
        {
            // Local Defined Instruction with own Template Param Settings (Poko-Problem handling).
            IInstruction instruction = m_IdentManager.IdentFactory.CreateInstruction(xref, libBlock, inheritVersion);

            // When the factory returns null, no usage settings are written, but the type is still
            // recorded below unless this is a callee.
            if (instruction != null)
            {
                // An empty list is set as the template values, so this usage starts with no
                // template values.
                IList<TemplateValue> templateParams = new List<TemplateValue>();

                int blockNr;
                string origPartName;
                // A missing part yields block number 0 and a null original name for the
                // implementation details.
                GetBlockDetails(part, out blockNr, out origPartName);
                // The settings below apply to this location's usage only, identified by the xref's
                // network id and uid.
                IInstructionUsage inst = instruction.GetInstructionUsageForLocation(xref.NetId, xref.UId);

                if (privateCompilerSelector != null)
                {
                    // The private compiler selector is set only when one is given. Otherwise the
                    // usage keeps its current selector.
                    inst.PrivateCompilerSelector.SetPrivateCompilerSelector(privateCompilerSelector);
                }

                inst.TemplateValueHandler.SetTemplateValues(templateParams);
                // Every instruction created here is marked IsL3 with the part's number and
                // original name, which CopyTemplateParameter later reads back.
                inst.InstructionImplementation.SetImplementationDetails(TypeOfInstructionImplementation.IsL3, blockNr, origPartName);
            }

            // Callee instructions are skipped, so looking up the map by an operand's uid returns
            // the type of the instance operand, not that of the hidden callee.
            if (!isCallee)
            {
                this.SetInstructionType(uid, libBlock);
            }
            return instruction;
        }

        /// <summary>
        /// Helper: retrieves attrivutes from an IOfflineBlockBase instance
        /// </summary>
        private void GetBlockDetails(IOfflineBlockBase part, out int blockNr, out string origPartName)
        {
            // Defaults apply when part is null.
            blockNr = 0;
            origPartName = null;
            if (part != null)
            {
                blockNr = part.BlockNumber;
                // Library blocks report their original part name. Other blocks report their
                // current name.
                if (part is IFLibraryBlock)
                {
                    origPartName = ((IFLibraryBlock)part).OriginalPartName;
                }
                else
                {
                    origPartName = part.Name;
                }
            }
        }

        public void Dispose()
        {
            // m_TempAwlCompiler is still null when no compile unit was ever set up.
            m_TempAwlCompiler?.ClearStatements();
            // Nulling the references makes later use of the factory fail at the first access to
            // the statement list or ident manager.
            m_TempAwlCompiler = null;
            m_CompileUnit = null;
            m_UidProvider = null;
            m_IdentManager = null;
            m_Statements = null;
            m_LabelDict = null;
            m_NetworkLabel = null;

            // The map is readonly, so it is cleared rather than replaced.
            m_MultiinstanceTypeId.Clear();
        }

        public IFCompileUnit GetCompileUnit()
        {
            // May return null when no unit was opened, or when the last open attempt failed before
            // assignment.
            return this.CompileUnit;
        }

        private IFCompileUnit CompileUnit { get { return m_CompileUnit; } }

        #endregion

        #region internals

        /// <summary>
        /// Maps a standard type to its coded representation. codedType2 other than Any means the
        /// value is split into low and high parts (_L and _H). For example, Dint maps to (Word,
        /// Dint) and Int maps to (Dint, Any). Types not listed, such as Real or Byte, return false
        /// with both outputs Any.
        /// </summary>
        static internal bool GetCompiledDataType(TypeClass stdType, out TypeClass codedType1, out TypeClass codedType2)
        {
            bool isOk = true;
            codedType1 = TypeClass.Any;
            codedType2 = TypeClass.Any;
            switch (stdType)
            {
                // Bool is coded as Int, with no second component.
                case TypeClass.Bool:
                    codedType1 = TypeClass.Int;
                    break;
                case TypeClass.Word:
                case TypeClass.Int:
                    codedType1 = TypeClass.Dint;
                    break;
                // Dword, Dint and Time get two components, which is what makes callers choose the
                // _L and _H postfixes.
                case TypeClass.Dword:
                case TypeClass.Dint:
                case TypeClass.Time:
                    codedType1 = TypeClass.Word;
                    codedType2 = TypeClass.Dint;
                    break;
                case TypeClass.Pointer:
                    codedType1 = TypeClass.Pointer;
                    break;
                case TypeClass.Struct:
                    codedType1 = TypeClass.Struct;
                    break;
                case TypeClass.Timer:
                    codedType1 = TypeClass.Timer;
                    break;
                default:
                    // The false result tells callers such as GetInOutVkeParamForStatement to fall
                    // back to the _C postfix.
                    isOk = false;
                    break;
            }
            return isOk;
        }

        /// <summary>
        /// Opens an existing unit by position. An index at or beyond the count returns false and
        /// leaves m_CompileUnit null.
        /// </summary>
        public bool GetCompileUnit(IFCodeBlock block, int index)
        {
            bool success = false;
            IEnumerable<IFCompileUnit> compileUnits = block.GetCompileUnits();
            m_CompileUnit = null;

            if (compileUnits.Count() > index)
            {
                // ElementAt walks the enumeration, so the index is zero-based in the block's unit
                // order.
                m_CompileUnit = compileUnits.ElementAt(index);
                // A fresh uid counter is created, so uids restart at 21 for this unit as well.
                m_UidProvider = new FailsafeUIdProvider();
                success = true;

                // An existing temporary compiler is kept. Only the first opened unit supplies one
                // here.
                if (m_TempAwlCompiler == null)
                {
                    m_TempAwlCompiler = m_CompileUnit.GetAwlCompiler();
                }
            }
            return success;
        }

        /// <summary>
        /// Get a refernece for an operator type by its position and retrieve its uid (uint)
        /// </summary>
        private CrossRefLocation GetXref(AwlOperator op, CrossRefAccessKind accessKind, out int uid)
        {
            // Each call draws a new uid and returns it through the out parameter, so every
            // location is unique within the unit.
            CrossRefLocation itern = new CrossRefLocation();
            itern.UId = uid = m_UidProvider.GetUId();
            itern.AccessKind = accessKind;
            // The operator's numeric value is stored as the operation id.
            itern.OperationId = (int)op;
            // Requires an open unit. The location is always bound to the current unit's RefId.
            itern.NetId = m_CompileUnit.RefId;
            return itern;
        }

        /// <summary>
        /// Get a refernece for an operator type by its position and retrieve its uid (uint)
        /// </summary>
        private CrossRefLocation GetXref(AwlOperator op, int parIndex, out int uid)
        {
            // The access kind is taken from the operand usage table for op and the 1-based
            // parameter position.
            return GetXref(op, Usage(op, parIndex), out uid);

        }
        /// <summary>
        /// retrieve this networks refernece id (intant's uint)
        /// </summary>
        public int NetId
        {
            // Returns 0 while no unit is open, so it does not throw, unlike GetXref.
            get
            {
                int netId = 0;
                if (m_CompileUnit != null)
                {
                    netId = m_CompileUnit.RefId;
                }
                return netId;
            }
        }

        /// <summary>
        /// create label for jump operation in KOP Code
        /// </summary>
        private void BuildLabelString(int labelIndex, int labelCounter, out string labelString)
        {
            // label is dedicated by OPs index (position of KB's instruction), and a token subscribed (A..Z) by the OPs label value.
            IFormatProvider formatString = new System.Globalization.NumberFormatInfo();
            // The letter is 'A' shifted by labelIndex: 0 gives 'A' and 2 gives 'C'. An index above
            // 25 yields characters past 'Z'.
            char lab = (char)((int)'A' + labelIndex);
            string posString = labelCounter.ToString(formatString);
            labelString = lab.ToString(formatString);
            // The counter is appended after the letter. For example, labelIndex 1 with counter 40
            // gives "B40".
            labelString = labelString + posString;
        }

        private IAccessLookupResult GetCompiledOperandAdress(ISimpleAccess stdIdent, IFailsafeRuntimegroup alg,
            bool highStruct, int dbNrTq, out int codedDbNr, out ushort byteAdr, out ushort bitAdr)
        {
            // Stays null unless the coded DB lookup at the end succeeds, which callers can use as
            // the success signal.
            IAccessLookupResult accessRes = null;

            // Get open dbNr based on runtime group and TQ-parameter for RunTimegroup functions 
            int dbNr = dbNrTq;  // prio (1): open database set by tq, (2): opendb set by the execution group statement
            // A DB number given by the caller wins. Only a zero value falls back to the runtime
            // group's open DB register.
            if ((dbNr == 0) && (alg != null))
            {
                dbNr = alg.OpenDBRegister;
            }

            TypeClass codedType1, codedType2;
            // Only codedType2 is used below, to decide whether the innermost member gets a _C or
            // an _L/_H postfix.
            F_CompileUnitFactory.GetCompiledDataType(stdIdent.Type.TypeClass, out codedType1, out codedType2); // clean type => compiled type mapping

            byteAdr = 0;
            bitAdr = 0;
            // Starts as the caller's value, which can be 0 even when dbNr came from the register.
            // It changes only when an image DB number is found.
            codedDbNr = dbNrTq;
            if (dbNr != 0)
            {
                // access to standard datablock which is not present in the target hw.
                // a mapping table is provided: stdDbNr->codeDbNr
                IFolder program = alg.Program.BlockContainer;
                // Looks the standard DB up by number in the runtime group's program container. The
                // first match is used.
                IEnumerable<IOfflineBlockBase> dbBlocks = CompileFactory.BlockFinder.FindBlockByAdress(program, BlockClass.Db, dbNr);
                IOfflineBlockBase stdDb = null;

                if ((dbBlocks != null) && dbBlocks.Any())
                {
                    stdDb = dbBlocks.First();
                }

                if ((stdDb != null) && (stdDb.BlockInterface != null))
                {
                    // get the element by its symbolic address
                    IAccessLookupResult stdRec = AbsoluteAccess
                           .GeneralAccess(stdIdent.Type.TypeClass, (int)stdIdent.AbsOffset, 0)
                           .HavingSize(stdIdent.BitSize)
                           .Into(AbsoluteAccessTarget.DB)
                           .Lookup(stdDb.ExtractEncapsulatedCoreObject());
                    // When the typed lookup fails, the element is looked up again at the offsets
                    // reported by GetMemberInfo. Because GetMemberInfo always reports a base
                    // offset of 0, the retry targets offset 0 with the failed result's bit size,
                    // or 0 bits when the result is null.
                    if ((stdRec == null) || (stdRec.Result != AccessLookupResult.Ok))
                    {
                        // access as byte sequence if element is not found by its (prev.) type type given
                        int baseOffset;
                        int relOffset;
                        int bitsize;
                        GetMemberInfo(stdRec, out baseOffset, out relOffset, out bitsize);
                        stdRec = AbsoluteAccess
                            .GeneralAccess(stdIdent.Type.TypeClass, baseOffset, 0)
                            .HavingSize((uint)bitsize)
                            .Into(AbsoluteAccessTarget.DB)
                            .Lookup(stdDb.ExtractEncapsulatedCoreObject());

                    }

                    if ((stdRec != null) && (stdRec.Result == AccessLookupResult.Ok))
                    {
                        // get the mapping dbNr
                        int dbNrNew = alg.GetImageDbNr(dbNr);
                        if (dbNrNew != 0)
                        {
                            // fist codedDbNr is the number of the coded database linked to the standard database (user view).
                            codedDbNr = dbNrNew;
                        }

                        // Searches with dbNrNew even when it is 0, in which case usually no coded
                        // DB is found and the result stays null.
                        IOfflineBlockBase codedDb = CompileFactory.BlockFinder.FindBlockByAdress(program, BlockClass.Db, dbNrNew).FirstOrDefault();
                        if (codedDb != null)
                        {
                            // now map the found standard   datablock item to its coded datablock ...
                            IMember stdMember = stdRec.Member;
                            List<AccessPathPart> navi = new List<AccessPathPart>();

                            IMemberContainer prevMember = stdMember;
                            bool isMemberFirst = true;

                            // Walks from the member up to its section or root, prepending each
                            // name, so the path reads from outer to inner.
                            while (prevMember != null)
                            {
                                if (prevMember.IsSection || (prevMember is IMemberRoot))
                                {
                                    break; // resource is never affected by a V-Index (also static resource!)!, so we can skip compilation of '_L' or '_H' of resources
                                }
                                string memberName = prevMember.Name;

                                // attach a postfix if we have to evtalin single part of a REAL/DWORD/DINT type
                                if (codedType2 == TypeClass.Any || !isMemberFirst)
                                {
                                    memberName = memberName + "_C";
                                }
                                else
                                {
                                    if (highStruct)
                                    {
                                        memberName = memberName + "_H";
                                    }
                                    else
                                    {
                                        memberName = memberName + "_L";
                                    }
                                }
                                // Inserting at index 0 builds the path from outside to inside
                                // while the loop walks upward.
                                navi.Insert(0, new AccessPathPart(memberName));
                                prevMember = prevMember.Parent;
                                isMemberFirst = false;
                            }

                            // The coded DB's interface is searched with the translated path.
                            // Failure leaves the address outputs at 0.
                            accessRes = ((IIECPLObject)codedDb.ExtractEncapsulatedBlock<IBlock>()).BlockInterface.Lookup(navi.ToArray());
                            if ((accessRes != null) && (accessRes.Result == AccessLookupResult.Ok))
                            {
                                int baseOffset;
                                int relOffset;
                                int bitsize;

                                GetMemberInfo(accessRes, out baseOffset, out relOffset, out bitsize);
                                // Splits an absolute bit address into byte and bit parts. For
                                // example, bit 83 gives byte 10, bit 3.
                                uint bitAdrAbs = (uint)(baseOffset + relOffset);
                                byteAdr = (ushort)(bitAdrAbs / 8);
                                bitAdr = (ushort)(bitAdrAbs % 8);
                            }
                        }
                    }
                }
            }

            return accessRes;
        }

        private bool GetMemberInfo(IAccessLookupResult accessResult, out int baseOffset, out int relOffset, out int bitsize)
        {
            // Returns true for any non-null result, even when the member or its offsets are
            // missing, in which case all outputs stay 0.
            bool res = false;
            baseOffset = 0;
            relOffset = 0;
            bitsize = 0;

            if (accessResult != null)
            {
                res = true;
                IMember member = accessResult.Member;
                if (member != null)
                {
                    IMemoryLayout memberMlayout = member.MemoryLayout;

                    if (memberMlayout.HasOffsets)
                    {
                        // The base offset is always 0. Callers that add base and relative offset
                        // therefore rely on the relative value alone.
                        baseOffset = 0;
                        if (memberMlayout.Member != null)
                        {
                            // For plain members, the relative offset and bit size come from the
                            // member layout.
                            relOffset = memberMlayout.Member.Relative;
                            bitsize = memberMlayout.Member.BitSize;
                        }
                        else if (memberMlayout.MultiFB != null)
                        {
                            // For multi-instance FB members, the offset and size come from the
                            // multi-FB layout.
                            relOffset = memberMlayout.MultiFB.TComOffset;
                            bitsize = memberMlayout.MultiFB.TComSize;
                        }
                        else
                        {
                            // Without a member or multi-FB layout, only the size from the type
                            // data is known and the offset stays 0.
                            bitsize = (int)member.TypeData.BitSize;
                        }
                    }
                }
            }
            return res;
        }

        private int GetChannelNumber(ISimpleAccess ident, IFailsafeModuledataInfo bgInfo)
        {
            int chanNr = 0;
            // The module's logical byte address converted to a bit address, so that tmpInput below
            // is the operand's bit offset inside the module.
            int stdbyteadr = bgInfo.LogicalAdress * 8;
            // Bit offset of the operand from the start of the module. For example, logical address
            // 10 (bit 80) and absolute offset 115 give 35.
            int tmpInput = (int)(((ISimaticStorageExtended)ident).AbsOffset - stdbyteadr);
            // The real-channel area is counted as 4 bytes per channel, the int-channel area as 2
            // bytes per channel, and bool channels as raw bytes. Input counts are used unless the
            // operand is an output.
            int sumMemberInpRealBit = bgInfo.AnzChannelRealIn * 4;
            int sumBitIn = bgInfo.AnzBoolByteIn;
            int sumInpIntBit = bgInfo.AnzChannelIntIn * 2;

            if (ident.Range == OperandRange.Output)
            {
                sumBitIn = bgInfo.AnzBoolByteOut;
                sumInpIntBit = bgInfo.AnzChannelIntOut * 2;
                sumMemberInpRealBit = bgInfo.AnzChannelRealOut * 4;
            }
            // All three areas are converted from bytes to bits so they can be subtracted from the
            // bit offset.
            sumBitIn *= 8;
            sumInpIntBit *= 8;
            sumMemberInpRealBit *= 8;

            if (ident.Type.TypeClass == TypeClass.Bool)
            {
                // For Bool, the real area is skipped and the remaining bit offset is the channel
                // number. For example, 1 real channel (32 bits) and offset 35 give channel 3.
                int anzchanBefore = sumMemberInpRealBit;   // still (right side) aligned
                chanNr = (tmpInput - anzchanBefore);
            }
            else if ((ident.Type.TypeClass == TypeClass.Byte)
                || (ident.Type.TypeClass == TypeClass.Char))
            {
                // Byte and Char use the byte offset inside the module directly, without skipping
                // any area.
                chanNr = (tmpInput) / 8;
            }
            else if ((ident.Type.TypeClass == TypeClass.Int) || (ident.Type.TypeClass == TypeClass.Word))
            {
                // For Int and Word, the real and bool areas are skipped and the rest is divided by
                // 16. For example, 32 real bits, 16 bool bits and offset 64 give (64-48)/16 = 1.
                int anzchanBefore = sumMemberInpRealBit + sumBitIn;

                chanNr = (tmpInput - anzchanBefore) / (16);
            }
            else if (Is32BitType(ident.Type.TypeClass))
            {
                // 32-bit types skip the real, bool and int areas and divide by 32. Types in no
                // branch return channel 0.
                int anzchanBefore = sumMemberInpRealBit + sumBitIn + sumInpIntBit;
                chanNr = (tmpInput - anzchanBefore) / 32;
            }
            return chanNr;
        }

        private IAccessLookupResult GetDbElementInfo(IFolder parent, int dbNr, AccessPathPart[] navi, out uint absOffset, out OperandWidth width)
        {
            IAccessLookupResult res = null;
            absOffset = 0;
            // Word is the width reported when the element cannot be resolved, or when neither its
            // size nor its type selects another width.
            width = OperandWidth.Word;

            // The DB is searched by number within the CPU of the given folder, so the folder must
            // belong to a CPU.
            IOfflineBlockBase datab = CompileFactory.BlockFinder.FindBlockByAdress(parent.Cpu, BlockClass.Db, dbNr).FirstOrDefault();
            if (datab != null)
            {
                IMemberDataView dataView = CompileFactory.CreateClassicBlockHelper().CreateDataView(datab);
                IBLBlockInterface intf = ((IIECPLObject)datab.ExtractEncapsulatedBlock<IBlock>()).BlockInterface;
                if (intf != null)
                {
                    // Offsets are recalculated before the lookup, so the member layout reports the
                    // block's current offsets.
                    intf.CalculateOffsets();
                    res = intf.Lookup(navi);

                    AccessResult dbItem = dataView.Lookup(navi);
                    // Offset and width are filled only when both the interface lookup and the data
                    // view lookup succeed. The interface result is returned even when it is not
                    // Ok.
                    if ((res != null) && (res.Result == AccessLookupResult.Ok) && (dbItem.State == AccessLookupResult.Ok))
                    {
                        IMember member = dbItem.Member;

                        int baseOffset;
                        int relOffset;
                        int bitsize;

                        GetMemberInfo(res, out baseOffset, out relOffset, out bitsize);

                        // GetMemberInfo always reports a base offset of 0, so this is the relative
                        // offset of the member.
                        absOffset = (uint)(baseOffset + relOffset);

                        GetOperandWidth(bitsize, member, ref width);
                    }
                }
            }
            return res;
        }

        private void GetOperandWidth(int bitsize, IMember member,
            ref OperandWidth width)
        {
            // An exact size of 1, 8, 16 or 32 bits decides the width first. Only other sizes fall
            // through to the type check.
            switch (bitsize)
            {
                case 1:
                    width = OperandWidth.Bool;
                    return;
                case 8:
                    width = OperandWidth.Byte;
                    return;
                case 16:
                    width = OperandWidth.Word;
                    return;
                case 32:
                    width = OperandWidth.Dint;
                    return;
                default:
                    break;
            }
            // For example, a 0-bit size with type Time gives Dint. Unlisted types keep the
            // caller's width unchanged.
            switch (member.TypeData.OperandType)
            {
                case TypeClass.Bool:
                    width = OperandWidth.Bool;
                    break;
                case TypeClass.Byte:
                case TypeClass.Char:
                    width = OperandWidth.Byte;
                    break;
                case TypeClass.Word:
                case TypeClass.Int:
                    width = OperandWidth.Word;
                    break;
                case TypeClass.Dword:
                case TypeClass.Dint:
                case TypeClass.Time:
                    width = OperandWidth.Dint;
                    break;
                default:
                    break;
            }
        }

        private IIdent CreateDatablockItemIdent(IFailsafeRuntimegroup alg, int dbNr, AccessPathPart[] navigator, CrossRefLocation xref)
        {
            IIdent elem = null;

            // The lookup is used only as an existence check. Null means the DB or its interface is
            // missing, and no ident is created.
            if (GetDbElementInfo(alg.Program.BlockContainer, dbNr, navigator, out uint absOffset, out OperandWidth width) != null)
            {
                int index = 0;
                PathElement[] globElems = new PathElement[navigator.Length];
                foreach (AccessPathPart item in navigator)
                {
                    globElems[index++] = new PathElement(item.Name, null);
                }

                // access knows tag name .. this identfies standard dbs as they are no autmatically converted to coded DBs.
                elem = m_IdentManager.IdentFactory.CreateGlobalAccess(xref, dbNr, globElems);

                // Falls back to an absolute access at the offset and width found above, if the
                // factory cannot build the symbolic access.
                if (elem == null)
                {
                    elem = m_IdentManager.IdentFactory.CreateGlobalAccess(xref, dbNr, absOffset, width);
                }
            }

            return elem;
        }

        private void CompileOperand(IFailsafeRuntimegroup alg, ISimpleAccess stdIdent,
            CrossRefLocation xref,
            bool highStruct, int dbNrTq,
            out IIdent codedIdent)
        {
            // Set when an input or output operand belongs to an F-peripheral module, in which case
            // the value is read from the module's channel-driver DB.
            bool isMappingIm = false;
            bool needsPObject = false;
            IBlock codeBlock = null;
            ushort chaDrivDbNr;
            IFailsafeModuledataInfo moduleData = null;

            IFormatProvider formatString = new NumberFormatInfo();

            codedIdent = null;

            TypeClass codedType1, codedType2;
            // The split information decides the _C, _L or _H postfix of the coded parameter names
            // below.
            F_CompileUnitFactory.GetCompiledDataType(stdIdent.Type.TypeClass, out codedType1, out codedType2);


            switch (stdIdent.Range)
            {
                case OperandRange.Input:
                case OperandRange.Output:
                    // moduleData is filled by the check. A non-peripheral input or output instead
                    // sets needsPObject.
                    isMappingIm = F_Param.IsFPeripherieParam(stdIdent, alg.Program, out moduleData);
                    if (isMappingIm)
                    {
                        break;
                    }
                    // Operands that set needsPObject, non-peripheral inputs and outputs and flags,
                    // fall into no ident-creating branch below, so codedIdent stays null for them.
                    needsPObject = true;
                    break;

                case OperandRange.Flags:
                    needsPObject = true;
                    break;
            }

            if (isMappingIm && (moduleData != null))
            {
                // A channel-driver DB number of 0 leaves codedIdent null, since the navigator is
                // built only for a non-zero DB.
                chaDrivDbNr = (ushort)(moduleData.ChanneldriverDatablockNumber); // its DB Name:IM_BG_ + modInfo.LogicalAdress;
                // The channel number goes into the member names below. For example, Bool input
                // channel 3 becomes I3_C.
                int chanNr = GetChannelNumber(stdIdent, moduleData);
                if (chaDrivDbNr != 0)
                {
                    AccessPathPart[] navigator = new AccessPathPart[2];

                    // The first path part names the module's entry in the driver DB, formatted
                    // with the module's logical address.
                    navigator[0] = new AccessPathPart(string.Format(formatString, FailsafeCodedDriverValuesDataBlock.ParnameBg, moduleData.LogicalAdress));
                    if (stdIdent.Range == OperandRange.Input)
                    {
                        if (stdIdent.Type.TypeClass == TypeClass.Bool)
                        {
                            navigator[1] = new AccessPathPart(string.Format(formatString, "I{0}_C", chanNr));
                        }
                        else if (Is32BitType(stdIdent.Type.TypeClass))
                        {
                            // 32-bit inputs are split into V_DINT<n>_H and V_DINT<n>_L. Other
                            // non-Bool inputs use V_INT<n>_C.
                            if (highStruct)
                            {
                                navigator[1] = new AccessPathPart(string.Format(formatString, "V_DINT{0}_H", chanNr));
                            }
                            else
                            {
                                navigator[1] = new AccessPathPart(string.Format(formatString, "V_DINT{0}_L", chanNr));
                            }

                        }
                        else
                        {
                            navigator[1] = new AccessPathPart(string.Format(formatString, "V_INT{0}_C", chanNr));
                        }
                    }
                    else
                    {
                        // Outputs use the Q, U_DINT and U_INT names in place of I, V_DINT and
                        // V_INT, with the same postfix rules.
                        if (stdIdent.Type.TypeClass == TypeClass.Bool)
                        {
                            navigator[1] = new AccessPathPart(string.Format(formatString, "Q{0}_C", chanNr));
                        }
                        else if (Is32BitType(stdIdent.Type.TypeClass))
                        {
                            if (highStruct)
                            {
                                navigator[1] = new AccessPathPart(string.Format(formatString, "U_DINT{0}_H", chanNr));
                            }
                            else
                            {
                                navigator[1] = new AccessPathPart(string.Format(formatString, "U_DINT{0}_L", chanNr));
                            }
                        }
                        else
                        {
                            navigator[1] = new AccessPathPart(string.Format(formatString, "U_INT{0}_C", chanNr));
                        }
                    }

                    if (alg != null)
                    {
                        // The driver DB becomes the open DB, so later operands of the same
                        // statement sequence resolve against it.
                        alg.OpenDBRegister = chaDrivDbNr;
                    }

                    codedIdent = this.CreateDatablockItemIdent(alg, chaDrivDbNr, navigator, xref);
                    return;
                }
            }
            else
            {
                if (!needsPObject)  // Std DB SVAlue DB
                {
                    // Operands in other ranges, and peripheral operands without module data, come
                    // from the runtime group's own DB. alg must be non-null here.
                    chaDrivDbNr = (ushort)alg.AlgInfo.AlgDbNr;

                    // Supply Param Settings for CFG operands: L0,...,
                    AccessPathPart[] navigator = new AccessPathPart[1];
                    // For example, a Dint with highStruct true takes "_H", and a Bool takes "_C".
                    string tmp = GetParamNamePostfix(codedType2, highStruct);
                    navigator[0] = new AccessPathPart(FInterfaceGenerator.BuildCodedParamName(stdIdent, tmp));

                    if (alg != null)
                    {
                        alg.OpenDBRegister = chaDrivDbNr;
                    }

                    codedIdent = this.CreateDatablockItemIdent(alg, chaDrivDbNr, navigator, xref);
                }
                else if ((codeBlock == null) && (stdIdent.Range == OperandRange.Local))
                {
                    OperandWidth width = OperandWidth.Word;
                    TypeClass codedType = codedType1;
                    if (highStruct)
                    {
                        codedType = codedType2;
                    }
                    switch (codedType)
                    {
                        case TypeClass.Bool:
                            width = OperandWidth.Bool;
                            break;
                        case TypeClass.Byte:
                        case TypeClass.Char:
                            width = OperandWidth.Byte;
                            break;
                        case TypeClass.Word:
                        case TypeClass.Int:
                            width = OperandWidth.Word;
                            break;
                        case TypeClass.Real:
                        case TypeClass.Dword:
                        case TypeClass.Dint:
                            width = OperandWidth.Dint;
                            break;
                        default:
                            break;
                    }

                    int coDbNr;
                    ushort byteAdress, bitAdress;
                    this.GetCompiledOperandAdress(stdIdent, alg,
                        highStruct, dbNrTq, out coDbNr, out byteAdress, out bitAdress);
                    //if is a none fail-safe datablock convert the types ..
                    if (codedIdent == null)
                    {
                        if (alg != null)
                        {
                            alg.OpenDBRegister = coDbNr;
                        }
                        codedIdent = m_IdentManager.IdentFactory.CreateGlobalAccess(xref,
                            coDbNr,
                            (uint)byteAdress * 8 + bitAdress, width);
                    }
                }

            }
        }


        /// <summary>
        /// Returns "_C" for values coded as a single component and "_L" or "_H" for split ones,
        /// matching the member names built elsewhere.
        /// </summary>
        private string GetParamNamePostfix(TypeClass codedType2, bool highStruct)
        {
            string paramPostfix = "_C";
            if (codedType2 != TypeClass.Any)
            {
                if (highStruct)
                {
                    paramPostfix = "_H";
                }
                else
                {
                    paramPostfix = "_L";
                }
            }
            return paramPostfix;
        }

        /// <summary>
        /// Real counts as 32 bits here, although GetCompiledDataType does not split it.
        /// </summary>
        private bool Is32BitType(TypeClass type)
        {
            if ((type == TypeClass.Dint)
                || (type == TypeClass.Dword)
                || (type == TypeClass.Time)
                || (type == TypeClass.Real))
            {
                return true;
            }
            return false;
        }

        private bool CompileConst(IConstant stdIdent,
            CrossRefLocation xref,
            bool highStruct,
            out IIdent codedIdent)
        {
            // Not decoded here. It is used only as a multiplier in the formulas below.
            int mult = -31541;  // inverts constant value
            int newval = 0;
            string constRepresentation = "0";
            TypeClass codedDataType = TypeClass.Any;


            // The constant's text is parsed into value fields, and its width chooses which field
            // is used.
            IInitInfo parsedData = GetParsedConstantInfo(stdIdent);

            codedIdent = null;
            switch (stdIdent.Width)
            {
                case OperandWidth.Word:
                    // Word constants become Dint: value times mult minus 1. For example, 2 gives 2
                    // * -31541 - 1 = -63083.
                    newval = parsedData.S7IntVal * mult - 1;
                    codedDataType = TypeClass.Dint;
                    break;
                case OperandWidth.Dint:
                    // Computed in long so that the product of a full Dint and mult does not
                    // overflow before it is split.
                    long newvalue = (long)(parsedData.DintVal) * mult - 1;

                    if (highStruct)
                    {
                        codedDataType = TypeClass.Dint;
                        // High part: an arithmetic shift by 16 bits. For example, for 2 the
                        // product minus 1 is -63083, and -63083 >> 16 = -1.
                        newvalue = newvalue >> 16;

                        newval = (int)newvalue;
                    }
                    else
                    {
                        codedDataType = TypeClass.Int;
                        // Low part: truncation to 16 bits. For example, -63083 becomes 2453
                        // (-63083 + 65536), coded as Int.
                        newvalue = (short)newvalue;

                        newval = (int)newvalue;
                    }
                    break;
            }
            IFormatProvider formatString = new NumberFormatInfo();
            constRepresentation = newval.ToString(formatString);

            // Widths other than Word and Dint leave the type at Any, so no constant is created and
            // codedIdent stays null, although the method still returns true.
            if (codedDataType != TypeClass.Any)
            {
                IInitInfo initInfo = m_IdentManager.IdentManager.CreateInitInfo();
                initInfo.DintVal = newval;
                initInfo.DataType = codedDataType;
                // The computed number, not the original text, becomes the constant's display text.
                codedIdent = m_IdentManager.IdentFactory.CreateConstant(xref, constRepresentation, initInfo, ConstantValueHandling.FormatFlags.FormatName);
            }
            return true;

        }

        private IInitInfo GetParsedConstantInfo(IConstant stdIdent)
        {
            // Uses the absolute display string when present, and the display form otherwise.
            string parseString = stdIdent.AbsDispString;
            if (parseString.IsNullOrEmpty())
            {
                parseString = stdIdent.Display();
            }

            IInitInfo parsedData;
            // Parsed with the constant's own data type. The parse output is returned as is, with
            // no check of its success.
            GetSyntaxChecker().InitValue(parseString, stdIdent.ConstantValue.DataType, out parsedData, false);
            return parsedData;
        }

        private string[] GetCodedDbElemNames(IGlobalAccess globAccess, TypeClass type2, bool highStruc)
        {
            IAccessObject[] accessObjects = globAccess.AccessObjects;
            int sizeNames = accessObjects.Length;
            List<string> pathElems = new List<string>();

            // Index 0 of the access objects is skipped. A single access object therefore yields an
            // empty name array.
            for (int ind = 1; ind < sizeNames; ind++)
            {
                string pathElem = accessObjects[ind].Name;
                if (ind < (sizeNames - 1))
                {
                    // Every intermediate member gets "_C". Only the last element gets the
                    // type-dependent postfix through BuildCodedParamName.
                    pathElem = pathElem + "_C";
                }
                else
                {
                    string paramPostfix = GetParamNamePostfix(type2, highStruc);
                    pathElem = FInterfaceGenerator.BuildCodedParamName(accessObjects[ind], paramPostfix);
                }
                pathElems.Add(pathElem);

            }
            return pathElems.ToArray();
        }
        private void GetCodedDbElem(IFailsafeNode node, IGlobalAccess globAccess,
            CrossRefLocation xref,
            bool highStruct,
            out IIdent codedIdent)            // 8 or 16, 32
        {
            codedIdent = null;
            TypeClass codedType1, codedType2;
            F_CompileUnitFactory.GetCompiledDataType(globAccess.Type.TypeClass, out codedType1, out codedType2);

            IOfflineBlockBase db;
            // The DB object comes from the access itself when possible, otherwise from the program
            // by the access's DB number.
            if (!CompileFactory.FailsafeObjectFactory.TryCreate<IOfflineBlockBase>(globAccess.GetBlock(), out db))
            {
                db = node.Block.Program.GetBlock(BlockClass.Db, globAccess.DBNumber);
            }

            // Both a missing DB and a DB written in an F language take this path. Only a standard
            // DB that is not in an F language is redirected to the runtime group DB below.
            if ((db == null) || CompileFactory.CreateClassicBlockHelper().IsFLanguage(db))
            {
                // not a coded std.db

                // 1. check for driver db access using its tag name
                node.Net.Parent.Group.OpenDBRegister = globAccess.DBNumber;
                IIdent driverAccess = GetCodedIdentFromCdvDb(node, globAccess, xref, db);
                if (driverAccess != null)
                {
                    codedIdent = driverAccess;
                }
                else // default (fiis blocks, tests ...)
                {
                    // A zero image number means no mapping, and the original DB number is kept.
                    int diagDbNr = node.Block.Group.GetImageDbNr(globAccess.DBNumber);

                    if (diagDbNr == 0)
                    {
                        diagDbNr = globAccess.DBNumber;
                    }
                    // Builds the coded path with _C on inner members and the split postfix on the
                    // last one.
                    string[] pathElems = GetCodedDbElemNames(globAccess, codedType2, highStruct);

                    PathElement[] paElem = new PathElement[pathElems.Length];
                    int index = 0;
                    foreach (var item in pathElems)
                    {
                        paElem[index++] = new PathElement(item, null);
                    }

                    codedIdent = IdentManager.IdentFactory.CreateGlobalAccess(xref, diagDbNr, paElem);
                }
            }
            else
            {
                // Accesses to a standard DB are redirected to one coded parameter in the runtime
                // group's algorithm DB, whose number also becomes the open DB.
                int dbNr = node.Block.Group.AlgDB.BlockNumber;
                node.Net.Parent.Group.OpenDBRegister = dbNr;

                // Supply Param Settings for CFG operands: L0,...,
                string paramPostfix = GetParamNamePostfix(codedType2, highStruct);

                // The third argument true changes how BuildCodedParamName forms the name. Its
                // effect lies inside that helper.
                string codedParamName = FInterfaceGenerator.BuildCodedParamName(globAccess, paramPostfix, true);
                PathElement[] pElem = new PathElement[1] { new PathElement(codedParamName, null)};
                codedIdent = IdentManager.IdentFactory.CreateGlobalAccess(xref, dbNr, pElem);
            }
        }

        private IIdent GetCodedIdentFromCdvDb(IFailsafeNode node, IGlobalAccess globAccess, CrossRefLocation xref, IOfflineBlockBase idb)
        {
            IIdent codedIdent = null;

            if (idb != null)
            {
                // Only instance DBs that the program reports as channel-driver IDBs are mapped.
                // For others the method returns null.
                if (node.Block.Group.ProgramIntern.IsDriverIdb(idb.BlockNumber, out var blkInfo))
                {
                    // channel driver IDB are mapped to codable coded dbs
                    if (blkInfo != null)
                    {
                        IOfflineBlockBase coDb = node.Block.Program.GetBlock(BlockClass.Db, blkInfo.ChanneldriverDatablockNumber);
                        if (coDb != null)
                        {
                            IMemberDataView dataViewDBCoded = CompileFactory.CreateClassicBlockHelper().CreateDataView(coDb); //IOfflineBlockBase from CDVDB

                            if (dataViewDBCoded != null)
                            {
                                // Only components whose names start with QBAD_I_ or QBAD_O_ are
                                // translated. Any other component returns null.
                                if (globAccess.ComponentName.StartsWith("QBAD_I_") || globAccess.ComponentName.StartsWith("QBAD_O_"))
                                {

                                    IFormatProvider formatString = new NumberFormatInfo();
                                    AccessPathPart[] navigator = new AccessPathPart[2];
                                    navigator[0] = new AccessPathPart(string.Format(formatString, "BG{0}", blkInfo.LogicalAdress));

                                    int diagMapperNr = 0;

                                    string accPathPartLeadIdentifier = "QBAD_I_{0}_C";
                                    string accPathPartIdentifier = "QBAD_I_";

                                    if (globAccess.ComponentName.StartsWith("QBAD_O_"))
                                    {
                                        accPathPartLeadIdentifier = "QBAD_O_{0}_C";
                                        accPathPartIdentifier = "QBAD_O_";
                                    }

                                    // Removes the prefix to leave the channel number text. For
                                    // example, "QBAD_I_5" leaves "5".
                                    accPathPartIdentifier = globAccess.ComponentName.Replace(accPathPartIdentifier, string.Empty);

                                    // A failed parse leaves diagMapperNr at 0, so a non-numeric
                                    // remainder maps to QBAD_I_0_C or QBAD_O_0_C.
                                    int.TryParse(accPathPartIdentifier, out diagMapperNr);

                                    // Rebuilds the coded member name. For example, 5 becomes
                                    // QBAD_I_5_C inside the module's BG entry.
                                    string tmpStr = string.Format(formatString, accPathPartLeadIdentifier, diagMapperNr);

                                    navigator[1] = new AccessPathPart(tmpStr);

                                    AccessResult stdBgCoDbItemRec = dataViewDBCoded.Lookup(navigator);

                                    if (stdBgCoDbItemRec.State == AccessLookupResult.Ok)
                                    {
                                        // The access is built from the resolved member of the
                                        // coded DB, not from the path.
                                        return m_IdentManager.IdentFactory.CreateGlobalAccess(xref, coDb, stdBgCoDbItemRec.Member);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return codedIdent;
        }

        private bool GetCodedParam(IFailsafeNode node, AwlOperator op, IIdent stdIdent,
            bool highStruct, int dbNrTq,
            out IIdent codedIdent, out int uid)
        {
            // The xref gets the usage of parameter 1 of op. The new uid is what the caller must
            // use for the reference.
            CrossRefLocation xref = GetXref(op, 1, out uid); // changes uid!
            xref.UId = uid;
            return GetCodedParam(node, stdIdent, xref, highStruct, dbNrTq, out codedIdent);
        }

        private bool GetCodedParam(IFailsafeNode node, IIdent stdIdent,
            CrossRefLocation xref,
            bool highStruct, int dbNrTq,
            out IIdent codedIdent)
        {
            codedIdent = null;

            // The standard ident is cast to every supported kind up front, and the first matching
            // branch below, in the order written, decides the coded form.
            IFBBlock blkF = stdIdent as IFBBlock;
            IFCBlock blkFc = stdIdent as IFCBlock;
            IDBBlock blkDb = stdIdent as IDBBlock;

            IInterfaceAccess interfaceParam = stdIdent as IInterfaceAccess;

            IConstant constStdIdent = stdIdent as IConstant;
            ISimpleAccess identStdAccess = stdIdent as ISimpleAccess;
            IGlobalAccess globAccess = stdIdent as IGlobalAccess;
            // Constants are tested first, so a constant that also implements another interface is
            // always handled as a constant.
            if (constStdIdent != null)
            {
                // CompileConst leaves codedIdent null for widths other than Word and Dint.
                this.CompileConst(constStdIdent, xref, highStruct,
                            out codedIdent);
            }
            else if ((blkF != null) || (blkFc != null))
            {
                this.GetCodedCodeblockIdent(node, xref, blkF, blkFc, out codedIdent);
            }
            else if (blkDb != null)
            {
                int coDbNr = blkDb.Number;
                // The DB's own number becomes the open DB register before the image number
                // replaces it in the type operand.
                node.Net.Parent.Group.OpenDBRegister = coDbNr;

                int mapDbNr = node.Net.Parent.Group.GetImageDbNr(coDbNr);
                // A non-zero image number redirects the type operand to the coded DB. For example,
                // user DB 5 mapped to 105 yields a type operand for DB 105.
                if (mapDbNr != 0)
                {
                    coDbNr = mapDbNr;
                }

                codedIdent = m_IdentManager.IdentFactory.CreateTypeOperand(xref, BlockClass.Db, coDbNr);
            }
            else if (identStdAccess != null)
            {
                // Simple accesses are compiled in the context of the node's block group. dbNrTq
                // takes priority over the open DB register.
                this.CompileOperand(node.Block.Group, identStdAccess, xref, highStruct,
                            dbNrTq,
                            out codedIdent);
            }
            else if (globAccess != null)
            {
                this.GetCodedDbElem(node, globAccess, xref, highStruct, out codedIdent);
            }
            else if (interfaceParam != null)
            {
                GetCodedInterfaceIdent(node, stdIdent, xref, highStruct, ref codedIdent, interfaceParam);
            }
            else
            {
                if (stdIdent != null)
                {
                    // The type is fixed to Bool, so the postfix is always "_C". For example, the
                    // name a.b becomes a_C.b_C.
                    TypeClass stdType = TypeClass.Bool;
                    string identName = F_Param.GetIdentName(stdIdent);
                    TypeClass codedType1;
                    TypeClass codedType2;
                    F_CompileUnitFactory.GetCompiledDataType(stdType, out codedType1, out codedType2);
                    identName = BuildCodedIdentName(identName, codedType2, highStruct);  // name mapping is done here
                    codedIdent = CreateLocalIdent(xref, identName);
                }
            }

            // Always returns true. Callers detect failure only through a null codedIdent.
            return (true);
        }

        private void GetCodedInterfaceIdent(IFailsafeNode node, IIdent stdIdent, CrossRefLocation xref, bool highStruct, ref IIdent codedIdent, IInterfaceAccess interfaceParam)
        {
            TypeClass stdType = interfaceParam.Type.TypeClass;
            string identName = F_Param.GetIdentName(stdIdent);
            TypeClass codedType1;
            TypeClass codedType2;
            F_CompileUnitFactory.GetCompiledDataType(stdType, out codedType1, out codedType2);
            // The name comes from the interface access's display form, with dots and quotes
            // rewritten, plus the type postfix.
            identName = BuildCodedInterfaceIdentName(interfaceParam, codedType2, highStruct);  // name mapping is done here

            // Only dotted names in a unit whose block is known are resolved as structure paths.
            // Plain names go straight to the local ident fallback.
            if (identName.Contains(".") && (CompileUnit != null) && (CompileUnit.Block != null))
            {
                // we have only one depth nesting levels i.e. one dot!
                List<string> path = ParsePathItems(identName);
                IMemberDataView dataViewStatusBits = CompileFactory.CreateClassicBlockHelper().CreateDataView(CompileUnit.Block);           // status bits are static interfaces
                if (dataViewStatusBits != null)
                {
                    AccessPathPart[] navi = new AccessPathPart[path.Count];
                    PathElement[] paElems = new PathElement[path.Count];

                    int pathId = 0;
                    foreach (var item in path)
                    {
                        navi[pathId] = new AccessPathPart(item);
                        paElems[pathId] = new PathElement(item, null);
                        pathId++;
                    }
                    // A local structure-path ident is tried first. Only a null result falls back
                    // to an offset-based access.
                    codedIdent = m_IdentManager.IdentFactory.CreateStorageFromStructurePath(xref, paElems, OperandScope.Local);
                    bool isOk = codedIdent != null;
                    if (isOk == false)
                    {
                        IMemoryLayout memlayout = dataViewStatusBits.Lookup(navi).Member.MemoryLayout;
                        if (memlayout.HasOffsets)
                        {
                            int offset = 0;
                            if (memlayout.Member != null)
                            {
                                // The fallback offset adds the padded size to the relative offset
                                // of the member found in the block's data view.
                                offset = memlayout.Member.PaddedSize + memlayout.Member.Relative;
                            }
                            else if (memlayout.MultiFB != null)
                            {
                                offset = memlayout.MultiFB.TComOffset;
                            }
                            OperandWidth width = OperandWidth.Word;
                            ParameterArea area = ParameterArea.Input;          // internal static. Fix in Factory for statics needed
                            // The fallback access always uses Word width and the Input parameter
                            // area.
                            codedIdent = m_IdentManager.IdentFactory.CreateInterfaceAccess(xref, (uint)offset, width, area);
                        }
                    }
                }
            }

            if (codedIdent == null)
            {
                // create local identifier
                codedIdent = CreateLocalIdent(xref, identName);
                // Error handling in here.
                if (!codedIdent.IsValid())
                {
                    codedIdent.DeleteLocation(NetId, xref.UId);
                    codedIdent.DeleteReference();

                    IMember memRecord = null;
                    IMemberView mView = CompileFactory.CreateClassicBlockHelper().GetMemberView(node.Net.Parent.Group.AlgDB);
                    if (mView != null)
                    {
                        IMember blockStat = (IMember)CompileFactory.CreateClassicBlockHelper().GetSectionContainer(mView, Section.Static);
                        if ((blockStat != null) && (blockStat.Children != null))
                        {
                            // Searches the static section of the group's algorithm DB for a member
                            // with exactly the coded name. The first match wins.
                            foreach (IMember item in blockStat.Children)
                            {
                                if (item.Name == identName)
                                {
                                    memRecord = item;
                                    break;
                                }
                            }
                        }
                    }
                    if (memRecord != null)
                    {
                        // A global access to the algorithm DB member replaces the discarded local
                        // ident. If no member matches, codedIdent keeps the discarded ident.
                        codedIdent = m_IdentManager.IdentFactory.CreateGlobalAccess(xref, node.Net.Parent.Group.AlgDB, memRecord);
                    }
                }
            }
        }

        private void GetCodedCodeblockIdent(IFailsafeNode node, CrossRefLocation xref,
            IFBBlock stdBlockIdentFB, IFCBlock stdBlockIdentFC,
            out IIdent codedIdent)
        {
            codedIdent = null;
            // 'inst' is a multi instance block
            F_Param opParam = node.GetOpParam(1);
            // A multi-instance standard parameter first produces a local ident named with "_C".
            // The block type is attached to it further below.
            if ((opParam != null) && opParam.StdParam != null && (opParam.StdParam is IMultInstAccess))
            {
                // we hava found STEP7 access format: #Corner
                // map STEP7 IIdent object into corresponding coded format and create a MultiinstanceIdent without DataType
                string identName = FInterfaceGenerator.BuildCodedParamName(opParam.StdParam, "_C");
                codedIdent = IdentManager.IdentFactory.CreateIdent(xref, identName, OperandScope.Local);
            }
            // Coded instance blocks are searched in the folder of the current unit's block.
            IFolder parentNetwork = m_CompileUnit.Block.Folder;

            string stdMirBlkName = string.Empty;
            string stdParamName = string.Empty;
            if (stdBlockIdentFB != null)
            {
                stdMirBlkName = stdBlockIdentFB.AbsDispString;
                stdParamName = F_Param.GetIdentName(stdBlockIdentFB);
            }
            else if (stdBlockIdentFC != null)
            {
                stdMirBlkName = stdBlockIdentFC.AbsDispString;
                stdParamName = F_Param.GetIdentName(stdBlockIdentFC);
            }

            // The '%' characters are removed from the absolute display string before the coded
            // block name is derived.
            stdMirBlkName = stdMirBlkName.Replace("%", string.Empty);
            string codedBlkName = F_ProxyBlock.BuildCodedBlockName(stdMirBlkName, node.Block.Group);

            // Looks for the coded instance block by its derived name.
            IOfflineBlockBase blk = CompileFactory.BlockFinder.FindBlockByName(parentNetwork, BlockClass.Instance, codedBlkName);
            if (blk == null)
            {
                // When no block has the derived name, the safety library description may provide
                // an image block name for the parameter name, and that name is searched instead.
                if (node.Block.ProgramIntern.GetDSafetyLibDescr().GetFImageBlkName(stdParamName, out codedBlkName))
                {
                    blk = CompileFactory.BlockFinder.FindBlockByName(parentNetwork, BlockClass.Instance, codedBlkName);
                }
            }


            if (blk != null)
            {
                // 3) create a TypeOperand if the codedType-Block has been found
                ITypeOperand typeIdent = m_IdentManager.IdentFactory.CreateTypeOperand(xref, blk);

                // Without a multi-instance ident, the type operand itself becomes the result.
                if (codedIdent == null)
                {
                    codedIdent = typeIdent;
                }
                else
                {
                    IMultInstAccess multiinstanceIdent = codedIdent as IMultInstAccess;
                    if (multiinstanceIdent != null)
                    {
                        // The multi-instance ident keeps a reference to its block type, which
                        // AddCallInfo later reads as the interface anchor.
                        multiinstanceIdent.DataTypeReference = typeIdent;
                    }
                    // Recorded so that GetTypeIdentRefId can find the type of this multi-instance
                    // by its ref id. An existing entry is kept.
                    if (!m_MultiinstanceTypeId.ContainsKey(codedIdent.RefId))
                    {
                        m_MultiinstanceTypeId.Add(codedIdent.RefId, typeIdent);
                    }
                }
            }
        }

        private List<string> ParsePathItems(string fullPath)
        {
            List<string> retVal = new List<string>();

            bool stillParsing;
            do
            {
                stillParsing = false;
                // Splits at each dot. For example, "a.b.c" gives ["a","b","c"], a name without a
                // dot gives the whole name, and "a." gives ["a",""].
                int pos = fullPath.IndexOf('.');
                if (pos != -1)
                {
                    string piece = fullPath.Substring(0, pos);
                    retVal.Add(piece);
                    fullPath = fullPath.Substring(pos + 1);
                    stillParsing = fullPath.Contains(".");
                }
            } while (stillParsing);

            // The text after the last dot, or the whole input when there is no dot, is always
            // added.
            retVal.Add(fullPath);
            return retVal;
        }

        private string BuildCodedIdentName(string stdName, TypeClass type, bool highStruc)
        {
            // Every dot gets a "_C" before it. For example, "DB".x becomes "DB"_C.x and, after the
            // quotes are removed and the postfix added, DB_C.x_C.
            string codedName = stdName.Replace(".", "_C.");
            codedName = codedName.Replace("\"", string.Empty);
            string paramPostfix = GetParamNamePostfix(type, highStruc);
            codedName = codedName + paramPostfix;
            return codedName;
        }
        /// <summary>
        /// no single Access for interface Idents
        /// </summary>
        private string BuildCodedInterfaceIdentName(IInterfaceAccess ident, TypeClass type, bool highStruc)
        {
            string stdName = ((IIdent)ident).Display();
            // A leading '#' is removed, so the symbolic name is used without it.
            if (stdName.StartsWith("#"))  // foerces the symbolic name as string representation always
            {
                stdName = stdName.Substring(1);
            }
            string paramPostfix = GetParamNamePostfix(type, highStruc);

            // Dots outside quotes become "_C." and dots inside quotes become '©', as ReplaceDots
            // describes.
            string temp = this.ReplaceDots(stdName);          // for var_input, var_output, var_inout, localvariables
            temp = temp.Replace("\"", string.Empty);          // Remove IDE attribut from '#\"IEC_Timer\"' 

            // The member, the rewritten name and the postfix are combined by BuildCodedParamName
            // into the final coded name.
            temp = FInterfaceGenerator.BuildCodedParamName(ident.GetMember(), temp, paramPostfix);
            return temp;
        }

        private string ReplaceDots(string stdName)
        {
            // Names without dots are returned unchanged.
            if (!stdName.Contains("."))
            {
                return stdName;
            }
            int index;
            StringBuilder stringBuilder = new StringBuilder(); // Performance Killer: string => ::concat
            do
            {
                // Quoted parts must come in pairs. With an unmatched quote the second IndexOf
                // returns -1 and Substring throws ArgumentOutOfRangeException.
                index = stdName.IndexOf('\"');   // Do not translate string substitution for dotted names 
                if (index >= 0)
                {
                    string tmp = stdName.Substring(0, index);
                    // The text before the quote gets the "_C." dot rewriting. For example,
                    // a."b.c".d becomes a_C.b©c_C.d.
                    stringBuilder.Append(tmp.Replace(".", "_C."));

                    stdName = stdName.Substring(index + 1);
                    index = stdName.IndexOf('\"');

                    tmp = stdName.Substring(0, index);
                    // Dots inside quotes become '©', the same separator
                    // ReplaceDotInFormalParameterName uses for formal parameter names.
                    stringBuilder.Append(tmp.Replace(".", "©")); // FieldSep depending .. ('%' in IDB extra char)!
                    stdName = stdName.Substring(index + 1);
                }
                else
                {
                    // The rest without quotes is rewritten and ends the loop, because index is
                    // negative here.
                    stringBuilder.Append(stdName.Replace(".", "_C."));
                }

            } while (index >= 0);

            return stringBuilder.ToString();
        }

        private int GetStdPar2CodedPar(List<IBlockParameterInfo> stdParInfo, string formalParaName,
            IBlockInterfaceInfo interfaceInfo)
        {
            // Returns the position of the first standard parameter whose name plus _C, _L or _H
            // equals the formal name, or -1 if there is none.
            for (int i = 0; i < stdParInfo.Count; i++)
            {
                if (IsStdParam2CodedParam(GetStdParInfoName(stdParInfo, i, interfaceInfo), formalParaName))
                {
                    return i;
                }
            }
            return -1;
        }

        private string ReplaceDotInFormalParameterName(string itemName)
        {
            // Uses the same '©' separator as ReplaceDots for quoted parts, so the dotted standard
            // names can be compared with the coded formal names.
            return itemName.Replace('.', '©');
        }

        private string GetStdParInfoName(List<IBlockParameterInfo> stdParInfo, int index,
            IBlockInterfaceInfo interfaceInfo)
        {
            // For the return section, the name comes from the interface info rather than the
            // parameter list entry.
            if ((stdParInfo[index].Section == Section.Return) && (interfaceInfo != null))
            {
                // fetch the parameter info in this case out of the parameter itself
                return F_ParamHelper.GetIdentName(interfaceInfo);
            }

            return ReplaceDotInFormalParameterName(stdParInfo[index].Name);
        }

        private int GetStdPar2CodedPar(IInstruction instruction, string formalParaName)
        {
            if (instruction != null)
            {
                // Counts only parameters with no cardinality reference or with the f_user_card
                // reference. Others are skipped without advancing the index. For example, with
                // [A(null), B(other card), C(null)], C maps to index 1.
                int index = 0;
                ILibraryParameterInfo[] parInfo = instruction.LibraryParameterInfo;
                if (parInfo != null)
                {
                    for (int i = 0; i < parInfo.Length; i++)
                    {
                        if ((parInfo[i].TemplateReferenceCardinality == null) || (parInfo[i].TemplateReferenceCardinality == "f_user_card"))
                        {
                            if (IsStdParam2CodedParam(parInfo[i].Name, formalParaName))
                            {
                                return index;
                            }
                            index++;
                        }
                    }
                }

            }
            return -1;
        }

        private bool IsStdParam2CodedParam(string stdName, string formalParaName)
        {
            // For example, "EN" matches the formal names EN_C, EN_L and EN_H, and nothing else.
            string namePostSW = stdName + "_C";
            string namePostL = stdName + "_L";
            string namePostH = stdName + "_H";
            if ((formalParaName == namePostSW) || (formalParaName == namePostL) || (formalParaName == namePostH))
            {
                return true;
            }
            return false;
        }

        private void SupplyInterface(IAwlStatement statement,
            IInstruction codedInstruction, IFailsafeRuntimegroup alg, IFailsafeNode node,
            ICallInfo callInfo, AwlOperator opCode)
        {
            var stdInstruction = GetStdInstructionAndInterface(node, callInfo, out var stdInterface);
            int codedParIndex = 0;
            // new for: iec timer V1.3 with variable cardinality:
            int count = 0;
            // True only when the call info has a generic interface with at least one library
            // parameter. Its list then replaces the 1-based formal parameter symbols.
            bool useGenericInterface = false; // allow generics
            if ((callInfo.GenericInterface != null) && (callInfo.GenericInterface.LibraryParameterInfo != null))
            {
                count = callInfo.GenericInterface.LibraryParameterInfo.Length;
                if (count > 0)
                {
                    useGenericInterface = true;
                }
            }
            if (count == 0)
            {
                // Without a usable generic interface, the call's own parameter count decides how
                // many parameters are supplied.
                count = callInfo.ParaNum;
            }

            for (int i = 0; i < count; i++)
            {
                string formalParaName;
                if (!useGenericInterface)
                {
                    // Formal parameter symbols are numbered from 1, hence i + 1.
                    formalParaName = callInfo.GetFormalParaSymbol(i + 1);
                }
                else
                {
                    formalParaName = callInfo.GenericInterface.LibraryParameterInfo[i].Name;
                    string cardRef = callInfo.GenericInterface.LibraryParameterInfo[i].TemplateReferenceCardinality;
                    // A parameter whose cardinality is 0 is skipped without incrementing
                    // codedParIndex, so later parameters keep consecutive coded positions.
                    if ((cardRef != null) && (GetCardinality(callInfo, cardRef) == 0))
                    {
                        // skip cardinality 0 parameters
                        continue;
                    }
                }
                // Requires alg to be non-null. AddCallInfo calls this method only in that case.
                SupplyParameter(statement, node, formalParaName, codedParIndex, stdInterface, stdInstruction, codedInstruction, opCode, callInfo, alg.AlgInfo.Ctrl2Nr);
                codedParIndex++;
            }
        }

        private static IInstruction GetStdInstructionAndInterface(IFailsafeNode node, ICallInfo callInfo,
            out IBlockInterfaceInfo stdInterface)
        {
            // The node's own instruction wins, then the generic interface of its net node. Only
            // when neither exists is a block interface taken from the node's ident or from its
            // first son.
            IInstruction stdInstruction = null;
            stdInterface = null;
            if (node != null)
            {
                // (1) look for instruction usage info (i.e. Generic Info) in node
                stdInstruction = node.InstructionIdent;

                if ((stdInstruction == null) && (node.Node != null) && (callInfo.BlockInterfaceInfo != null))
                {
                    // The net node's generic interface is used only when the call info already has
                    // a block interface info.
                    stdInstruction = node.Node.GenericInterface;
                }

                // (2) try to retrieve the interface via the node
                if (stdInstruction == null)
                {
                    if (node.Node != null)
                    {
                        stdInterface = node.Node.Ident as IBlockInterfaceInfo;
                    }
                    if ((stdInterface == null) && (node.Node != null) && (node.Node.FirstSon != null))
                    {
                        stdInterface = node.Node.FirstSon.Ident as IBlockInterfaceInfo;
                    }
                }
            }

            return stdInstruction;
        }

        private int GetCardinality(ICallInfo callInfo, string cardRef)
        {
            int curCard = 0;
            if ((callInfo != null) && (callInfo.TemplateCardinality != null))
            {
                // A missing key leaves 0, which SupplyInterface treats as a parameter to skip.
                callInfo.TemplateCardinality.TryGetValue(cardRef, out curCard);
            }
            return curCard;
        }

        private int GetParamIndex(IFBlock block, string parName)
        {
            if (block != null)
            {
                IFDataMember tmpParam = block.BlockInterface.GetChildByNameOrDefault(parName);
                if (tmpParam != null)
                {
                    // The index counts the interface children before the match. For example, the
                    // third child gives 2.
                    int index = block.BlockInterface.Children.TakeWhile(t => !t.Equals(tmpParam)).Count();
                    return index;
                }
            }
            return -1;
        }

        private void SupplyParameter(IAwlStatement statement, IFailsafeNode node, string formalParaName,
            int codedParIndex, IBlockInterfaceInfo stdInterface, IInstruction stdInstruction,
            IInstruction codedInstruction, AwlOperator opCode, ICallInfo callInfo, int ctrl2Nr)
        {
            // Stays 0 when no ident is created. The guard at the end then keeps the parameter
            // unset.
            int uid = 0;
            IIdent identCoded = null;
            if (formalParaName != null)
            {
                // (1) calls: a) Idb and standard Param  or b) Instance coded Block and IDB
                if (formalParaName == "CTRL2_DB")
                {
                    // CTRL2_DB is always supplied by the dedicated helper and is not looked up in
                    // the standard interface.
                    uid = this.SupplyCtrl2DbParameter(node, opCode, ctrl2Nr, out identCoded);
                }
                else
                {
                    int stdParNr = -1;
                    int offset = 0;
                    if (stdInstruction != null)
                    {
                        stdParNr = GetStdPar2CodedPar(stdInstruction, formalParaName);
                    }
                    else if (stdInterface != null)
                    {
                        List<IBlockParameterInfo> stdParInfo = stdInterface.BlockParameterInfos;
                        stdParNr = GetStdPar2CodedPar(stdParInfo, formalParaName, stdInterface);
                        IIdent stdBlockIdent = node.Node.Ident;
                        // For calls of an FB ident, the contact position below is shifted by one.
                        if ((stdBlockIdent != null) && (stdBlockIdent is IFBBlock))
                        {
                            offset = 1;
                        }

                    }
                    if (stdParNr != -1)
                    {
                        // Only an "_H" suffix selects the high component. "_L" and "_C" both
                        // compile the low or single part.
                        bool highStruc = formalParaName.EndsWith("_H", StringComparison.Ordinal);
                        if (codedInstruction != null)
                        {
                            List<string> paramName = new List<string>();
                            List<ISplSwType> paramType = new List<ISplSwType>();
                            // The name and type lists are filled from the template type selector.
                            // They are not read again in this method.
                            GetParamNameAndType(node, codedInstruction, paramName, paramType);
                            IFBlock block = CompileFactory.CreateClassicBlockHelper().GetCodeblockOfInstruction(codedInstruction, "Siemens.Welrator.FPlus.FEngine", node);
                            // The name list is never null here, so a coded instruction whose code
                            // block cannot be found always throws.
                            if ((block == null) && (paramName != null))
                            {
                                throw new InvalidOperationException("codedInstruction.GetCodeBlock");

                            }
                            int paramIndex = GetParamIndex(block, formalParaName);
                            if (paramIndex != -1)
                            {
                                // A parameter found in the coded block's interface takes its
                                // interface position as the argument index, replacing the running
                                // count from SupplyInterface.
                                codedParIndex = paramIndex;
                            }

                        }
                        // Base for representing coded instance is a Symbol (type instance). In LAD/FBD networks he is defined with
                        // UId 1 (unique in network). A parameters which is an call argument has UId stdParNr + 2.
                        int startUid = 1;
                        // Index into the node's input parameters. For example, stdParNr 2 gives 3.
                        int paramUidShift = stdParNr + startUid;

                        // disable the preferred parametes which are added by NodeGenerator with an AdditionalInfo == -2
                        if (node != null)
                        {
                            if (node.InParams != null)
                            {
                                if (paramUidShift < node.InParams.Count)
                                {
                                    F_Param stdParam = node.InParams[paramUidShift];
                                    // Parameters marked with IsZwerg are supplied by their
                                    // ZwergName as a local ident instead of being compiled from
                                    // the standard argument.
                                    if ((stdParam != null) && (stdParam.IsZwerg))
                                    {
                                        string tmp = stdParam.ZwergName;
                                        CrossRefLocation xref;
                                        xref = new CrossRefLocation();
                                        xref.UId = uid = m_UidProvider.GetUId();
                                        xref.OperationId = (int)opCode;
                                        xref.NetId = m_CompileUnit.RefId;
                                        // Parameter locations use the access kind Type, unlike
                                        // operand locations, which take their kind from the usage
                                        // table.
                                        xref.AccessKind = CrossRefAccessKind.Type;
                                        identCoded = CreateLocalIdent(xref, tmp);
                                    }
                                }
                            }
                            if (identCoded == null)
                            {
                                // Contact position of the standard argument. For example, stdParNr
                                // 2 on an FB call gives 2 + 1 + 1 = 4.
                                int contactPos = stdParNr + offset + startUid;
                                IIdent stdIdent = node.GetContactParam(contactPos);
                                if (stdIdent != null)
                                {
                                    CrossRefLocation xref;
                                    xref = new CrossRefLocation();
                                    xref.UId = uid = m_UidProvider.GetUId();
                                    xref.OperationId = (int)opCode;
                                    xref.NetId = m_CompileUnit.RefId;
                                    xref.AccessKind = CrossRefAccessKind.Type;
                                    // High or low part follows the formal name's suffix. dbNrTq 0
                                    // lets the open DB register decide the DB.
                                    GetCodedParam(node, stdIdent, xref, highStruc, dbNrTq: 0, out identCoded);
                                }
                            }
                        }
                    }
                }
                if ((identCoded != null) && (codedParIndex >= 0))
                {
                    IReference p1stOperand = statement.CreateReference(uid, identCoded);
                    // Actual parameters are numbered from 1, hence the + 1.
                    callInfo.SetActPara(codedParIndex + 1, p1stOperand);
                }
            }
        }


        private int SupplyCtrl2DbParameter(IFailsafeNode node, AwlOperator opCode, int ctrl2Nr, out IIdent interfaceIdentCoded)
        {
            int uid;
            CrossRefLocation xref;
            xref = new CrossRefLocation();
            xref.UId = uid = m_UidProvider.GetUId();
            xref.OperationId = (int)opCode;
            xref.NetId = m_CompileUnit.RefId;
            xref.AccessKind = CrossRefAccessKind.Type;

            // Without a node, the parameter becomes a DB type operand for ctrl2Nr. With a node, it
            // is the local name CTRL2_DB.
            if (node == null)
            {
                interfaceIdentCoded = m_IdentManager.IdentFactory.CreateTypeOperand(xref, BlockClass.Db, ctrl2Nr);
            }
            else
            {
                interfaceIdentCoded = CreateLocalIdent(xref, "CTRL2_DB");
            }
            // Returns the uid of the new location, which the caller uses for the reference.
            return uid;
        }

        private void GetParamNameAndType(IFailsafeNode node, IInstruction codedInstruction, List<string> paramName, List<ISplSwType> paramType)
        {
            var selector = GetTypeSelector(codedInstruction, node);

            if (selector != null)
            {
                // Keys and values are copied from the same dictionary, so position i in both lists
                // describes the same template parameter.
                foreach (var nameElem in selector.Keys)
                {
                    paramName.Add(nameElem);
                }
                foreach (var typeelem in selector.Values)
                {
                    paramType.Add(typeelem);
                }
            }
        }

        private IIdent GetConstIdent(CrossRefLocation xref, TypeClass expectedType, string detail)
        {
            // Stays 0 for prefixed fallback constants, so L#, W# and DW# values without a parse
            // result get the value 0.
            ulong bitPattern = 0u;
            IIdent constIdent = null;
            // A null detail returns null without touching the syntax checker.
            if (detail != null)
            {
                IInitInfo initInfo = null;
                ISyntaxCheck checker = GetSyntaxChecker();
                if (checker != null)
                {
                    // The checker parses the text as the expected type. A failed parse leaves
                    // initInfo null and triggers the fallback below.
                    checker.InitValue(detail, expectedType, out initInfo, false);
                }
                if (initInfo == null)
                {
                    initInfo = IdentManager.CreateInitInfo();
                    initInfo.DataType = TypeClass.Int;
                    // Fallback types are chosen by prefix: L# gives Dint, W# gives Word, DW# gives
                    // Dword, and anything else is parsed as a plain number into an Int. For
                    // example, "5" gives Int 5. A non-numeric text makes long.Parse throw
                    // FormatException.
                    if (detail.StartsWith("L#", StringComparison.Ordinal))
                        initInfo.DataType = TypeClass.Dint;
                    else if (detail.StartsWith("W#", StringComparison.Ordinal))
                        initInfo.DataType = TypeClass.Word;
                    else if (detail.StartsWith("DW#", StringComparison.Ordinal))
                        initInfo.DataType = TypeClass.Dword;
                    else
                        bitPattern = (ulong)long.Parse(detail, new NumberFormatInfo());
                    initInfo.DintVal = (int)bitPattern;
                }
                else
                {
                    // Even a successful parse is forced to Dint when the text starts with L#.
                    if (detail.StartsWith("L#", StringComparison.Ordinal))
                    {
                        initInfo.DataType = TypeClass.Dint;
                    }
                }

                // The original text stays the display name of the constant.
                constIdent = IdentManager.IdentFactory.CreateConstant(xref, detail, initInfo, ConstantValueHandling.FormatFlags.FormatName);
            }
            return constIdent;
        }

        private IReference GetPolymorphCallFb(IAwlStatement statement, IFailsafeNode node)
        {
            IIdent fbTypeIdent = null;
            IIdent fbIdent = null;
            // One location and uid serve every ident created below, so the FB ident and its type
            // operand share the same xref.
            CrossRefLocation XRef = GetXref(AwlOperator.Call, 1, out int uid);

            string name;
            IFailsafeProgram program = node.Block.Program;
            FProgram observer = program as FProgram;
            IOfflineBlockBase stdMirBlk = null;

            name = F_Param.GetIdentName(node.Node.Ident);
            IInstruction identInstr = node.InstructionIdent;
            if (identInstr != null)
            {
                // Case a): the node has an instruction ident, so its coded code block is looked up
                // with the FEngine selector string.
                var codeBlk = CompileFactory.CreateClassicBlockHelper().GetCodeblockOfInstruction(identInstr, "Siemens.Welrator.FPlus.FEngine", node) as IFCodeBlock;

                if ((codeBlk != null) && (fbIdent == null))
                {
                    // A library proxy call is represented by a type operand for the coded block of
                    // the node. A missing block gives block number 0.
                    if (IsLibProxyCall(codeBlk))
                    {
                        IFBlock block = node.Net.Parent.ProgramIntern.GetCodedBlock(node);
                        int blkNr = 0;
                        if (block != null)
                        {
                            blkNr = block.BlockNumber;
                        }
                        fbIdent = m_IdentManager.IdentFactory.CreateTypeOperand(XRef, BlockClass.Instance, blkNr);
                    }
                    else
                    {
                        IBlock encapsulatedBlock = codeBlk.ExtractEncapsulatedBlock<IBlock>();
                        VelvoTroLibElement libElement;
                        // Otherwise the exact library version of the coded block is looked up, and
                        // the resulting instruction is created with the FEngine selector, which
                        // also records its type under uid.
                        CompileFactory.FailsafeLibraryService.ClassicService.GetCodedBlockLookupExactVersion(encapsulatedBlock, out libElement, "Siemens.Welrator.FPlus.FEngine");
                        IFObject instrBlk = ObjectFactory.Create<IFObject>(
                            (ICoreObject)((VelvoTroLibInstruction)libElement).GetService(typeof(IECPLInstructionProxyData)));

                        fbIdent = CreateInstruction(XRef, uid, instrBlk, codeBlk, "Siemens.Welrator.FPlus.FEngine");
                    }
                    // In case a) the same ident serves as both the called FB and its type.
                    fbTypeIdent = fbIdent;
                }
            }

            if (fbTypeIdent == null)
            {
                // b) for DBs we expect a globalsymboliccoded.. anything else results in an interface problem anyway.
                IInterfaceAccess interfaceAccess;
                if (observer != null)
                {
                    BlockClass dosStd;
                    int number;
                    // The program can name the standard block behind the node. That name replaces
                    // the node ident's name for the FB lookup in case e).
                    stdMirBlk = observer.GetCodeblock4Node(node, out dosStd, out number);
                    if (stdMirBlk != null)
                    {
                        name = stdMirBlk.Name;
                    }
                }
                // c) a coded_instance_template_parameter
                //   c1) it is an interfaceAccess
                interfaceAccess = node.Node.Ident as IInterfaceAccess;
                if (interfaceAccess != null)
                {
                    // An interface access as the FB is replaced by a local ident with the "_C"
                    // postfix.
                    string codedFbName =
                        FInterfaceGenerator.BuildCodedParamName(interfaceAccess, "_C");
                    fbIdent = this.CreateLocalIdent(XRef, codedFbName);
                    //  d) c2) referes to a codableFB and wires to the coded variant
                    if (fbIdent != null)
                    {
                        if (node != null)
                        {
                            bool hasInterfaceInfo;
                            // Prefers the coded block that the node calls, if it is valid.
                            IFBlock toCallBlk = node.GetCalledBlockCoded(null, out hasInterfaceInfo);
                            if ((toCallBlk != null) && (toCallBlk.IsValid))
                            {
                                fbTypeIdent = m_IdentManager.IdentFactory.CreateTypeOperand(XRef, toCallBlk);
                            }
                        }

                        if (fbTypeIdent == null) /* MultInst i.e. (generic template synbolicName)||(codedFb)*/
                        {
                            IMultInstAccess myIdentMI = fbIdent as IMultInstAccess;
                            // Otherwise the block type is derived from the multi-instance's type
                            // name. It stays null when the ident is not a multi-instance.
                            fbTypeIdent = CreateTypeOperandForMultiInstance(XRef, observer, myIdentMI);
                        }
                    }
                }
                //  e) We call a std FB some where wihtout creating a coded FB
                if (fbIdent == null)
                {
                    // Case e) runs only when no FB ident has been created yet, meaning the call
                    // targets a standard FB directly.
                    IFailsafeBlockManager blkManag = node.Block.Group.ProgramIntern.FailsafeBlockManager;
                    if (stdMirBlk == null)
                    {
                        // Looks the standard FB up by name when the program did not supply it.
                        stdMirBlk = program.GetBlock(BlockClass.Fb, name);
                    }

                    if (stdMirBlk != null)
                    {
                        // block already available?
                        IFBlock fcoded = node.Block.Group.ProgramIntern.GetImageBlock(stdMirBlk);
                        if (fcoded != null)
                        {
                            // is it a library block?
                            IFLibraryBlock libBlk = fcoded.FBlockExtension as IFLibraryBlock;
                            if (libBlk != null)
                            {
                                // A library image block additionally gets an instruction ident
                                // from the project library version.
                                fbIdent = this.CreateInstruction(XRef, uid, libBlk.GetFomBlockInProjectLib(), fcoded);
                            }
                            //  no lib-> it is enough! because we have a reference to the codable block
                            fbTypeIdent = m_IdentManager.IdentFactory.CreateTypeOperand(XRef, fcoded);
                        }
                        else
                        {
                            IFailsafeInternProgram internProg = program as IFailsafeInternProgram;
                            if (internProg != null)
                            {
                                // no coded block import it now! usually this is a failure ..
                                // especcially no lib blocks should be avalable now
                                string stdFbName = stdMirBlk.Name;
                                IFailsafeLibDescr sLibDescr = internProg.GetDSafetyLibDescr();
                                string codedFB = null;

                                if (sLibDescr != null)
                                {
                                    // The safety library description maps the standard FB name to
                                    // a coded block name. An empty result means no import.
                                    sLibDescr.GetFImageBlkName(stdFbName, out codedFB);
                                    if (string.IsNullOrEmpty(codedFB) == false)
                                    {
                                        IFCpu ootTargetSystem = program.GetControllerTarget();
                                        IFolder parent = blkManag.GetFolderForCompilerBlocks(ootTargetSystem);

                                        // The imported block gets the next failsafe instance block
                                        // number of the target CPU.
                                        CompileFactory.LoadFailsafeData().GetNextFailsafeBlockNumber(ootTargetSystem, BlockClass.Instance, out int codedFbNr);

                                        fcoded = blkManag.GetOrImportBlock(ootTargetSystem, parent, codedFB, BlockClass.Instance, codedFbNr)
                                            as IFBlock;

                                        if (fcoded != null)
                                        {
                                            // The imported block is registered with the artifacts
                                            // resetter of the program.
                                            internProg.MakeArtifactsResetter.AddBlock(fcoded);
                                            // usually we have created a coded FB in case of calls of std. function blocks
                                            fbTypeIdent = m_IdentManager.IdentFactory.CreateTypeOperand(XRef, fcoded);
                                        }
                                    }

                                }
                            }
                        }
                    }
                }
            }

            if (fbIdent == null)
            {
                // When only a type operand exists, it also serves as the called FB.
                fbIdent = fbTypeIdent;
            }
            else if (fbTypeIdent != null)
            {
                // there is one single fall::For communication blocks a coded typeoperand (e.g. CreateCImage) lead to this result.
                // although TypeOperands are provided for multi instaces and generic FBs, the methods GetCodedParam and
                // GetCalledBlockName were not used in this functions. so we got =FB1.CInstance KOP commands (no typeInfomation available)
                IMultInstAccess holder = fbIdent as IMultInstAccess;
                // A multi-instance FB ident keeps a reference to its type operand, so later call
                // handling can find the block interface.
                if (holder != null)
                {
                    ITypeOperand tHolder = fbTypeIdent as ITypeOperand;
                    if (tHolder != null)
                    {
                        holder.DataTypeReference = tHolder;
                    }
                }
                // Recorded for GetTypeIdentRefId. An existing entry is kept.
                if (!m_MultiinstanceTypeId.ContainsKey(fbIdent.RefId))
                {
                    m_MultiinstanceTypeId.Add(fbIdent.RefId, fbTypeIdent);
                }
            }

            if (fbIdent != null)
            {
                // The reference uses the uid drawn at the start, so the operand's location matches
                // the shared xref.
                return statement.CreateReference(uid, fbIdent);
            }

            return null;
        }

        private ITypeOperand CreateTypeOperandForMultiInstance(CrossRefLocation xref, IFailsafeProgram myProg, IMultInstAccess myIdentMI)
        {
            ITypeOperand typeOperand = null;
            if ((myIdentMI != null) && (myProg != null))
            {
                // The type is first searched among the program's instance blocks by the
                // multi-instance's type name.
                IOfflineBlockBase blockFB = myProg.GetBlock(BlockClass.Instance, myIdentMI.Type.Name);
                if (blockFB == null)
                {
                    // If not found, the coded block is looked up in the target's library by type
                    // name and wrapped as an offline block.
                    IIECPLObject blkInstance = CompileFactory.FailsafeLibraryService.ClassicService.GetCodedBlockLookupByTypeName(
                        myProg.GetControllerTarget().LibTargetAccess,
                        myIdentMI.Type.Name);
                    blockFB = CompileFactory.FailsafeObjectFactory.Create<IOfflineBlockBase>(
                            ((IBusinessLogicObject)blkInstance).CoreObject);
                }
                // Returns null when neither source yields a block or when the program or ident is
                // missing.
                if (blockFB != null)
                {
                    // if the block exists, create move type op type ident
                    typeOperand = m_IdentManager.IdentFactory.CreateTypeOperand(xref, blockFB);
                }
            }
            return typeOperand;
        }

        private bool IsLibProxyCall(IFBlock blk)
        {
            bool isLibCall = false;
            if (blk != null)
            {
                // A block counts as a library proxy only through its language, as judged by the
                // classic block helper.
                isLibCall = CompileFactory.CreateClassicBlockHelper().IsFLibProxy(blk.Language);
            }
            return isLibCall;
        }

        private IReference GetPolymorphCallIdb(IAwlStatement statement, IFailsafeNode node)
        {
            // typically the second parameter of FB calls contains the Ident of the IDB'odDb number holding instance data.
            // e.g.: CALL "Setposition", DB123 (typeIdent e.g. this is the symbol), bool, bool,...
            // in case of FC calls the Symbol holding the odDB number can be retrieved from the call tree

            IIdent instanceIdent = null;

            CrossRefLocation Xref = GetXref(AwlOperator.Call, 2, out int uid);

            IFDataBlock instanceDB = node.GetIDB();

            if (instanceDB != null) // just instances i.e. "-A£-".generated from plant communication driver manager
            {
                // The node's IDB is mapped to its image DB number, and that number is used in the
                // type operand. The false argument is passed on to the factory as given.
                int stdDbNr = node.Block.Group.GetImageDbNr(instanceDB.BlockNumber);
                instanceIdent = IdentManager.IdentFactory.CreateTypeOperand(Xref, BlockClass.Db, stdDbNr, false);

            }
            else
            {
                // if the BRIVOBEX compiler has detected a instance  DB Ident, which referes a standard DB there will be a coded DB
                // or an IDB constant used in code, which will be coded at this point ..

                if (!(node.Node.Ident is IInterfaceAccess)) // idb as instance access will be mapped to 'IDB_c' coded parameter.
                {
                    // Any ident other than an interface access is compiled like any other
                    // parameter, with the low part and no fixed DB.
                    GetCodedParam(node, node.Node.Ident, Xref,
                        highStruct: false, dbNrTq: 0, out instanceIdent);
                }
            }


            if (instanceIdent != null)
            {
                return statement.CreateReference(uid, instanceIdent);
            }

            // Null when the node has neither an IDB nor a compilable ident, so the call gets no
            // second operand from here.
            return null;
        }

        private IIdent GetInOutVkeParamForStatement(CrossRefLocation xref,
            IFailsafeNode node,
            FCompileMakroParam paramDescr,
            int addInfo,
            bool isHighComponent,
            int myTPN,
            int genericIndex
            )
        {
            IIdent myIdent = null;

            // addInfo -1 takes the generic index as the offset. Otherwise addInfo itself is the
            // offset. For example, myTPN 3 and addInfo 2 give 5.
            if (addInfo == -1)
            {
                myTPN = myTPN + genericIndex;
            }
            else
            {
                myTPN = myTPN + addInfo;
            }
            IFailsafeParam myParam = null;

            // getting access to original function block contact (or other net) parameters
            if (paramDescr == FCompileMakroParam.ParamIn)
            {
                if (node != null)
                {
                    // Inputs are taken by contact position directly.
                    myParam = node.Net.GetContactParam(myTPN);
                }
                else
                {
                    myParam = null;
                }
            }
            else if (paramDescr == FCompileMakroParam.ParamOut)
            {
                if (node != null)
                {
                    // Outputs come after all inputs, so the node's input count is added. For
                    // example, output 1 of a node with 3 inputs is contact 4.
                    myParam = node.Net.GetContactParam(myTPN + node.CountInputs());
                }
                else
                {
                    myParam = null;
                }
            }
            // For Vke, and whenever no contact parameter exists, paramName becomes the Zwerg name
            // for the position below.
            string paramName = null;
            IFailsafeParam identInterfacePar = null;
            if ((myParam != null) && (myParam.StdParam != null))
            {
                IIdent paramIdent = myParam.StdParam;
                TypeClass stdType = TypeClass.Any;

                IOperand operand = myParam as IOperand;
                if (operand == null)
                {
                    operand = myParam.StdParam as IOperand;
                }
                if (operand != null)
                {
                    // The standard type comes from the parameter itself when it is an operand,
                    // otherwise from its standard ident.
                    stdType = operand.Type.TypeClass;
                }
                // PAssignments of interface blocks from HIST_ERRSCOUNT_S to HIST_ERRSCOUNT_S_C are provided in interface list.
                if (paramIdent.Scope == OperandScope.Local)
                {
                    string tmp = F_Param.GetIdentName(paramIdent);
                    // Local parameters are looked up in the block's coded-to-standard parameter
                    // mapping.
                    identInterfacePar = node.Block.GetCodedParam2StdParam(tmp);
                }
                else
                {
                    // Non-local parameters are compiled right away, using the parameter's DB
                    // number as the fixed DB.
                    GetCodedParam(node, paramIdent, xref, isHighComponent, myParam.DBNr, out myIdent);
                }
                TypeClass codedType1;
                TypeClass codedType2;
                if (identInterfacePar == null)
                {
                    // Unsplit or unknown types take _C. Split types take _H or _L depending on the
                    // component.
                    if (!GetCompiledDataType(stdType, out codedType1, out codedType2) || (codedType2 == TypeClass.Any))
                    {
                        paramName = FInterfaceGenerator.BuildCodedParamName(paramIdent, "_C", true);
                    }
                    else if (isHighComponent)
                    {
                        paramName = FInterfaceGenerator.BuildCodedParamName(paramIdent, "_H", true);
                    }
                    else
                    {
                        paramName = FInterfaceGenerator.BuildCodedParamName(paramIdent, "_L", true);
                    }
                }
                else
                {
                    int channelDriverDbNr = identInterfacePar.DBNr;
                    // A DB number of -1 means a plain coded parameter name. Any other number
                    // becomes a global access to that DB with the _C name.
                    if (channelDriverDbNr == -1)
                    {
                        paramName = FInterfaceGenerator.BuildCodedParamName(paramIdent, "_C");
                    }
                    else
                    {
                        string[] names = { FInterfaceGenerator.BuildCodedParamName(paramIdent, "_C") };
                        PathElement[] pElem = new PathElement[1];
                        pElem[0] = new PathElement(names[0], null);
                        myIdent = IdentManager.IdentFactory.CreateGlobalAccess(xref, channelDriverDbNr, pElem);
                    }
                }

            }
            else
            {
                // Without a standard parameter, a generated Zwerg name for the position is used.
                paramName = F_Param.GetZwergName(myTPN);
            }

            // Fallbacks run only when no ident exists but a name does: first another GetCodedParam
            // with no fixed DB, then a local ident with the computed name.
            if ((myIdent == null) && (paramName != null))
            {
                if ((myParam != null) && (myParam.StdParam != null))
                {
                    GetCodedParam(node, myParam.StdParam, xref, isHighComponent, 0, out myIdent);
                }
                if (myIdent == null)
                {
                    myIdent = CreateLocalIdent(xref, paramName);
                }
            }

            return myIdent;
        }

        private IReference GetParamForStatement(IAwlStatement statement,
            IFailsafeNode node,
            IFailsafeRuntimegroup group,
            int parIndex,
            AwlOperator opCode,
            FCompileMakroParam paramDescr,
            string detail,
            TypeClass dataType,
            int addInfo,
            bool isHighComponent,
            int teilpfadNr, int teilpfadInput,
            int genericIndex,
            out bool hasLabel,
            out IIdent myIdent)
        {
            IReference identRef = null;
            string gatename = "A001";

            hasLabel = false;

            myIdent = null;

            CrossRefLocation xref;
            int uid;
            // A location and uid are drawn for every call, even when the parameter kind produces
            // no ident.
            xref = GetXref(opCode, parIndex, out uid);
            switch (paramDescr)
            {
                case FCompileMakroParam.ParamIn:
                    // Inputs are indexed by the path input number, while outputs and Vke use the
                    // path number.
                    myIdent = GetInOutVkeParamForStatement(xref, node, paramDescr, addInfo, isHighComponent, teilpfadInput,
                       genericIndex);
                    break;
                case FCompileMakroParam.ParamOut:
                case FCompileMakroParam.Vke:
                    myIdent = GetInOutVkeParamForStatement(xref, node, paramDescr, addInfo, isHighComponent, teilpfadNr,
                        genericIndex);
                    break;

                case FCompileMakroParam.Operand:
                    if (node != null)
                    {
                        int channelDriverDbNr = 0;

                        IFailsafeParam param = node.GetOpParam(0);
                        if (param != null)
                        {
                            // The operand parameter's DB number is passed as the fixed DB for
                            // compiling the node's ident.
                            channelDriverDbNr = param.DBNr;
                        }

                        this.GetCodedParam(node, node.Node.Ident, xref, isHighComponent, channelDriverDbNr, out myIdent);
                    }
                    else
                    {
                        // Handle Multiinstances here
                        myIdent = null;
                        if (NameOfMultiinstanceItem != null)
                        {
                            // we have found STEP7 access format: STEP7: #Corner
                            string temp = NameOfMultiinstanceItem + "_C";
                            // Without a node, the operand is the current multi-instance item named
                            // with "_C", if one is set.
                            myIdent = IdentManager.IdentFactory.CreateIdent(xref, temp, OperandScope.Local);
                            IMultInstAccess multiInstance = myIdent as IMultInstAccess;
                            if (multiInstance != null)
                            {
                                // Attaches the instance's block type and records it, so call
                                // handling can resolve the multi-instance's interface.
                                ITypeOperand typeOperand = this.CreateTypeOperandForMultiInstance(xref, group.Program, multiInstance);
                                multiInstance.DataTypeReference = typeOperand;
                                if (!m_MultiinstanceTypeId.ContainsKey(myIdent.RefId))
                                {
                                    m_MultiinstanceTypeId.Add(myIdent.RefId, typeOperand);
                                }

                            }
                        }
                    }
                    break;

                case FCompileMakroParam.TracerCorr:
                    myIdent = CreateLocalIdent(xref, "HE_MINSTCORRECTION_A");
                    break;

                case FCompileMakroParam.Tracer:
                    // Tracer is a fixed local Word access at offset 400. Plz below is a local Dint
                    // access at offset 368.
                    myIdent = m_IdentManager.IdentFactory.CreateSimpleAccess(xref, OperandRange.Local,
                            400, OperandWidth.Word, SimpleAccessModifier.None);
                    break;

                case FCompileMakroParam.Plz:
                    myIdent = m_IdentManager.IdentFactory.CreateSimpleAccess(xref, OperandRange.Local,
                            368, OperandWidth.Dint, SimpleAccessModifier.None);
                    // If the factory cannot create the Plz access, a Word parameter PLZ_C is added
                    // to the coded block and referenced by name.
                    if (myIdent == null)
                    {
                        if (node != null)
                        {
                            node.Block.AddParam2Coded("PLZ_C", TypeClass.Word);
                        }
                        myIdent = CreateLocalIdent(xref, "PLZ_C");
                    }
                    break;

                case FCompileMakroParam.Label:
                    hasLabel = true;
                    if (node != null)
                    {
                        // Jump gates use the label that the block has recorded for the original
                        // label name. Only when none exists is a new label built from addInfo and
                        // the label counter.
                        if ((node.Node.GateType == GateType.SetLabelsJump)
                            || (node.Node.GateType == GateType.SetLabelsJumpN))
                        {
                            // mapping of codelbock labels must be done against codebblock CDV table not self implemented FUP table

                            if (node.Node.Ident is ILabel identLabel)
                            {
                                string identname = F_Param.GetIdentName(identLabel);
                                if (identname != null)
                                {
                                    gatename = node.Block.GetCodedLabel(identname);
                                    if (gatename == null)
                                    {
                                        this.BuildLabelString(addInfo, node.Block.GetLabelCounter(), out gatename);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other label parameters always get a new label from addInfo and the
                            // block's label counter.
                            this.BuildLabelString(addInfo, node.Block.GetLabelCounter(), out gatename);
                        }
                    }

                    IIdent labeled = m_IdentManager.IdentFactory.CreateIdent(xref, gatename, OperandScope.Label);
                    // Stored by label text, so a repeated label text replaces the earlier entry.
                    m_LabelDict[gatename] = labeled;
                    myIdent = labeled;
                    break;

                case FCompileMakroParam.ConstantParam:
                    // Parsed with the macro's data type and the detail text, as in GetConstIdent.
                    myIdent = GetConstIdent(xref, dataType, detail);
                    break;

                case FCompileMakroParam.ParamTemp:
                    string name = detail;
                    if (node != null)
                    {
                        // The temporary is named by the detail text and added to the coded block's
                        // parameters with the given type.
                        node.Block.AddParam2Coded(name, dataType);
                    }
                    myIdent = CreateLocalIdent(xref, name);
                    break;
                case FCompileMakroParam.FlagOV:
                    if (node != null)
                    {
                        // The overflow flag is an Int parameter OV_FLAG added to the coded block.
                        node.Block.AddParam2Coded("OV_FLAG", TypeClass.Int);
                    }
                    myIdent = CreateLocalIdent(xref, "OV_FLAG");
                    break;


            }

            // Kinds without a case, and failed resolutions, leave the reference null, so the slot
            // stays empty.
            if (myIdent != null)
            {
                identRef = statement.CreateReference(uid, myIdent);
            }

            return identRef;
        }

        private IReference NewParamRef(IAwlStatement statement, AwlOperator opCode, int parIndex,
            IIdent ident)
        {
            IReference identRef = null;
            // Each copy gets a new location in this unit with the usage of parIndex for opCode.
            CrossRefLocation cRef = GetXref(opCode, parIndex, out int uid);

            IIdent codedIdent = NewParamIdent(statement, opCode, parIndex, ident, cRef);

            if (codedIdent != null)
            {
                identRef = statement.CreateReference(uid, codedIdent);
            }

            return identRef;
        }

        private IIdent NewParamIdent(IAwlStatement statement, AwlOperator opCode, int parIndex,
            IIdent ident, CrossRefLocation xref)
        {
            IIdent retIdent = null;
            if (ident != null)
            {
                IFBBlock fb = ident as IFBBlock;
                IFCBlock fc = ident as IFCBlock;
                IDBBlock db = ident as IDBBlock;
                IConstant constant = ident as IConstant;
                IGlobalAccess globalIdent = ident as IGlobalAccess;

                // Global accesses are checked first, so their index idents are rebuilt recursively
                // before any block type check.
                if (globalIdent != null)
                {
                    retIdent = NewParamGlobalIdent(globalIdent, statement, opCode, parIndex, xref);
                }
                else if (db != null)
                {
                    retIdent = this.IdentManager.IdentFactory.CreateTypeOperand(xref, BlockClass.Db, db.Number);
                }
                else if (fb != null)
                {
                    // FB idents become Instance type operands and FC idents become Function type
                    // operands, keeping the block number.
                    retIdent = this.IdentManager.IdentFactory.CreateTypeOperand(xref, BlockClass.Instance, fb.Number); // esentially FBs as parameter only
                }
                else if (fc != null)
                {
                    retIdent = this.IdentManager.IdentFactory.CreateTypeOperand(xref, BlockClass.Function, fc.Number); // esentially calls of functions
                }
                else if (constant != null)
                {
                    IInitInfo initInfo = constant.ConstantValue;
                    // Constants keep their parsed value and take their display name from the
                    // source ident.
                    retIdent = this.IdentManager.IdentFactory.CreateConstant(xref, F_Param.GetIdentName(ident), initInfo, ConstantValueHandling.FormatFlags.None);
                }
                else
                {
                    // Everything else is re-created by name in its original scope.
                    retIdent = this.IdentManager.IdentFactory.CreateIdent(xref, F_Param.GetIdentName(ident), ident.Scope);
                }
            }
            return retIdent;
        }

        private IIdent NewParamGlobalIdent(IGlobalAccess globalIdent, IAwlStatement statement,
            AwlOperator opCode, int parIndex, CrossRefLocation cRef)
        {
            List<PathElement> pathElements = new List<PathElement>();

            // The first access object is skipped. Each further one becomes a path element with its
            // index idents copied.
            for (int i = 1; i < globalIdent.AccessObjects.Length; i++)
            {
                IAccessObject accessObj = globalIdent.AccessObjects[i];
                pathElements.Add(new PathElement(accessObj.Name,
                    this.CreateRefIdIndices(statement, opCode, parIndex, globalIdent, accessObj, cRef)));
            }

            // When the access has only one object, its name becomes the sole path element.
            if (pathElements.Count == 0)
            {
                pathElements.Add(new PathElement(F_Param.GetIdentName(globalIdent), null));
            }

            return this.IdentManager.IdentFactory.CreateGlobalAccess(cRef,
                globalIdent.DBNumber, pathElements.ToArray());
        }

        private int[] CreateRefIdIndices(IAwlStatement statement, AwlOperator opCode, int parIndex,
             IIdent globalAccessIdent, IAccessObject accessObject, CrossRefLocation cRef)
        {
            IList<int> indices = new List<int>();
            foreach (int refId in accessObject.RefIdIndices)
            {
                // Each index ident is fetched from the source ident's manager and copied into this
                // unit with the same location.
                IIdent newIdent = globalAccessIdent.IdentManager.Get(refId);

                IIdent newTargetIdent = NewParamIdent(statement, opCode, parIndex, newIdent, cRef);
                // The new ref ids replace the old ones in the path element's index list.
                indices.Add(newTargetIdent.RefId);
            }
            return indices.ToArray();
        }

        private IReference GetParamRef(IAwlStatement statement, IFailsafeRuntimegroup group,
            AwlOperator opCode, FCompileMakroParam paramDescr, int parIndex, int addInfo,
            string detail, TypeClass expectedDataType,
            int makroIndex, List<IIdent> inParams, List<IIdent> outParams, List<IIdent> opParams)
        {
            IReference identRef = null;
            switch (paramDescr)
            {
                case FCompileMakroParam.ParamIn:
                    if (inParams != null)
                    {
                        // addInfo selects the list entry. An index out of range leaves the operand
                        // empty instead of throwing.
                        if (inParams.Count > addInfo)
                        {
                            identRef = NewParamRef(statement, opCode, parIndex, inParams[addInfo]);
                        }
                    }
                    break;

                case FCompileMakroParam.ParamOut:
                case FCompileMakroParam.Vke:
                    if (outParams != null)
                    {
                        if (outParams.Count > addInfo)
                        {
                            identRef = NewParamRef(statement, opCode, parIndex, outParams[addInfo]);
                        }
                    }
                    break;

                case FCompileMakroParam.Operand:
                    if (opParams != null)
                    {
                        if (opParams.Count > addInfo)
                        {
                            identRef = NewParamRef(statement, opCode, parIndex, opParams[addInfo]);
                        }
                    }
                    break;

                case FCompileMakroParam.Idb:
                    // Idb always takes the second operand entry, whatever addInfo is.
                    if ((opParams != null) && (opParams.Count > 1))
                    {
                        identRef = NewParamRef(statement, opCode, parIndex, opParams[1]);
                    }
                    break;

                case FCompileMakroParam.ConstantParam:
                    CrossRefLocation cRef = GetXref(opCode, parIndex, out int uid);
                    IIdent constIdent = GetConstIdent(cRef, expectedDataType, detail);
                    // The reference is created even when the detail is null, in which case the
                    // constant ident is null.
                    identRef = statement.CreateReference(uid, constIdent);
                    break;

                case FCompileMakroParam.Tracer:
                    cRef = GetXref(opCode, parIndex, out uid);
                    // In macros the tracer is a Word global access at offset 400 in the group's
                    // CTRL2 DB, while the node path uses a local access at the same offset.
                    IIdent tracerIdent = this.IdentManager.IdentFactory.CreateGlobalAccess(cRef, group.AlgInfo.Ctrl2Nr,
                            400, OperandWidth.Word);
                    identRef = statement.CreateReference(uid, tracerIdent);
                    break;

                case FCompileMakroParam.Label:
                    cRef = GetXref(opCode, parIndex, out uid);
                    string strLabel;
                    // Labels are built from addInfo and the macro index. For example, 0 and 4 give
                    // "A4".
                    this.BuildLabelString(addInfo, makroIndex, out strLabel);

                    IIdent labelIndent = this.IdentManager.IdentFactory.CreateIdent(cRef, strLabel, OperandScope.Label);
                    identRef = statement.CreateReference(uid, labelIndent);
                    break;

                case FCompileMakroParam.ParamTemp:
                    cRef = GetXref(opCode, parIndex, out uid);
                    // Macro temporaries are always the local name "cnv", whatever the detail text
                    // says.
                    IIdent tempIdent = CreateLocalIdent(cRef, "cnv");
                    identRef = statement.CreateReference(uid, tempIdent);
                    break;
            }
            return identRef;
        }

        /// <summary>
        /// Retrieve the coded block idend and its uint providing the block interface info.
        /// Supports Multi-FBs see func. TypeOperandForMultiInstance
        /// </summary>
        private int GetTypeIdentRefId(IReference typeOperand, out IIdent typeIdent)
        {
            int typeId = 0;
            typeIdent = null;
            // The reference is dereferenced without a null check, so callers pass only non-null
            // references.
            IIdent ident = typeOperand.Operand;

            // type operand
            if (ident is ITypeOperand)
            {
                // A type operand is its own type, so its ref id is returned.
                typeId = ident.RefId;
            }
            IInterfaceAccess multiInstance = ident as IInterfaceAccess;
            if ((ident is IInstruction)
                || ((multiInstance != null) && (multiInstance.Type.TypeClass == TypeClass.Timer)))
            {
                // Instructions and Timer multi-instances look up their type in the multi-instance
                // map. If there is no entry, a Timer multi-instance is searched by name in local
                // scope.
                if (!m_MultiinstanceTypeId.TryGetValue(ident.RefId, out typeIdent))
                {
                    // (c) retrieve the typOp Id of a multiinstance
                    if (multiInstance != null)
                    {
                        typeId = IdentManager.FindIdentByName(F_Param.GetIdentName(multiInstance),
                            OperandScope.Local, IdentManagerConstants.DefaultIdentSearchMode);
                    }
                }
                else if (typeIdent != null)
                {
                    // A mapped type yields the ref id of that type operand.
                    typeId = typeIdent.RefId;
                }
            }
            return typeId;
        }

        private bool CorrectCardinalityCLH(ICallInfo callInfo, TypeClass operandType)
        {
            bool isCLH = false;
            if ((callInfo != null) && (callInfo.TemplateCardinality != null))
            {
                // we must send correct cardinalities for parameters
                //     f_image_C:      char    f_image_LH,--> Cardinality: 0 -> float (WORD), 1 -> double ( DWORD)
                //                     char    f_image_C, --> Cardinality: 0 -> small  (BYTE), 1 -> normal (WORD)
                // Cardinality is given by datatype / classification of operand variable, in this compilation mode
                if (callInfo.TemplateCardinality.ContainsKey("f_image_C_card"))
                {
                    // Int operands set f_image_C_card to 1 and f_image_LH_card to 0. Dint operands
                    // set 0 and 1. Other types change nothing and return false.
                    if (operandType == TypeClass.Int)
                    {
                        callInfo.TemplateCardinality["f_image_C_card"] = 1;
                        isCLH = true;
                    }
                    else
                    {
                        if (operandType == TypeClass.Dint)
                        {
                            callInfo.TemplateCardinality["f_image_C_card"] = 0;
                            isCLH = true;
                        }
                    }
                }
                if (callInfo.TemplateCardinality.ContainsKey("f_image_LH_card"))
                {
                    if (operandType == TypeClass.Int)
                    {
                        callInfo.TemplateCardinality["f_image_LH_card"] = 0;
                        isCLH = true;
                    }
                    else
                    {
                        if (operandType == TypeClass.Dint)
                        {
                            callInfo.TemplateCardinality["f_image_LH_card"] = 1;
                            isCLH = true;
                        }
                    }
                }
            }
            return isCLH;
        }

        private void FillTypeSelector(ICallInfo callInfo, IInstruction instruction, IFailsafeNode node)
        {
            // Missing inputs leave the call info's template types untouched.
            if (callInfo == null)
            {
                return;
            }
            if (instruction == null)
            {
                return;
            }
            if (node == null)
            {
                return;
            }
            var selector = GetTypeSelector(instruction, node);
            if (selector != null)
            {
                // A null selector, meaning no type template could be resolved, keeps the existing
                // template types.
                callInfo.TemplateType = selector;
            }
        }

        private Dictionary<string, ISplSwType> GetTypeSelector(IInstruction instruction, IFailsafeNode node)
        {
            Dictionary<string, ISplSwType> tmplTypeMap = null;
            foreach (var tmplEntry in instruction.TemplateParameterInfo)
            {
                // Only type template parameters are mapped. Other template kinds are ignored.
                if (tmplEntry.Type == TemplateType.Type)
                {
                    TypeClass myTypeClass = TypeClass.Any;
                    switch (tmplEntry.Pos)
                    {
                        case Welrator.Lang.IdentManager.DOLExternal.Ident.TemplatePos.Return:
                            myTypeClass = node.Node.SrcType;  // for example, return type of a.. cast operation
                            break;
                        case Welrator.Lang.IdentManager.DOLExternal.Ident.TemplatePos.InOut:
                            myTypeClass = node.Node.DestType;
                            break;
                        case Welrator.Lang.IdentManager.DOLExternal.Ident.TemplatePos.In:
                            // Input templates are fixed to Int. Return and InOut use the node's
                            // source and destination types.
                            myTypeClass = TypeClass.Int; // temporarily hardcoded: timer EN -> bool, timer value Bytesize (1,2,4)
                            break;
                    }
                    // Positions that give Any or Unknown are left out. A null result means no
                    // entry was added.
                    if ((myTypeClass != TypeClass.Any) && (myTypeClass != TypeClass.Unknown))
                    {
                        if (tmplTypeMap == null)
                        {
                            tmplTypeMap = new Dictionary<string, ISplSwType>();
                        }
                        // Template names must be unique. A duplicate name makes Add throw
                        // ArgumentException.
                        tmplTypeMap.Add(tmplEntry.Name,
                           SplTypes.GetCompatibilityWrapperFactory().CreateType(myTypeClass, 0, myTypeClass.ToString()));
                    }
                }
            }
            return tmplTypeMap;
        }

        private ICallInfo AddCallInfo(IFailsafeRuntimegroup alg,
            IAwlStatement statement,
            AwlOperator op,
            IFailsafeNode node,
            IReference operand1,
            IReference operand2,
            string privateSel)
        {
            //  a) create a new coded instruction ab initio
            //      (1) typically this one is used to provided the FCodeX functions
            //      (1) or for Template or cardinality adaption
            //   but a new insance will be created every time ..
            //      (2) and the case where in instance is defined instead of coded code ..
            //   caller      generic CFG-code
            ICallInfo callInfo = statement.AddCallInfo();

            IInstruction codedInstruction = null;
            int callXrefUid = 0;
            if (operand1 != null)
            {
                // Resolves the callee and the coded instruction from operand 1. The returned uid
                // is that of a hidden callee location, or 0 if none was created.
                callXrefUid = GetInstructionFromCallInfo(node, op, operand1, callInfo, out codedInstruction);
            }

            if (operand2 != null)
            {
                // The second operand, typically the instance DB, is stored as the call's IDB.
                callInfo.IDB = operand2.Operand;
            }

            if (codedInstruction != null)     // generic code callee
            {
                // Starts with the uid of the callee operand's location. A hidden callee location
                // below replaces it.
                callInfo.UId = operand1.UId;   // prepared for multiusage of F_FUNCTIONs

                // for standard functions we have to provide at least template and cardinalities for parameters
                // and interface
                IInstruction genericCalledInstruction = callInfo.Callee as IInstruction;   // caller might be a standard-STEP7 BLOCK

                if (genericCalledInstruction != null)
                {
                    // When the callee is itself an instruction, its interface is used as the
                    // generic interface instead of the coded instruction's.
                    callInfo.GenericInterface = genericCalledInstruction; // calle instruction overrides!
                    if (callXrefUid != 0)
                    {
                        callInfo.UId = callXrefUid; // USage ID of uid of a given IInstruction Hash Table in ID Mgr (notyet available)
                    }
                }
                else
                {
                    callInfo.GenericInterface = codedInstruction; // MakroGenerator (88)
                }

                // Template types are filled only when a private selector is given.
                FillTypeSelectorInCallInfo(node, privateSel, callInfo, codedInstruction);

                // Cardinalities are updated and corrected from the node's source type, which may
                // switch the generic interface again.
                UpdateTemplateCardInCallInfo(node, callInfo, genericCalledInstruction, codedInstruction);

                // (1) Template of instruction used must be provided to the new coded instruction (wihtout Param_TempCalls..)
                CopyTemplateParameter(operand1, callInfo.Callee, callXrefUid);

                // (2) BlockInfo #IDTypeRef +12   V: HW_Config ?????
                //     as a futher argument of Struct Pointers each Instance block (whereever it resides)
                //     the type IDs of the multiinstances of the parent blocks provides the anchor to prevent
                //     PLN time usage problems on naivly copied bases constant pointers, given by its unique IDs e.g. idbDecl IDents
                int idTyperef = 0;
                if ((idTyperef == 0) && (operand1 != null) && (operand1.Operand != null))
                {
                    IMultInstAccess instanceIdent = operand1.Operand as IMultInstAccess;
                    if ((instanceIdent != null) && (instanceIdent.DataTypeReference != null))
                    {
                        // A multi-instance operand supplies the ref id of its block type as the
                        // anchor for the interface info.
                        idTyperef = instanceIdent.DataTypeReference.RefId;
                    }
                }

                if (idTyperef != 0)
                {
                    // we found an multi instance FB anchor fot TypeOperand
                    // Ident.RefId, idTyperef.RefId
                    CrossRefLocation xref = GetXref(op, CrossRefAccessKind.Type, out int uid);
                    callInfo.UId = uid;

                    callInfo.BlockInterfaceInfo = this.m_IdentManager.IdentFactory.CreateBlockInterfaceInfo(xref, idTyperef);

                }
            }
            else
            {
                if (callInfo.BlockInterfaceInfo == null)
                {
                    // Calls without a coded instruction take the interface from the operand's
                    // block type, or from the operand's own ref id.
                    AddBlockInterfaceInfoToCallInfo(op, operand1, 0, callInfo);
                }
            }


            if (alg != null)
            {
                // (3) STEP7 callInfo instance
                // all templated arguments (like IEC_timer V1.3 TP V) in the instance are mapped to casses!
                UpdateTemplateCard(callInfo);
                SupplyInterface(statement, codedInstruction, alg, node, callInfo, op);
            }

            // Marked complete before temporary idents are deleted.
            callInfo.Valid = TokenProperty.Complete;
            // Deletes the idents that interface info creation registered under negative ref ids.
            DeleteTemporaryIdents(callInfo);
            if (alg != null)
            {
                // Resets the open DB register, so operands after the call do not resolve against
                // the DB opened for its parameters.
                alg.OpenDBRegister = 0;
            }

            return callInfo;
        }

        private void UpdateTemplateCardInCallInfo(IFailsafeNode node, ICallInfo callInfo, IInstruction calleeInstruction, IInstruction instruction)
        {
            // Without a net node no cardinality correction is possible, and the call info is left
            // unchanged.
            if (node != null && node.Node != null)
            {
                UpdateTemplateCard(callInfo);
                // cardinalities are selected depending on activated callee-code
                if (this.CorrectCardinalityCLH(callInfo, node.Node.SrcType))
                {
                    UpdateTemplateCard(callInfo);
                    if (calleeInstruction != null)
                    {
                        callInfo.GenericInterface = calleeInstruction; // calle instruction overrides!
                    }
                    else
                    {
                        callInfo.GenericInterface = instruction; // MakroGenerator (88)
                    }
                    UpdateTemplateCard(callInfo);
                }
            }
        }

        private void FillTypeSelectorInCallInfo(IFailsafeNode node, string privateSel, ICallInfo callInfo, IInstruction instruction)
        {
            if (privateSel != null)
            {
                // A private selector clears any earlier template types and records the selector as
                // the template compiler.
                callInfo.TemplateType = null;

                callInfo.TemplateCompiler = privateSel;
                // Types are filled for the FEngine selector string or whenever a node is given.
                if ((privateSel == "Siemens.Welrator.FPlus.FEngine") || (node != null))
                {
                    FillTypeSelector(callInfo, instruction, node);
                }
            }
        }

        private void AddBlockInterfaceInfoToCallInfo(AwlOperator op, IReference operand1, int typeIdRef, ICallInfo callInfo)
        {
            // runtime moved into fbox: no interfaces are created for multiinstances, which are NOT called.
            // so we have to store the type id in the list Id<->Id(of typeref), and collect it from this list,
            // if the figure implies a FB Callee Access.
            int idTyperef = typeIdRef;
            // A zero type id is replaced by the multi-instance's type ref id, or else by the
            // operand ident's own ref id.
            if ((idTyperef == 0) && (operand1 != null) && (operand1.Operand != null))
            {
                IMultInstAccess instanceIdent = operand1.Operand as IMultInstAccess;
                if ((instanceIdent != null) && (instanceIdent.DataTypeReference != null))
                {
                    idTyperef = instanceIdent.DataTypeReference.RefId;
                }
                else
                {
                    idTyperef = operand1.Operand.RefId;
                }
            }

            if (idTyperef != 0)
            {
                // we found an multi instance FB anchor fot TypeOperand
                // Ident.RefId, idTyperef.RefId
                CrossRefLocation xref = GetXref(op, CrossRefAccessKind.Type, out int uid);
                // The new Type location's uid becomes the call's uid.
                callInfo.UId = uid;

                callInfo.BlockInterfaceInfo = m_IdentManager.IdentFactory.CreateBlockInterfaceInfo(xref, idTyperef);
            }
        }

        private void DeleteTemporaryIdents(ICallInfo callInfo)
        {
            if (callInfo.BlockInterfaceInfo != null)
            {
                // Clearning Code.. delete all ident\reference tuples created by CreateBlockInterfaceInfo
                if (callInfo.BlockInterfaceInfo.TypeOperandRefId < 0)
                {
                    while (IdentManager.Get(callInfo.BlockInterfaceInfo.TypeOperandRefId) is IIdent)
                    {
                        IdentManager.DeleteReference(callInfo.BlockInterfaceInfo.TypeOperandRefId);
                    }
                }
                if (callInfo.BlockInterfaceInfo.RefId < 0)
                {
                    while (IdentManager.Get(callInfo.BlockInterfaceInfo.RefId) is IIdent)
                    {
                        IdentManager.DeleteReference(callInfo.BlockInterfaceInfo.RefId);
                    }
                }
            }
        }

        /// <summary>
        /// Get a reference to the callee instance whose code should be used and brings it attributes according to the instance settings
        /// </summary>
        private int GetInstructionFromCallInfo(IFailsafeNode node, AwlOperator op, IReference operand1, ICallInfo callInfo, out IInstruction instruction)
        {
            int uid = 0;

            // The instruction type map is keyed by the uid of the operand's location, which
            // CreateInstruction recorded.
            IFObject p1CustomerLibStd = GetInstructionType(operand1.UId);
            if (p1CustomerLibStd != null)
            {
                CrossRefLocation xref = GetXref(op, CrossRefAccessKind.Type, out uid);
                // The callee gets its own hidden Type location. Because isCallee is true, this
                // callee is not recorded in the type map.
                xref.Hidden = true;
                callInfo.Callee = CreateInstruction(xref, operand1.UId, p1CustomerLibStd, isCallee: true);
            }
            else if (operand1 != null)
            {
                // Without a recorded type, the operand's ident itself is the callee.
                callInfo.Callee = operand1.Operand;
            }

            // A non-instruction operand can still take an instruction from the net node's generic
            // interface.
            instruction = operand1.Operand as IInstruction;

            if ((instruction == null) && (node != null) && (node.Node != null))  // GenericInterface might have been set the net .. (F_EF IMR_MV)
            {
                if (node.Node.GenericInterface != null)
                {
                    instruction = node.Node.GenericInterface;
                }

            }

            // A non-zero uid tells AddCallInfo that a hidden callee location exists.
            return uid;
        }

        /// <summary>
        /// Templates: Copies a templateParameter.
        /// </summary>
        private void CopyTemplateParameter(IReference operand1, IIdent callee, int uidInstruction)
        {
            // Only instruction operands carry template usages. Other operands are left unchanged.
            if (operand1.Operand is IInstruction)
            {
                // start with these default interface implementation settings
                TypeOfInstructionImplementation implementation = TypeOfInstructionImplementation.IsL3;
                int blockNumber = 0;
                string origPartName = string.Empty;

                IInstruction instruction = operand1.Operand as IInstruction;

                // (1) callee or instance input operand to use
                IInstructionUsage source = instruction.GetInstructionUsageForLocation(NetId, operand1.UId);

                // get the implemenatation detail for the in soucre instance
                IInstructionImplementationDetails details = source.InstructionImplementation.GetImplementationDetails();

                // Missing details keep the defaults: IsL3, block 0 and an empty name.
                if (details != null)
                {
                    implementation = details.Implementation;               // on net node, Block: fxx-usage detected
                    blockNumber = details.BlockNumber;
                    origPartName = details.OriginalPartName;
                }

                // (2) callee or coded instance (chosen for PLN) where i.e. the parameter should be copied to
                IInstructionUsage dest = instruction.GetInstructionUsageForLocation(NetId, operand1.UId);
                IInstructionUsage uidInstructionUsage = instruction.GetInstructionUsageForLocation(NetId, uidInstruction);

                // pass on the instruction  template to the new one: copying instance templates to callee.
                dest.TemplateValueHandler.SetTemplateValues(uidInstructionUsage.TemplateValueHandler.GetTemplateValues());
                dest.PrivateCompilerSelector.SetPrivateCompilerSelector(uidInstructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector());
                dest.InstructionImplementation.SetImplementationDetails(implementation, blockNumber, origPartName);

                // An instruction callee receives the same values at the hidden location.
                if (callee is IInstruction)
                {
                    IInstructionUsage calleeCoded = (callee as IInstruction).GetInstructionUsageForLocation(NetId, uidInstruction);

                    calleeCoded.TemplateValueHandler.SetTemplateValues(uidInstructionUsage.TemplateValueHandler.GetTemplateValues());
                    calleeCoded.PrivateCompilerSelector.SetPrivateCompilerSelector(uidInstructionUsage.PrivateCompilerSelector.GetPrivateCompilerSelector());
                    calleeCoded.InstructionImplementation.SetImplementationDetails(implementation, blockNumber, origPartName);
                }
            }
        }

        /// <summary>
        /// refer to the definitive template settings provided in the directory parent
        /// </summary>
        private void UpdateTemplateCard(ICallInfo callInfo)
        {
            if (callInfo.GenericInterface != null)
            {

                // Rebuilt only when a generic interface exists.
                callInfo.UpdateLibraryParameterExpanded();
            }

            // Read for its side effect only. The value is discarded.
            _ = callInfo.LibraryParameterExpanded;
        }

        public IFInstanceDataBlock CreateOrUpdateIdb(IFailsafeNode node, IFailsafeRuntimegroup alg,
            IFolder blockParent, string idbName, IFCodeBlock fb,
            IFBlock stdIdb,
            bool updateAlways,
            IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxCheck)
        {
            // alg must be non-null and its program must be an internal failsafe program, because
            // the block manager is taken from it below.
            IFailsafeInternProgram myProg = alg.Program as IFailsafeInternProgram;

            IFailsafeBlockManager bkManager = myProg.FailsafeBlockManager;

            // The coded IDB is identified by its name within the given folder.
            IOfflineBlockBase idb = CompileFactory.BlockFinder.FindBlockByName(blockParent, BlockClass.Db, idbName);
            IFInstanceDataBlock codedDataBlock = null;

            F_Block codedBlockHelper = this.CompileFactory.CreateClassicBlockHelper();

            int blockNumber = -1;
            bool freshAdded = false;
            if (idb != null)
            {
                codedDataBlock = idb as IFInstanceDataBlock;
                blockNumber = idb.BlockNumber;

                if (fb != null)
                {


                    // An existing DB is deleted and rebuilt when it is not an instance DB or when
                    // its interface timestamp differs from the FB's. Its number is kept for the
                    // new block.
                    if ((codedDataBlock == null) || (codedDataBlock.TimeStamps.InterfaceModificationTime != fb.TimeStamps.InterfaceModificationTime))
                    {

                        idb.Delete();
                        idb = null;
                    }
                }
            }


            // A new IDB is created only when an FB is given. Without an FB, a missing IDB gives
            // null.
            if ((idb == null) && (fb != null)) // 2) There is no such Datablock, so create a new one and perform full syncronisation
            {
                if (blockNumber == -1)
                {
                    if ((alg != null) && (myProg != null))
                    {
                        // A block number is requested from the program only if there was no old
                        // block.
                        blockNumber = myProg.GetFreeBlockNr(BlockClass.Db);
                    }
                }

                const string author = "Safety11";
                const string family = "FCDI";
                // The version text is FRTG followed by the group ID as four hex digits. For
                // example, group 26 gives FRTG001A.
                string version = string.Format("{0}{1:X4}", "FRTG", alg.AlgInfo.RuntimegroupID);

                codedDataBlock = (IFInstanceDataBlock)bkManager.CreateIDB(
                    blockParent,
                    fb as IFFunctionBlock,
                    blockNumber,
                    idbName,
                    family,
                    author,
                    version);

                // Compiled right after creation, then flagged failsafe in its loadable binary.
                codedBlockHelper.CompileBlock(codedDataBlock, myProg.MakeArtifactsResetter);    // dirty: only failsafe flag is added at this time

                codedBlockHelper.SetFailsafeInLoadableBinary(codedDataBlock, true);

                // Records the start value checksum of the new block for printing.
                this.SetStartvalSignature(myProg, alg, codedDataBlock, fb);

                freshAdded = true;
            }



            // Parameter values are supplied only for a freshly created block, or for an existing
            // one when updateAlways is set.
            if (((freshAdded == true) || (updateAlways == true)) && (codedDataBlock != null))
            {
                // The ident manager is registered for the duration of the update and released when
                // the using block ends.
                using (var irm = codedDataBlock.RegisterIdentManager(false))
                {
                    this.CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(fb,
                                        codedDataBlock, stdIdb, alg.Program, alg, null, null, node,
                                        globalHwcnInfo, syntaxCheck);
                    codedBlockHelper.CompileBlock(codedDataBlock, alg.ProgramIntern.MakeArtifactsResetter);    // dirty: only failsafe flag is added at this time
                    // This second compile sets the failsafe flag from the helper's protection bit
                    // rather than a fixed true.
                    codedBlockHelper.SetFailsafeInLoadableBinary(codedDataBlock, codedBlockHelper.GetFaisafeProtectionBit(true));
                    AddFBlockInfo(alg, codedDataBlock);
                    // The block is recorded as used by the runtime group and gets a block info
                    // entry.
                    alg.AddUsedBlock(codedDataBlock);
                }
            }
            return codedDataBlock;
        }

        public IFInstanceDataBlock CreateOrUpdateIdb(IFailsafeNode node, IFailsafeRuntimegroup alg, IFolder blockParent, string idbName, IFCodeBlock fb, bool updateAlways,
            IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxCheck)
        {
            return CreateOrUpdateIdb(node, alg,
                blockParent, idbName, fb, null,
                updateAlways,
                globalHwcnInfo, syntaxCheck);
        }

        private IFailsafeBlockInfo AddFBlockInfo(IFailsafeRuntimegroup rtg, IFBlock block)
        {
            IFailsafeBlockInfo blkInfo = null;
            if (rtg != null)
            {
                // A null runtime group gives no block info.
                blkInfo = rtg.AddFBlockInfo(block);
            }

            return blkInfo;
        }

        

        /// <summary>
        /// after build all fc instance dbs (bottom-up allows legacies F_EF access in IM_BG-Struct) checksum is transfered in staticstarts.asm
        /// </summary>
        private void SetStartvalSignature(IFailsafeInternProgram myProg, IFailsafeRuntimegroup rtg, IFDataBlock codedDataBlock, IFBlock fb)
        {
            // Only a block whose loadable binary exists gets a signature.
            ILoadableBinary loadable = codedDataBlock.LoadableBlockBinary as ILoadableBinary;

            if (loadable != null)
            {
                // The block info is created for the FB, not for the data block whose checksum is
                // recorded.
                IFailsafeBlockInfo blkInfo = AddFBlockInfo(rtg, fb);

                if (blkInfo != null)
                {
                    IFailsafeCompilationClassic compilationInfo = myProg.CompilationInfo;
                    if (compilationInfo != null)
                    {
                        // Stored for printing, keyed by the FB's block info.
                        compilationInfo.AddStartvalSignature4Print(blkInfo, ((IClassicLoadableBinary)loadable).Checksum);
                    }
                }
            }
        }

        private bool IsFCCall(IFailsafeNode node)
        {
            bool isCall = false;
            if (node != null)
            {
                if (node.Node != null)
                {
                    // True only when the node calls a block of class Function.
                    IFBlock blk = node.GetCalledBlock(out bool hasInterfaceInfo);
                    if ((blk != null) && (blk.BlockType == BlockClass.Function))
                    {
                        isCall = true;
                    }
                }
            }

            return isCall;
        }

        private void GetOperandsForStatement(IAwlStatement statement,
            IFailsafeCompileMakroInstruction instruction,
            IFailsafeNode node, IFailsafeRuntimegroup group,
            IHwcnInfo globalHwcnInfo, int teilpfadNr, int teilpfadInput, int genericIndex,
            out IReference operand1,
            out IReference operand2, out bool hasLabel)
        {
            IIdent myIdent1 = null;
            IIdent myIdent2 = null;

            FCompileMakroParam paramDescr1 = instruction.Param1;
            FCompileMakroParam paramDescr2 = instruction.Param2;

            int stdDbNr = 0;

            operand1 = null;
            operand2 = null;
            hasLabel = false;
            if (paramDescr1 != FCompileMakroParam.NotUsed)
            {
                // FB calls of gate type CallFB4d resolve their first operand polymorphically.
                // Every other instruction uses the generic parameter path.
                if ((instruction.OpCode == AwlOperator.Call) && (node != null) && (node.Node != null)
                    && (node.Node.GateType == GateType.CallFB4d))
                {
                    // next call dest./input index
                    operand1 = GetPolymorphCallFb(statement, node);
                }
                else
                {
                    operand1 = GetParamForStatement(statement, node, group, 1, instruction.OpCode,
                        paramDescr1, instruction.Detail1, instruction.Datatype1, instruction.AddInfo1, instruction.IsHighComponent(), teilpfadNr, teilpfadInput, genericIndex,
                        out hasLabel, out myIdent1);  // usually called for op1 of variable length
                }
            }

            if (paramDescr2 != FCompileMakroParam.NotUsed)
            {
                // The second operand is resolved with a newly loaded syntax checker and a local DB
                // number that starts at 0.
                operand2 = GetOperand2(statement, instruction, node, group, globalHwcnInfo, CompileFactory.LoadSyntaxCheck(), teilpfadNr, myIdent1, ref myIdent2, paramDescr2, ref stdDbNr);
            }
        }


        private IReference GetOperand2(IAwlStatement statement, IFailsafeCompileMakroInstruction instruction, IFailsafeNode node, IFailsafeRuntimegroup group, IHwcnInfo globalHwcnInfo, ISyntaxCheck syntaxChecker, int teilpfadNr, IIdent myIdent1, ref IIdent myIdent2, FCompileMakroParam paramDescr2, ref int stdDbNr)
        {
            IReference operand2 = null;
            // Only Idb second operands are handled. Every other kind returns null.
            if (paramDescr2 == FCompileMakroParam.Idb)  // this parameter type must hide up instance/idb vs.. standard datablock
            {
                if ((instruction.OpCode == AwlOperator.Call) && (node != null) && (node.Node != null))
                {
                    // Currently we must deal with multiple network instances given in block code multiple interface...
                    if ((myIdent1 != null) && (myIdent1 is IMultInstAccess))
                    {
                        return null;
                    }

                    IFDataBlock idb = node.GetIDBCoded();

                    if (idb != null)
                    {
                        // An existing coded IDB is flagged failsafe and referenced as a type
                        // operand.
                        CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(idb, true);
                        // 2) retrieve an instance but ergo a global database compiled from a statement
                        CrossRefLocation itern;
                        int uint32;

                        itern = GetXref(AwlOperator.Call, 2, out uint32);
                        ITypeOperand instanceIdent = m_IdentManager.IdentFactory.CreateTypeOperand(itern, idb);
                        if (instanceIdent != null)
                        {
                            operand2 = statement.CreateReference(uint32, instanceIdent);
                        }
                    }
                    else
                    {
                        // Without a coded IDB, the instance is derived from the node's IDB or
                        // ident.
                        operand2 = GetPolymorphCallIdb(statement, node);
                    }
                }
                if (operand2 == null)
                {
                    // The IDB argument sits at the contact after the path number.
                    int idbTPN = teilpfadNr + 1;
                    IFailsafeParam param = null;
                    IIdent nodeCallIdent = null;
                    if (node != null)
                    {
                        if (node.Node != null)
                        {
                            nodeCallIdent = node.Node.Ident;
                        }
                        param = node.Net.GetContactParam(idbTPN);
                    }

                    IDBBlock callIdbBlock = null;
                    if (nodeCallIdent != null)
                    {
                        callIdbBlock = nodeCallIdent as IDBBlock;
                    }
                    // The DB block comes from the node's ident first, and only otherwise from the
                    // contact parameter.
                    if ((callIdbBlock == null) && (param != null))
                    {
                        callIdbBlock = param.StdParam as IDBBlock;
                    }

                    // A new coded IDB is built only for FC calls or when a standard DB is given.
                    if (this.IsFCCall(node) || (callIdbBlock != null))
                    {
                        IFolder parent = m_CompileUnit.Block.Folder;
                        CrossRefLocation itern;
                        int uint32;
                        itern = GetXref(instruction.OpCode, 2, out uint32);

                        IFDataBlock idb = node.GetIDBCoded();

                        if (idb == null)
                        {
                            // usually this code is for STEP7 FC-calls
                            string name;
                            if (callIdbBlock != null)
                            {
                                // A standard DB supplies both the name and the number mapped
                                // below, and becomes the open DB.
                                name = F_Param.GetIdentName(callIdbBlock);
                                stdDbNr = callIdbBlock.Number;

                                if (group != null)
                                {
                                    group.OpenDBRegister = stdDbNr;
                                }
                            }
                            else
                            {
                                // Otherwise the name is derived from the node ident, with '%'
                                // replaced. For example, %FC5 gives _FC5IDB1, and then _FC5IDB1_C.
                                name = F_Param.GetIdentName(node.Node.Ident);
                                name = name.Replace('%', '_');
                                name = name + "IDB1";
                            }
                            string codedName = name + "_C";

                            IFCodeBlock iDbFCBlkCoded;

                            // An FB first operand selects the instance block by its number.
                            // Otherwise the called coded block of the node is used.
                            if (myIdent1 is IFBBlock)
                            {
                                iDbFCBlkCoded = node.Block.Program.GetBlock(BlockClass.Instance, (myIdent1 as ITypeOperand).Number) as IFCodeBlock;
                            }
                            else
                            {
                                iDbFCBlkCoded = node.GetCalledBlockCoded(null, out _) as IFCodeBlock;    // FC-Calls into IDB_FT's are possibly: node is a func FCodeFT
                            }

                            idb = CreateOrUpdateIdb(node, group,
                                parent, codedName, iDbFCBlkCoded,
                                updateAlways: false,
                                globalHwcnInfo: globalHwcnInfo, syntaxCheck: syntaxChecker);
                        }

                        if (idb != null)
                        {
                            myIdent2 = m_IdentManager.IdentFactory.CreateTypeOperand(itern, idb);

                            // Records the user DB to image DB mapping. stdDbNr is 0 when no
                            // standard DB was involved.
                            group.AddUserdbNr2ImagedbNr(stdDbNr, idb.BlockNumber);
                        }

                        if (myIdent2 != null)
                        {
                            operand2 = statement.CreateReference(uint32, myIdent2);
                        }
                    }
                }
            }
            return operand2;
        }

        private string[] GetPathFromMemberNavigator(IMember item)
        {
            List<string> path = new List<string>();

            // Collects names up to the section or root. For example, member Speed inside Axis
            // gives ["Axis","Speed"].
            while ((item != null) && (item.IsSection == false) && ((item is IMemberRoot) == false))
            {
                path.Insert(0, item.Name);
                item = item.Parent as IMember;
            }

            return path.ToArray();
        }

        private void InsertCommunicationInstruction(int netnum, AwlOperator op, IIdent ident1, IIdent ident2,
            int uid1, int uid2)
        {
            // Statements are appended in order, so the load must be inserted before the transfer.
            IAwlStatement statement = this.AddStatement();

            statement.Operation = op;
            if (ident1 != null)
            {
                statement.SetOperand(0, uid1, ident1);
            }
            if (ident2 != null)
            {
                statement.SetOperand(1, uid2, ident2);
            }

            // Only the first statement of a network takes the pending network label.
            this.AddLabelDefinition(statement, op, netnum);
        }

        public void AddCommunicationCopySequence(IFailsafeNode node, int idbNr,
            IMember item, IFailsafeParam parameter,
            bool formaPar2IdbPar,
            bool highComponent)
        {
            IIdent colLeft = null;
            IIdent colRight;
            int uid = 0;
            AwlOperator op = AwlOperator.L;
            if (!formaPar2IdbPar)
            {
                // When formaPar2IdbPar is false, the parameter side is loaded and then transferred
                // into the IDB member. When it is true, the IDB member is loaded and transferred
                // to the coded parameter.
                if (parameter.StdParam is IDBBlock)
                {
                    int dbBlkNr = (parameter.StdParam as IDBBlock).Number;

                    // The DB becomes the open DB. If it has an image DB, that number is loaded as
                    // a hex Word constant.
                    node.Net.Parent.Group.OpenDBRegister = dbBlkNr;
                    int imageDbNr = node.Net.Parent.Group.GetImageDbNr(dbBlkNr);
                    if (imageDbNr != 0)
                    {
                        CrossRefLocation itern;
                        itern = GetXref(op, 1, out uid);
                        itern.UId = uid;
                        IInitInfo res = m_IdentManager.IdentManager.CreateInitInfo();
                        res.WordVal = (ushort)imageDbNr;
                        res.DataType = TypeClass.Word;
                        res.ConstantFormat = ConstantValueHandling.Format.HEX;
                        // For example, image DB 300 is written as W#16#12c, in lowercase hex.
                        string dbNrStr = string.Format("W#16#{0:x}", imageDbNr);
                        colLeft = m_IdentManager.IdentFactory.CreateConstant(itern, dbNrStr, res,
                            ConstantValueHandling.FormatFlags.None);

                    }
                }
                else
                {
                    if (parameter != null)
                    {
                        if (parameter.StdParam != null)
                        {
                            if (parameter.StdParam is IInterfaceAccess)
                            {
                                // Interface parameters are read from the group's coded IDB, with
                                // _H or _L for 32-bit types and _C otherwise.
                                int readChannelDbNr = node.Block.Group.CodedIDBNumber;
                                if (readChannelDbNr != 0)
                                {
                                    CrossRefLocation itern;
                                    itern = GetXref(op, 1, out uid);
                                    itern.UId = uid;
                                    PathElement[] pElem = new PathElement[1];
                                    string identName = F_Param.GetIdentName(parameter.StdParam);

                                    if (Is32BitType((parameter.StdParam as IInterfaceAccess).Type.TypeClass))
                                    {
                                        if (highComponent)
                                        {
                                            identName = identName + "_H";
                                        }
                                        else
                                        {
                                            identName = identName + "_L";
                                        }
                                    }
                                    else
                                    {
                                        identName = identName + "_C";
                                    }
                                    pElem[0] = new PathElement(identName, null);
                                    colLeft = IdentManager.IdentFactory.CreateGlobalAccess(itern, readChannelDbNr, pElem);
                                }
                            }
                        }
                        else
                        {
                            CrossRefLocation itern;
                            itern = GetXref(op, 1, out uid);
                            itern.UId = uid;
                            // A parameter without a standard ident is loaded by its Zwerg name as
                            // a local ident.
                            string paramName = parameter.ZwergName;
                            colLeft = m_IdentManager.IdentFactory.CreateIdent(itern,
                                                paramName, OperandScope.Local);
                        }
                    }
                    // Anything still unresolved is compiled as a coded parameter, which also draws
                    // a new uid.
                    if ((colLeft == null) && (parameter.StdParam != null))
                    {
                        this.GetCodedParam(node, op, parameter.StdParam, highComponent, 0, out colLeft, out uid);
                    }
                }
            }
            else
            {
                string[] path = GetPathFromMemberNavigator(item);
                // The IDB side is a global access along the member's path in DB idbNr.
                colLeft = this.CreateIdent(op, 1, typeof(IGlobalAccess), idbNr, path, null, out uid);
            }

            this.InsertCommunicationInstruction(node.Net.NetNum, op, colLeft, null, uid, 0);

            op = AwlOperator.T;
            if (formaPar2IdbPar)
            {
                // The transfer target is the coded parameter, with high or low part as requested.
                this.GetCodedParam(node, op, parameter.StdParam, highComponent, 0,
                               out colRight, out uid);

            }
            else
            {
                string[] path = GetPathFromMemberNavigator(item);
                colRight = this.CreateIdent(op, 1, typeof(IGlobalAccess), idbNr, path, null, out uid);
            }

            this.InsertCommunicationInstruction(node.Net.NetNum, op, colRight, null, uid, 0);
        }

        private ISyntaxCheck GetSyntaxChecker()
        {
            // Loaded once and then reused for all constant parsing in this instance.
            if (m_SyntaxChecker == null)
                m_SyntaxChecker = CompileFactory.LoadSyntaxCheck();
            return m_SyntaxChecker;
        }

        #endregion

        #region FailsafeUIdProvider class

        /// <summary>
        /// Hands out increasing uids within one compile unit.
        /// </summary>
        private class FailsafeUIdProvider : IUIdProvider
        {
            /// <summary>
            /// The first GetUId returns 21, so uids 20 and below are never issued by this provider.
            /// </summary>
            private int m_UId = 20;

            public int GetUId()
            {
                return ++m_UId;
            }
        }
        #endregion
    }
}
