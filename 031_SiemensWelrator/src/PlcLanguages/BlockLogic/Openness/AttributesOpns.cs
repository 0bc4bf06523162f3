using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Opns.Mapper;
using Siemens.Automation.Opns.State.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.EOM.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Holds the Scope attribute of an operand access, together with its optional UId.
    /// </summary>
    public class AttributesOpns : GeneralAttributesOpns
    {
        internal OpnsOperandScope Scope { get; set;}

        #region C'tor
        // C'tor without any parameters
        public AttributesOpns()
        {
            IsUIdDefined = false;
        }

        // C'tor with reference to node
        public AttributesOpns(System.Xml.XmlReader xmlReader, String parentUId)
            : this()
        {
            // Runs after this(), so IsUIdDefined starts out false and is set only if ImportUId
            // finds a UId.
            Import(xmlReader, parentUId);
        }

        // Own and create new attributes
        public AttributesOpns(Boolean isUIdDefined, Int32 uId, String scope)
        {
            IsUIdDefined = isUIdDefined;
            UId = uId;
            // No parent UId is given here, so any feedback raised during the scope lookup has no
            // UId to show.
            Scope = OpnsOperandScopeMapper.GetOpnsOperandScope(scope, String.Empty);
        }

        // Copy c'tor
        public AttributesOpns(AttributesOpns opns)
        {
            if (opns == null)
                throw new System.ArgumentNullException("opns");

            IsUIdDefined = opns.IsUIdDefined;
            UId = opns.UId;
            Scope = opns.Scope;
        }

        #endregion

        public override void Import(System.Xml.XmlReader xmlReader, String parentUId)
        {
            if (xmlReader == null)
                throw new System.ArgumentNullException("xmlReader");

            // Get scope
            String scopeString = xmlReader.GetAttribute("Scope");
            
            // The UId is read before the scope check, so a missing-scope error names this access's
            // own UId when one is present.
            ImportUId(xmlReader, parentUId);
            if (IsUIdDefined)
                parentUId = UId.ToString(); // overwrite the old parent UId for the feedback

            // An empty Scope attribute is treated the same as a missing one and raises the
            // MissingScope feedback.
            if (String.IsNullOrEmpty(scopeString))
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_MissingScope", new MultilingualText[] { (MultilingualText)parentUId });

            Scope = OpnsOperandScopeMapper.GetOpnsOperandScope(scopeString, parentUId);
        }

        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (xmlWriter == null)
                throw new System.ArgumentNullException("xmlWriter");

            // Export scope
            xmlWriter.WriteAttributeString("Scope", Scope.ToString());

            // Common attributes
            GeneralAttributesOpns.ExportUId(this, xmlWriter);
        }

        #region internal functions
        /// <summary>
        /// Picks the scope from the first non-null part of identData, in the order tested below.
        /// Returns null when identData is null or no tested part is set.
        /// </summary>
        internal static AttributesOpns Fill(
            Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData,
            Int32 identUId = 0,
            ISTLCallInfoDataEOM callInfo = null)
        {
            if (identData == null)
                return null;

            if (identData.GlobalVariable != null)
            {
                if (identData.GlobalVariable.Kind.HasValue && identData.GlobalVariable.Kind.Value == Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.GlobalDataKindEOM.GlobalInstanceVariable)
                {
                    var globalVaribleSplSwType = identData.GlobalVariable.Range.GetValueOrDefault();
                    // Only global instance variables in a DataBlock, LocalDataBlock or
                    // SharedDataBlock range are checked for the Word width case.
                    Boolean isUWithCorrectTypeName = globalVaribleSplSwType == OperandRange.DataBlock ||
                        globalVaribleSplSwType == OperandRange.LocalDataBlock ||
                        globalVaribleSplSwType == OperandRange.SharedDataBlock;
                    if (isUWithCorrectTypeName)
                    {
                        if (identData.GlobalVariable.Width == OperandWidth.W &&
                            String.Equals(TypeClass.Variable.ToString(), identData.GlobalVariable.Type, StringComparison.InvariantCultureIgnoreCase))
                        {
                            // This overload takes the width but discards it, so the result is the
                            // same as the call below.
                            return Fill(OpnsOperandScope.GlobalVariable,  identData.GlobalVariable.Width.Value, identUId);
                        }
                    }
                }
                return Fill(OpnsOperandScope.GlobalVariable, identUId);
            }

            if (identData.LocalVariable != null)
                return Fill(OpnsOperandScope.LocalVariable, identUId);

            if (identData.Constant != null)
            {
                OpnsOperandScope operandScope = OpnsOperandScopeMapper.GetOpnsOperandScope(identData.Constant.Kind.Value);
                var constantOperand = identData.Constant;
                // A typed constant without a storage name is exported as a literal constant.
                if (constantOperand.Kind.Value == Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.ConstantKindEOM.TypedConstant && String.IsNullOrWhiteSpace(constantOperand.SimaticStorageName))
                    operandScope = OpnsOperandScope.LiteralConstant;

                return Fill(operandScope, identUId);
            }

            // An instruction is used only when call info is present; without it, testing continues
            // with Label and the later parts.
            if (identData.Instruction != null && callInfo != null)
            {
                // The scope is LocalInstance when the instance DB is a local variable, and
                // GlobalInstance otherwise.
                OpnsOperandScope operandScope = (callInfo.InstanceDBData.LocalVariable != null) ? OpnsOperandScope.LocalInstance : OpnsOperandScope.GlobalInstance;
                return Fill(operandScope, identUId);
            }

            if (identData.Label != null)
                return Fill(OpnsOperandScope.Label, null, identUId);

            if (identData.IndirectAccess != null)
            {
                OpnsOperandScope operandScope = OpnsOperandScope.GlobalVariable;
                // An indirect access takes its scope from the symbol it accesses, and falls back
                // to GlobalVariable when that symbol is not local.
                if (identData.IndirectAccess.AccessedSymbol.LocalVariable != null)
                    operandScope = OpnsOperandScope.LocalVariable;
                return Fill(operandScope, identUId);
            }

            if (identData.UserType != null)
                return Fill(OpnsOperandScope.UserType, identUId);

            if (identData.SystemType != null)
                return Fill(OpnsOperandScope.SystemType, identUId);

            if (identData.Reference != null)
            {
                OpnsOperandScope operandScope = OpnsOperandScope.Reference;
                return Fill(operandScope, null, identUId);
            }

            return null;
        }

        internal static AttributesOpns Fill(
            ISCLOpennessNode oNode,
            Int32 identUId)
        {
            // When the node is not an operand, or has no operand data, only the node-type checks
            // at the end apply.
            ISCLOpennessOperand scloO = oNode as ISCLOpennessOperand;
            if (scloO != null)
            {
                Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.IIdentDataEOM identData =  scloO.OperandData;
                if (identData != null)
                {
                    // A CallInfo node is given the Call scope before the variable kinds are
                    // tested.
                    if (oNode.NodeType == BRIVOBEXOpennessNodeType.CallInfo)
                        return Fill(OpnsOperandScope.Call, identUId);
                    if (identData.GlobalVariable != null)
                    {
                        // A global variable whose first child is an Address node is exported with
                        // the Address scope.
                        if (oNode.FirstChild.NodeType == BRIVOBEXOpennessNodeType.Address)
                            return Fill(OpnsOperandScope.Address, identUId);
                        return Fill(OpnsOperandScope.GlobalVariable, identUId);
                    }

                    if (identData.LocalVariable != null)
                        return Fill(OpnsOperandScope.LocalVariable, identUId);

                    if (identData.Constant != null)
                    {
                        OpnsOperandScope operandScope = OpnsOperandScopeMapper.GetOpnsOperandScope(identData.Constant.Kind.Value);
                        var constantOperand = identData.Constant;
                        if (constantOperand.Kind.Value == Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData.ConstantKindEOM.TypedConstant && String.IsNullOrWhiteSpace(constantOperand.SimaticStorageName))
                            operandScope = OpnsOperandScope.LiteralConstant;

                        return Fill(operandScope, identUId);
                    }

                    if (identData.Label != null)
                        return Fill(OpnsOperandScope.Label, null, identUId);
                    if (identData.Instruction != null)
                        return Fill(OpnsOperandScope.Call, identUId);
                }
            }

            if (oNode.NodeType == BRIVOBEXOpennessNodeType.PredefinedVariable)
                return Fill(OpnsOperandScope.PredefinedVariable, null, identUId);
            if (oNode.NodeType == BRIVOBEXOpennessNodeType.Instruction)
                return Fill(OpnsOperandScope.Call, identUId);
            if (oNode.NodeType == BRIVOBEXOpennessNodeType.NamedValueConstant)
                return Fill(OpnsOperandScope.NamedValueConstant, identUId);

            return null;
        }

        /// <summary>
        /// The type and numBLs arguments are ignored, and the result depends only on scope and uId.
        /// </summary>
        internal static AttributesOpns Fill(OpnsOperandScope scope, Lang.Types.DOLExternal.TypeSystem.ISplSwType type, Int32 uId = 0, Int32 numBLs = 0)
        {
            return Fill(scope, uId);
        }

        internal static AttributesOpns Fill(OpnsOperandScope scope, OperandWidth width, Int32 uId = 0)
        {
            return Fill(scope, uId);
        }

        internal static AttributesOpns Fill(OpnsOperandScope scope, Int32 uId = 0)
        {
            AttributesOpns token = new AttributesOpns();
            token.Scope = scope;
            // A uId of 0 means no UId, so the UId attribute is left undefined in that case.
            if (uId != 0)
            {
                token.UId = uId;
                token.IsUIdDefined = true;
            }
            return token;
        }
        #endregion

        #region Interface methods
        public override Boolean Equals(Object other, bool isImport)
        {
            if (other == null || !(other is AttributesOpns))
                return false;

            // UId is compared even when IsUIdDefined is false, so two objects with different
            // unused UIds are not equal.
            Boolean isEqual = this.IsUIdDefined.Equals(((AttributesOpns)other).IsUIdDefined) && this.UId.Equals(((AttributesOpns)other).UId);

            isEqual &= this.Scope.Equals(((AttributesOpns)other).Scope);

            return isEqual;
        }

        public override Boolean Equals(Object other)
        {
            return this.Equals(other, false);
        }

        public override int GetHashCode()
        {
            // The hash comes from the base class and does not use the fields compared in Equals.
            return base.GetHashCode();
        }

        public override Object Clone()
        {
            return new AttributesOpns(this);
        }
        #endregion
    }
}
