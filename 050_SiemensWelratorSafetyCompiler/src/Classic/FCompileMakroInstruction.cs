/*
 * Holds one macro instruction in compact form: the operator, up to two parameter descriptors with
 * their additional index and detail text, a jump label with its index, the statement condition,
 * the first operand's data type and a high-component flag. An instance is built from explicit
 * parts, from a parsed AWL statement classified against an FCompileMakro, or from an XML element.
 * For a statement, each of the first two operands goes through GetOpDescription, which dispatches
 * on the kind of identifier and, for storage or interface-pin identifiers, matches name suffixes
 * in GetDynamicOpDescription or GetNonDynamicOpDescription. ConvertToXml and ConvertFromXml write
 * and read the same nine attributes; the condition, label index, high-component flag and
 * GenericPart are not part of that set.
 */
using System;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Block;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockStructure;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Common.DOLExternal.DolDisplay;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Attributes.PlSegments;
using Siemens.Welrator.Lang.Model.PlSegments;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Siemens.Welrator.Safety.ReleaseCompanion;
using Siemens.Welrator.Hwcn.Info.Internal;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal class FCompileMakroInstruction : IFailsafeCompileMakroInstruction, IXmlSerializer
    {
        /// <summary>
        /// Not readonly because ConvertFromXml assigns it through an out argument; GetOpDescription
        /// also reads it, so it must be set before the operands are classified.
        /// </summary>
        private AwlOperator m_Operator;
        private string m_Label;

        private FCompileMakroParam m_ParamDescr1; // descriptor for parameter 1 (the main parameter)
        private FCompileMakroParam m_ParamDescr2; // descriptor for parameter 2 (e.g. wait time): 0 = no second parameter

        /// <summary>
        /// For input/output pins this is the zero-based pin index (IN1 gives 0, IN2 gives 1, IN3
        /// gives 2, INN gives -1); for a label operand it is the index returned by
        /// macro.GetLabelIndex; otherwise 0.
        /// </summary>
        private int m_AddInfo1;
        private int m_AddInfo2;
        /// <summary>
        /// Constant display text without double quotes, a label name, or the value returned by
        /// macro.AddLocalData for a temp operand; stays null for the other kinds.
        /// </summary>
        private string m_Detail1;
        private string m_Detail2;

        /// <summary>
        /// Set only by the statement constructor; it stays 0 for instances built from parts or from
        /// XML.
        /// </summary>
        private readonly int m_LabelAddInfo;
        private readonly Condition m_Condition;
        /// <summary>
        /// Only the first operand's type is kept; the second operand's type is discarded in the
        /// statement constructor.
        /// </summary>
        private TypeClass m_Datatype1;
        /// <summary>
        /// Set to true by GetDynamicOpDescription when any operand name carries an "_H_" pin
        /// suffix, and never reset, so one such operand marks the whole instruction.
        /// </summary>
        private bool m_IsHighComponent;

        public AwlOperator OpCode
        {
            get { return m_Operator; }
        }

        public bool GenericPart { get; set; }

        public FCompileMakroParam Param1
        {
            get { return m_ParamDescr1; }
        }

        public FCompileMakroParam Param2
        {
            get { return m_ParamDescr2; }
        }

        public int AddInfo1
        {
            get { return m_AddInfo1; }
        }

        public int AddInfo2
        {
            get { return m_AddInfo2; }
        }
        public string Detail1
        {
            get { return m_Detail1; }
        }

        public string Detail2
        {
            get { return m_Detail2; }
        }
        public TypeClass Datatype1
        {
            get { return m_Datatype1; }
        }
        public string Label
        {
            get { return m_Label; }
        }

        public int LabelIndex
        {
            get { return m_LabelAddInfo; }
        }

        public Condition StatementCondition
        {
            get { return m_Condition; }
        }

        public bool HighComponent
        {
            get { return m_IsHighComponent; }
        }

        /// <summary>
        /// An instruction without second detail and label (the built-in macros of FCompileMakro).
        /// </summary>
        public FCompileMakroInstruction(AwlOperator opCode, FCompileMakroParam opPar1, string detail1, FCompileMakroParam opPar2)
            : this(opCode, opPar1, detail1, opPar2, null, null)
        {
        }

        /// <summary>
        /// AddInfo values, Datatype1 and LabelIndex keep their defaults (0, 0 and TypeClass.None),
        /// and HighComponent stays false.
        /// </summary>
        public FCompileMakroInstruction(AwlOperator opCode, FCompileMakroParam opPar1, string detail1, FCompileMakroParam opPar2, string detail2, string label)
        {
            m_Operator = opCode;
            m_ParamDescr1 = opPar1;
            m_Detail1 = detail1;
            m_ParamDescr2 = opPar2;
            m_Detail2 = detail2;
            m_Label = label;
        }

        /// <summary>
        /// Only the first two operands are examined; further operands are ignored, and a null
        /// Operands array or a null entry leaves the matching descriptor at its default enum value.
        /// </summary>
        public FCompileMakroInstruction(IAwlStatement statement, FCompileMakro macro)
        {
            // Must come first because GetOpDescription checks m_Operator to decide how a DB
            // operand is classified.
            m_Operator = statement.Operation;

            if (statement.Operands != null)
            {
                if ((statement.Operands.Length >= 1) && (statement.Operands[0] != null))
                {
                    m_ParamDescr1 = GetOpDescription(statement.Operands[0].Operand, out m_AddInfo1, out m_Detail1, out m_Datatype1, macro);
                }
                if ((statement.Operands.Length >= 2) && (statement.Operands[1] != null))
                {
                    TypeClass tmpType;
                    m_ParamDescr2 = GetOpDescription(statement.Operands[1].Operand, out m_AddInfo2, out m_Detail2, out tmpType, macro);
                }
            }

            if ((statement.Label != null) && (statement.Label.Operand != null))
            {
                // If the label operand yields no name, the label stays null and LabelIndex stays
                // 0.
                m_Label = F_Param.GetIdentName(statement.Label.Operand);
                if (m_Label != null)
                {
                    m_LabelAddInfo = macro.GetLabelIndex(m_Label);
                }
            }

            m_Condition = statement.StatementCondition;
        }

        internal FCompileMakroInstruction(XmlNode node)
        {
            // Every field comes from the XML attributes, except the readonly label index and
            // condition, which keep their defaults.
            ConvertFromXml(node);
        }

        /// <summary>
        /// Classifies one operand by the first matching identifier kind, checked in this order:
        /// constant, interface pin or storage, label, DB, FB. Any other identifier returns Unknown
        /// with addInfo 0, details null and type None.
        /// </summary>
        private FCompileMakroParam GetOpDescription(IIdent ident, out int addInfo, out string details,out TypeClass type, FCompileMakro macro)
        {
            var constIdent = ident as IConstant;          //constant directly in AWL-statement
            var instanceIf = ident as IInterfaceAccess;   //interface-pin
            var localIdent = ident as ISimaticStorage;    //in-parameter, temp etc.
            var label = ident as ILabel;                  //label (ConstLabel)
            var fbident = ident as IFBBlock;              //FB is used as an operand
            var dbIdent = ident as IDBBlock;              //DB is used as an operand
            string nameStr = string.Empty;                // name of the identifier as a string
            string dispStr = string.Empty;                // display of the identifier as a string
            addInfo = 0;
            details = null;
            type = TypeClass.None;

            if (constIdent != null)
            {
                details = constIdent.AbsDispString;
                // Strips every double quote, not only the outer ones, so the stored detail is the
                // bare display text.
                details = details.Replace("\"", string.Empty); //remove quotationmarks
                type = constIdent.Type.TypeClass;
                return FCompileMakroParam.ConstantParam;
            }
            else if ((instanceIf != null) || (localIdent != null))
            {
                if (instanceIf != null)
                {
                    // Names are upper-cased with the invariant culture, so the ordinal suffix
                    // checks that follow do not depend on the case of the source name.
                    nameStr = F_Param.GetIdentName(instanceIf).ToUpper(CultureInfo.InvariantCulture);
                    dispStr = instanceIf.Display();
                }
                else if (localIdent != null)
                {
                    nameStr = F_Param.GetIdentName(localIdent).ToUpper(CultureInfo.InvariantCulture);
                    dispStr = localIdent.Display();
                }
                // If no identifier name is available, the upper-cased display text is matched
                // instead.
                if (string.IsNullOrEmpty(nameStr))
                {
                    nameStr = dispStr.ToUpper(CultureInfo.InvariantCulture);
                }

                // Non-temp storage such as an in-parameter is matched as a macro pin; temp storage
                // and interface pins are matched against the special names, and any other name
                // becomes local data.
                if ((localIdent != null) && (localIdent.Section != Section.Temp))
                {
                    return GetDynamicOpDescription(out addInfo, nameStr);
                }

                return GetNonDynamicOpDescription(ref details, out type, macro, nameStr, instanceIf);
            }
            else if (label != null) //ConstLabel
            {
                details = F_Param.GetIdentName(label);
                addInfo = macro.GetLabelIndex(details); // compiler needs to create an empty row if the target of the jump did not occur yet
                return FCompileMakroParam.Label;
            }
            else if (dbIdent != null)
            {
                // A DB used as the target of a call or conditional call counts as a plain operand;
                // in any other instruction it is taken as an instance DB.
                if ((m_Operator == AwlOperator.Call) || (m_Operator == AwlOperator.CallConditional))
                {
                    return FCompileMakroParam.Operand;
                }
                return FCompileMakroParam.Idb;
            }
            else if (fbident != null)
            {
                // An FB used as an operand is always treated as a plain operand, whatever the
                // operator.
                return FCompileMakroParam.Operand;
            }

            return FCompileMakroParam.Unknown;
        }

        /// <summary>
        /// Matches the upper-cased name against pin suffixes in order, and the first match wins.
        /// Example: "X_H_IN2" ends with "IN2", so addInfo becomes 1, the instruction is marked high
        /// component, and ParamIn is returned. "XIN1" returns ParamIn with addInfo 0 and no
        /// high-component mark.
        /// </summary>
        private FCompileMakroParam GetDynamicOpDescription(out int addInfo, string nameStr)
        {
            addInfo = 0;
            //Input-parameter macro
            if (nameStr.EndsWith("IN1", StringComparison.Ordinal))
            {
                if (nameStr.EndsWith("_H_IN1", StringComparison.Ordinal)) //for C-Makros only
                {
                    m_IsHighComponent = true;
                }

                return FCompileMakroParam.ParamIn;
            }
            else if (nameStr.EndsWith("IN2", StringComparison.Ordinal))
            {
                addInfo = 1;

                if (nameStr.EndsWith("_H_IN2", StringComparison.Ordinal)) //for C-Makros only
                {
                    m_IsHighComponent = true;
                }

                return FCompileMakroParam.ParamIn;
            }
            else if (nameStr.EndsWith("IN3", StringComparison.Ordinal))
            {
                addInfo = 2;

                if (nameStr.EndsWith("_H_IN3", StringComparison.Ordinal)) //for C-Makros only
                {
                    m_IsHighComponent = true;
                }

                return FCompileMakroParam.ParamIn;
            }
            else if (nameStr.EndsWith("INN", StringComparison.Ordinal))
            {
                // The open-ended INN pin gets -1, apart from the indexed pins, and is never
                // checked for a high-component suffix.
                addInfo = -1;
                return FCompileMakroParam.ParamIn;
            }
            //output-parameter
            else if (nameStr.EndsWith("OUT1", StringComparison.Ordinal))
            {
                // Output pins mirror the input pins: OUT1 keeps addInfo 0 and OUT2 sets 1.
                if (nameStr.EndsWith("_H_OUT1", StringComparison.Ordinal)) //for C-Makros only
                {
                    m_IsHighComponent = true;
                }

                return FCompileMakroParam.ParamOut;
            }
            else if (nameStr.EndsWith("OUT2", StringComparison.Ordinal))
            {
                addInfo = 1;

                if (nameStr.EndsWith("_H_OUT2", StringComparison.Ordinal)) //for C-Makros only
                {
                    m_IsHighComponent = true;
                }

                return FCompileMakroParam.ParamOut;
            }
            //operand
            else if (nameStr.EndsWith("OP1", StringComparison.Ordinal))
            {
                return FCompileMakroParam.Operand;
            }
            //further parameter
            else if (nameStr.EndsWith("PLZ", StringComparison.Ordinal))
            {
                return FCompileMakroParam.Plz;
            }
            else if (nameStr.EndsWith("VKE", StringComparison.Ordinal)) //Verknuepfungsergebnis == scribed operation
            {
                return FCompileMakroParam.Vke;
            }
            else if (nameStr.EndsWith("TRACER", StringComparison.Ordinal))
            {
                return FCompileMakroParam.Tracer;
            }
            else if (nameStr.EndsWith("TRACER_CORR", StringComparison.Ordinal))
            {
                // This branch is reachable because "TRACER_CORR" does not end with "TRACER", so
                // the previous check cannot capture it.
                return FCompileMakroParam.TracerCorr;
            }
            else if (nameStr.EndsWith("OVFLAG") || nameStr.EndsWith("OV_FLAG"))
            {
                return FCompileMakroParam.FlagOV;
            }

            return FCompileMakroParam.Unknown;
        }

        /// <summary>
        /// Recognises the same special names as the dynamic path, plus OSFLAG but without the
        /// OV_FLAG spelling. Any other name is registered with macro.AddLocalData, which supplies
        /// the detail string, and the operand is returned as ParamTemp with its type class. Details
        /// is passed by reference, so it keeps the caller's value when a special name matches.
        /// </summary>
        private static FCompileMakroParam GetNonDynamicOpDescription(ref string details, out TypeClass type, FCompileMakro macro, string nameStr, IInterfaceAccess localIdent)
        {
            type = TypeClass.None;

            //further parameter
            if (nameStr.EndsWith("PLZ", StringComparison.Ordinal))
            {
                return FCompileMakroParam.Plz;
            }
            else if (nameStr.EndsWith("VKE", StringComparison.Ordinal)) //Verknuepfungsergebnis, scribed operation
            {
                return FCompileMakroParam.Vke;
            }
            else if (nameStr.EndsWith("TRACER", StringComparison.Ordinal))
            {
                return FCompileMakroParam.Tracer;
            }
            else if (nameStr.EndsWith("TRACER_CORR", StringComparison.Ordinal))
            {
                return FCompileMakroParam.TracerCorr;
            }
            else if (nameStr.EndsWith("OVFLAG", StringComparison.Ordinal))
            {
                return FCompileMakroParam.FlagOV;
            }
            else if (nameStr.EndsWith("OSFLAG", StringComparison.Ordinal))
            {
                return FCompileMakroParam.FlagOS;
            }

            details = macro.AddLocalData(localIdent);
            type = localIdent.Type.TypeClass;
            
            return FCompileMakroParam.ParamTemp;
        }

        /// <summary>
        /// Exposes HighComponent through a method for callers that use the interface.
        /// </summary>
        public bool IsHighComponent()
        {
            return HighComponent;
        }

        #region -------------------------------------------- Variation  --- start ---

        /// <summary>
        /// Add object node content for serialization 
        /// </summary>
        /// <param name="block">block handle for creating attribute</param> 
        /// <param name="doc">document for node creation context</param>
        /// <param name="parentElem"> parent node</param> 
        public void ConvertToXml(IOfflineBlockBase block, System.Xml.XmlDocument doc, System.Xml.XmlNode parentElem)
        {
            // Enum values are written by name with ToString, the same form ConvertFromXml parses
            // back.
            var node = doc.CreateElement("Instruction");
            node.SetAttribute("OpCode", this.OpCode.ToString());
            node.SetAttribute("Detail1", this.Detail1);
            node.SetAttribute("Detail2", this.Detail2);
            node.SetAttribute("Label", this.Label);
            node.SetAttribute("AddInfo1", this.AddInfo1.ToString());
            node.SetAttribute("AddInfo2", this.AddInfo2.ToString());
            node.SetAttribute("Datatype1", this.Datatype1.ToString());
            node.SetAttribute("Param1", this.Param1.ToString());
            node.SetAttribute("Param2", this.Param2.ToString());
            parentElem.AppendChild(node);
        }
        
        /// <summary>
        /// Apply object node content 
        /// </summary>
        /// <param name="node">para destination</param> 
        public void ConvertFromXml(XmlNode node)
        {
            // All nine attributes must be present, since each is read directly through
            // Attributes[...].Value. Parse results are ignored: a value that fails to parse leaves
            // the field at its default, e.g. 0 for AddInfo or the zero value of the enum.
            System.Enum.TryParse(node.Attributes["OpCode"].Value, out this.m_Operator);
            this.m_Detail1 = node.Attributes["Detail1"].Value;
            this.m_Detail2 = node.Attributes["Detail2"].Value;
            this.m_Label = node.Attributes["Label"].Value;
            int.TryParse(node.Attributes["AddInfo1"].Value, out this.m_AddInfo1);
            int.TryParse(node.Attributes["AddInfo2"].Value, out this.m_AddInfo2);
            System.Enum.TryParse(node.Attributes["Datatype1"].Value, out this.m_Datatype1);
            // Parsing uses the enum names written by ConvertToXml, so a descriptor round-trips
            // only if the name still exists in FCompileMakroParam.
            System.Enum.TryParse<FCompileMakroParam>(node.Attributes["Param1"].Value, out this.m_ParamDescr1);
            System.Enum.TryParse<FCompileMakroParam>(node.Attributes["Param2"].Value, out this.m_ParamDescr2);
        }
       
        #endregion -------------------------------------------- Variation  --- end ---
    }
}
