/*
 * Holds one compile macro, an ordered list of statement-list instructions that is later replayed
 * into a compile-unit factory. The list is either read from the AWL compile units of a code block
 * or, for a fixed set of ids, built in code. Read opens the block, gathers its statements and
 * marks which instructions lie in a generic section bounded by it_GENERIC markers, then relocks
 * and closes the block in a finally block. InsertMacroCode feeds the instructions to the factory,
 * repeating the generic section according to the son count of the given node. The id, generic flag
 * and instructions can also be written to and restored from XML, and AddLocalData and
 * GetLabelIndex keep per-macro tables of temp variables and label names.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// Implements both the macro contract used by the compiler and XML serialization, sharing the
    /// single instruction list m_Awl between reading from a block, built-in fallback code, XML
    /// restore and code insertion.
    /// </summary>
    [SuppressMessage("Style", "IDE1006:Benennungsstile", Justification = "Will not be fixed because of minimal invasive design")]
    internal class FCompileMakro : IFailsafeCompileMakro, IXmlSerializer
    {
        /// <summary>
        /// Source block of the macro; may be null, in which case Read skips the block and only the
        /// built-in fallback for m_Id can supply instructions.
        /// </summary>
        private readonly IFCodeBlock m_Block;
        private string m_Id;
        /// <summary>
        /// Instructions in emission order; entries are only ever appended, by ReadStatements,
        /// AddMissingMacroCode and ReadInstructionXml.
        /// </summary>
        private readonly List<IFailsafeCompileMakroInstruction> m_Awl;
        /// <summary>
        /// Set to true once any instruction lies inside a generic section, or taken from the XML
        /// attribute; no shown code resets it to false.
        /// </summary>
        private bool m_IsGenericMakro;
        private readonly List<string> m_LabelNames;
        /// <summary>
        /// Temp variables keyed by the generated type name from AddLocalData; the first entry
        /// stored under a key is kept.
        /// </summary>
        private readonly Dictionary<string, IInterfaceAccess> m_TempVars;
        /// <summary>
        /// Maps XML child element names to their readers; created on first use without thread
        /// safety, so concurrent XML reads on one instance must be avoided.
        /// </summary>
        private readonly Lazy<Dictionary<string, Action<XmlNode>>> m_Readers;

        public FCompileMakro(IFCodeBlock block, string id)
        {
            m_Block = block;
            m_Id = id;
            m_Awl = new List<IFailsafeCompileMakroInstruction>();
            m_LabelNames = new List<string>();
            m_TempVars = new Dictionary<string, IInterfaceAccess>();
            m_Readers = new Lazy<Dictionary<string, Action<XmlNode>>>(() => new Dictionary<string, Action<XmlNode>>
            {
                {"macro", ReadMacroXml},
                {"Instruction", ReadInstructionXml}
            }, false);
        }

        private IEnumerable<IFailsafeCompileMakroInstruction> Instructions => m_Awl;

        /// <summary>
        /// Returns the live dictionary itself, so callers see and can change the entries added
        /// through AddLocalData.
        /// </summary>
        public Dictionary<string, IInterfaceAccess> TempParameter => m_TempVars;

        public IEnumerable<IFailsafeCompileMakroInstruction> GetInstructions()
        {
            return Instructions;
        }

        private bool IsGeneric => m_IsGenericMakro;

        public void InsertMacroCode(IFailsafeCompileUnitFactory myFactory, IFailsafeRuntimegroup group, FNode node,
            IHwcnInfo globalHwcnInfo, int teilpfad, int teilpfadInput, out bool hasLabel)
        {
            hasLabel = false;
            // Thin wrapper; the real work, including the generic repetition, is in
            // InsertMacroInstructions.
            InsertMacroInstructions(myFactory, group, node, globalHwcnInfo, teilpfad, teilpfadInput, out hasLabel);
        }

        /// <summary>
        /// Returns true when the macro has instructions to use, either from the block or from the
        /// built-in fallback. Exceptions other than the three caught types leave the method after
        /// the finally block has run.
        /// </summary>
        public bool Read(IFeedbackContext feedback, IFailsafeKnowHowProtection failsafeKnowHowProtection)
        {
            var isUpdated = false;

            var hasParsed = false;
            if (m_Block != null)
                try
                {
                    m_Block.Open();
                    failsafeKnowHowProtection?.UnlockBlock(m_Block);

                    // The ident manager registration is scoped to the loop and released before the
                    // block is locked and closed in the finally block.
                    using (m_Block.RegisterIdentManager(false))
                    {
                        foreach (var compileUnit in m_Block.GetCompileUnits())
                        {
                            if (compileUnit == null)
                                continue;

                            // Only AWL units contribute statements; any other language counts as
                            // parsed without adding instructions.
                            if (compileUnit.ProgrammingLanguage is ProgrammingLanguage.AWL
                                or ProgrammingLanguage.AWLSimpleObjectProperty)
                            {
                                isUpdated = false;
                                // A unit without statements is regenerated first; a read-only or
                                // application error is logged as a warning, and the unit then
                                // falls through as not updated.
                                if (!compileUnit.HasAwlStatements)
                                    try
                                    {
                                        isUpdated = compileUnit.UpdateAwlXml();
                                    }
                                    catch (ReadOnlyException ex)
                                    {
                                        var make = new MultiLanguageString(m_Id);
                                        make += new MultiLanguageString(": ");
                                        make += new MultiLanguageString(ex.Message);

                                        feedback.LogDirect(MessageClass.Warning,
                                            45054, 45054,
                                            make, null);
                                    }
                                    catch (ApplicationException ex)
                                    {
                                        var make = new MultiLanguageString(m_Id);
                                        make += new MultiLanguageString(": ");
                                        make += new MultiLanguageString(ex.Message);

                                        feedback.LogDirect(MessageClass.Warning,
                                            45054, 45054,
                                            make, null);
                                    }
                                else
                                    isUpdated = true;

                                if (isUpdated || compileUnit.HasAwlStatements)
                                {
                                    ReadStatements(compileUnit);
                                    hasParsed = true;
                                }
                                else
                                {
                                    // One AWL unit that yields no statements stops the loop and
                                    // marks the whole read as failed, which triggers the built-in
                                    // fallback below.
                                    hasParsed = false;
                                    break;
                                }
                            }
                            else
                            {
                                hasParsed = true;
                            }

                            // Runs after each unit so the generic flags always cover every
                            // instruction collected so far.
                            InitGenericPart();
                        }
                    }
                }
                catch (CoreException ex)
                {
                    hasParsed = false;
                    if (feedback != null)
                    {
                        var make = new MultiLanguageString("Makro wrong: ");
                        make += m_Id;
                        make += " (";
                        make += ex.Message;
                        make += ")";

                        feedback.LogDirect(MessageClass.Error, 45054, 45054, make, null);
                    }
                }
                catch (NullReferenceException ex)
                {
                    hasParsed = false;
                    if (feedback != null)
                    {
                        var make = new MultiLanguageString("Makro wrong: ");
                        make += m_Id;
                        make += " (";
                        make += ex.Message;
                        make += ")";

                        feedback.LogDirect(MessageClass.Error, 45054, 45054, make, null);
                    }
                }
                catch (ApplicationException ex)
                {
                    hasParsed = false;
                    if (feedback != null)
                    {
                        var make = new MultiLanguageString("Makro wrong: ");
                        make += m_Id;
                        make += " (";
                        make += ex.Message;
                        make += ")";

                        feedback.LogDirect(MessageClass.Error, 45054, 45054, make, null);
                    }
                }
                finally
                {
                    // Runs on success and failure alike, so the block is relocked, its password
                    // cleared and the block closed even when parsing threw.
                    failsafeKnowHowProtection?.LockBlock(m_Block);

                    m_Block.SetPassword(string.Empty);
                    m_Block.Close();
                }

            if (!hasParsed)
                hasParsed = AddMissingMacroCode(m_Id);
            return hasParsed;
        }

        /// <summary>
        /// Toggles at each it_GENERIC marker, so the opening marker and the instructions after it
        /// get GenericPart true and the closing marker gets false. Example: A, GENERIC, B, GENERIC,
        /// C gives false, true, true, false, false.
        /// </summary>
        private void InitGenericPart()
        {
            var genericPart = false;
            foreach (var instruction in m_Awl)
            {
                if (instruction.OpCode == AwlOperator.it_GENERIC)
                    genericPart = !genericPart;
                if (genericPart)
                    m_IsGenericMakro = true;
                instruction.GenericPart = genericPart;
            }
        }

        private void ReadStatements(IFCompileUnit compileUnit)
        {
            foreach (var statement in compileUnit.Statements.OfType<IAwlStatement>())
            {
                IFailsafeCompileMakroInstruction myStatement = new FCompileMakroInstruction(statement, this);

                // Block information, info entries and statements without an operator are dropped,
                // so they are never emitted by InsertMacroInstructions.
                if (myStatement.OpCode == AwlOperator.it_STL_BLOCK_INFORMATION
                    || myStatement.OpCode == AwlOperator.none
                    || myStatement.OpCode == AwlOperator.it_INFORMATION) 
                    continue;

                m_Awl.Add(myStatement);
            }
        }

        /// <summary>
        /// Builds a key from the type class, section and the last two characters of the identifier
        /// name. Example: type class rendering as X, section as Y and a name ending in 01 gives
        /// FENG_XY0101_T minus nothing extra, that is FENG_XY01_T. A name shorter than two
        /// characters makes Substring throw ArgumentOutOfRangeException. The key is returned even
        /// when an earlier variable already owns it.
        /// </summary>
        internal string AddLocalData(IInterfaceAccess tempData)
        {
            var name = F_Param.GetIdentName(tempData);
            var art = name.Substring(name.Length - 2);
            string typeName = "FENG" + "_" + tempData.Type.TypeClass + tempData.Section + art + "_" + "T";
            
            if (!m_TempVars.ContainsKey(typeName))
            {
                m_TempVars[typeName] = tempData;
            }

            return typeName;
        }

        /// <summary>
        /// Supplies fixed instruction sequences for known macro ids when the block gives none; each
        /// recognized id returns true and every other id adds nothing and returns false.
        /// </summary>
        private bool AddMissingMacroCode(string id)
        {
            var isUpdated = false;
            switch (id)
            {
                case "FC_CALL_FB_UNCOND_300400":
                case "FC_CALL_FC_UNCOND_300400":
                case "FC_CALL_FC_COND_300400":
                {
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.u, FCompileMakroParam.Tracer, null,
                        FCompileMakroParam.Unknown));
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.L, FCompileMakroParam.ConstantParam, "-31541",
                        FCompileMakroParam.Unknown));
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.eq_i, FCompileMakroParam.Tracer, null,
                        FCompileMakroParam.Unknown));
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.AD, FCompileMakroParam.Operand, null,
                        FCompileMakroParam.Idb));
                    isUpdated = true;
                    break;
                }
                case "FC_OV_300400":
                    {
                        m_Awl.Add(new FCompileMakroInstruction(AwlOperator.u, FCompileMakroParam.FlagOV, null,
                            FCompileMakroParam.Unknown));
                        m_Awl.Add(new FCompileMakroInstruction(AwlOperator.eq_i, FCompileMakroParam.Vke, null,
                            FCompileMakroParam.Unknown));
                        isUpdated = true;
                        break;
                    }
                case "FC_CALL_PLZ_FENGINEINTERNAL":
                {
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.u, FCompileMakroParam.Plz, null,
                        FCompileMakroParam.Unknown));
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.plus, FCompileMakroParam.ConstantParam, "1",
                        FCompileMakroParam.Unknown));
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.eq_i, FCompileMakroParam.Plz, null,
                        FCompileMakroParam.Unknown));
                    isUpdated = true;
                    break;
                }
                case "FC_OPN_300400":
                {
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.OPN, FCompileMakroParam.Operand, null,
                        FCompileMakroParam.Unknown));
                    isUpdated = true;
                    break;
                }
                case "FC_OPNI_300400":
                {
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.OPNI, FCompileMakroParam.Operand, null,
                        FCompileMakroParam.Unknown));
                    isUpdated = true;
                    break;
                }
                case "FC_TABOPERAND":
                {
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.u, FCompileMakroParam.ParamIn, null,
                        FCompileMakroParam.Unknown));
                    m_Awl.Add(new FCompileMakroInstruction(AwlOperator.eq_i, FCompileMakroParam.Vke, null,
                        FCompileMakroParam.Unknown));
                    isUpdated = true;
                    break;
                }
            }

            return isUpdated;
        }

        private void InsertMacroInstructions(IFailsafeCompileUnitFactory myFactory, IFailsafeRuntimegroup group,
            FNode node, IHwcnInfo globalHwcnInfo, int teilpfad, int teilpfadInput, out bool hasLabel)
        {
            // A non-generic macro, or one without a node, runs a single pass.
            var numberOfInstructions = 1;
            hasLabel = false;

            if (IsGeneric && node != null)
                numberOfInstructions = node.Node.CountSons() + 1; // Including parent as a son for calculating

            // Pass 0 emits the non-generic instructions before the generic section, the middle
            // passes emit the generic section with varIndex equal to the pass number, and the last
            // pass emits the non-generic instructions after it with varIndex 0. Example:
            // CountSons() of 2 gives three passes: prefix, section with varIndex 1, suffix. With a
            // single pass in a generic macro, pass 0 is also the last pass, so nothing is emitted.
            for (var i = 0; i < numberOfInstructions; i++)
            {
                var generic = false;
                var varIndex = i;
                foreach (var instruction in GetInstructions())
                {
                    // Once the first generic instruction is seen, generic stays true for the rest
                    // of the pass, which splits the list into the part before and the part from
                    // that point on.
                    if (instruction.GenericPart)
                    {
                        generic = true;
                    }

                    if (IsGeneric)
                    {
                        if (((i == 0) & generic) || ((i == numberOfInstructions - 1) && !generic))
                        {
                            continue;
                        }

                        if (i == numberOfInstructions - 1)
                        {
                            varIndex = 0;
                        }
                    }

                    bool labelOK = false;
                    // Non-generic instructions are only emitted with index 0 and generic ones only
                    // with a positive index, which also filters a non-generic macro down to its
                    // non-generic instructions.
                    if ((varIndex == 0 && !instruction.GenericPart) || (varIndex > 0 && instruction.GenericPart))
                    {
                        myFactory.AddStatement(instruction, node, group, globalHwcnInfo, teilpfad, teilpfadInput,
                            varIndex, out labelOK);
                    }

                    // hasLabel reports whether the factory accepted a label for any emitted
                    // instruction across all passes.
                    if (labelOK)
                    {
                        hasLabel = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a stable position per label name, appending unknown names. Example: with L1 and
        /// L2 stored, L3 is added and gets 2, and asking for L1 again gives 0.
        /// </summary>
        internal int GetLabelIndex(string labelName)
        {
            var index = m_LabelNames.IndexOf(labelName);
            if (index == -1)
            {
                m_LabelNames.Add(labelName);
                index = m_LabelNames.IndexOf(labelName);
            }

            return index;
        }

        public void ConvertToXml(IOfflineBlockBase block, XmlDocument doc, XmlNode parentElem)
        {
            var node = doc.CreateElement("macro");
            // bool.ToString writes True or False, which bool.Parse in the readers accepts again.
            node.SetAttribute("IsGeneric", m_IsGenericMakro.ToString());
            node.SetAttribute("Id", m_Id);

            foreach (var inst in m_Awl)
            {
                inst.ConvertToXml(block, doc, node);
            }

            parentElem.AppendChild(node);
        }

        /// <summary>
        /// Appends the restored instructions to any already in m_Awl rather than replacing them. A
        /// missing attribute makes the lookup throw NullReferenceException, and a value that is not
        /// a boolean makes bool.Parse throw FormatException.
        /// </summary>
        public void ConvertFromXml(XmlNode node)
        {
            m_IsGenericMakro = bool.Parse(node.Attributes["IsGeneric"].Value);
            m_Id = node.Attributes["Id"].Value;

            foreach (XmlNode childNode in node.ChildNodes)
            {
                // Child elements with other names are skipped; a nested macro element is read by
                // ReadMacroXml and overwrites the id and generic flag read here.
                if (m_Readers.Value.TryGetValue(childNode.Name, out var readMethod))
                {
                    readMethod(childNode);
                }
            }
        }

        /// <summary>
        /// Does the same as ConvertFromXml for a nested macro element, so deeper nesting is read
        /// recursively and the innermost attributes win.
        /// </summary>
        private void ReadMacroXml(XmlNode node)
        {
            m_IsGenericMakro = bool.Parse(node.Attributes["IsGeneric"].Value);
            m_Id = node.Attributes["Id"].Value;

            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (m_Readers.Value.TryGetValue(childNode.Name, out var readMethod))
                {
                    readMethod(childNode);
                }
            }
        }

        private void ReadInstructionXml(XmlNode node)
        {
            // The instruction is built entirely from its XML node; GenericPart is not recomputed
            // here because InitGenericPart is not called.
            IFailsafeCompileMakroInstruction inst = new FCompileMakroInstruction(node);
            m_Awl.Add(inst);
        }
    }
}
