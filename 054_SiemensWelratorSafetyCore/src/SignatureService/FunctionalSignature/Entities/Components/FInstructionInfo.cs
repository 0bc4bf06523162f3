/*
 * Wraps one macro instruction from a function-logic diagram and answers functional-signature
 * queries about it. Classification flags such as call, jump, contact, coil, label and tab come
 * from the instruction's gate type and additional gate type. Source type, destination type and ENO
 * come from the attached compiler macro. Inputs, Outputs and InOuts are filtered views over the
 * instruction's interface parameters, and the instance also serves as its own connections object.
 * A map from parameter to target functional element is created on first access through
 * ParameterTargets and is read back by GetFunctionalElementByParameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class FInstructionInfo : IFInstructionInfo
    {
        public FInstructionInfo(IMacroInstruction sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper)
        {
            m_SourceElement = sourceElement;
            m_IdentDataAccess = identDataAccess;
            m_DataTypeMapper = dataTypeMapper;
        }

        /// <summary>
        /// The dictionary is created on the first read, and the same instance is returned after
        /// that, so entries added through the returned reference are later visible to
        /// GetFunctionalElementByParameter.
        /// </summary>
        public IDictionary<IInterfaceParameter, IFunctionalElement> ParameterTargets
        {
            get
            {
                if (m_ParameterTargets is null)
                {
                    m_ParameterTargets = new Dictionary<IInterfaceParameter, IFunctionalElement>();
                }

                return m_ParameterTargets;
            }
        }
        
        public string MacroIdentifier
        {
            get
            {
                // A compiler-macro gate with an attached macro is named by its compiler macro
                // information. Every other case falls back to the enum name of GateType, so a
                // GateJMP instruction yields "GateJMP".
                if (IsMacro && m_SourceElement.GateType == GateType.CompilerMacro)
                {
                    return CodedMacro.CompilerMacroInformation.ToString();
                }

                return GateType.ToString();
            }
        }

        /// <summary>
        /// Virtual, but the flags below read the wrapped element's gate type directly. An override
        /// therefore changes only this property and MacroIdentifier's fallback text.
        /// </summary>
        public virtual GateType GateType => m_SourceElement.GateType;

        /// <summary>
        /// SrcType, CommonSrcType, DestType and EnoIsEnabled all read through CodedMacro, so they
        /// are meaningful only when IsMacro is true.
        /// </summary>
        public TypeClass SrcType => CodedMacro.CompilerMacroInformation.SourceType;

        public uint CommonSrcType => m_DataTypeMapper.GetCommonDataTypeIdentifier(SrcType, true);

        public TypeClass DestType => CodedMacro.CompilerMacroInformation.DestinationType;

        public bool IsNegated => false;

        public bool EnoIsEnabled => CodedMacro.CompilerMacroInformation.EnoIsEnabled;

        public bool IsCall => m_SourceElement is IGenericInstruction genericInstruction && genericInstruction.IsCall;

        /// <summary>
        /// A user call is any call whose gate is neither the library-operation start gate nor the
        /// stop gate.
        /// </summary>
        public bool IsUserCall => IsCall && !IsLibraryCall;

        public bool IsLibraryCall =>
            IsCall && (m_SourceElement.GateType == GateType.GateLibOpStart ||
                       m_SourceElement.GateType == GateType.GateLibOpStop);

        public bool IsMacro => m_SourceElement.Macro is not null;

        public bool IsLabel =>
            m_SourceElement.GateType == GateType.CompilerMacro &&
            m_SourceElement.AdditionalGateType is FGateType.Label;

        public bool IsJump => m_SourceElement.GateType == GateType.GateJR ||
                              m_SourceElement.GateType == GateType.GateJC ||
                              m_SourceElement.GateType == GateType.GateJMP;
        
        public bool IsContact => m_SourceElement.GateType == GateType.GateC;

        /// <summary>
        /// A contact counts as an input contact only when one of its InputOutput parameters has an
        /// associated user pin with a plain location.
        /// </summary>
        public bool IsInputContact => IsContact && HasInputParamterWithIdent;

        public bool IsCoil => m_SourceElement.GateType == GateType.GateA;

        public bool IsTab => m_SourceElement.GateType == GateType.GateTabStart;

        public bool IsTabOperand => m_SourceElement.GateType == GateType.GateTabOp;

        public IIdentDataAccess IdentDataAccess => m_IdentDataAccess;

        public bool HasInputParamterWithIdent => 
            RelevantParameters.Any(t => t.Section == InterfaceSection.InputOutput &&
                                   t.Value.HasAssociatedUserPin && t.Value.AssociatedUserPin.HasPlainLocation);

        /// <summary>
        /// Same test as the input variant, but applied to Output-section parameters.
        /// </summary>
        public bool HasOutputParamterWithIdent => 
            RelevantParameters.Any(t => t.Section == InterfaceSection.Output &&
                                   t.Value.HasAssociatedUserPin && t.Value.AssociatedUserPin.HasPlainLocation);

        public bool IsInOutOutputConverter => m_SourceElement.AdditionalGateType == FGateType.ConvertInOutToOutput;

        public bool HasIdent => 
            m_IdentDataAccess is not null;

        public override int GetHashCode() => m_SourceElement.GetHashCode();

        /// <summary>
        /// Equality and hashing both follow the wrapped instruction, so two wrappers around the
        /// same element are equal and share dictionary keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is FInstructionInfo other && m_SourceElement.Equals(other.m_SourceElement);
        }

        #region Managed IV states and updates

        public virtual IEnumerable<IInterfaceParameter> Inputs => 
            RelevantParameters.Where(x =>
                x.Section == InterfaceSection.InputOutput &&
                (x.InterfaceType == InterfaceType.Basic ||
                    x.InterfaceType == InterfaceType.StateChangeDetection ||
                    x.InterfaceType == InterfaceType.Switchover));

        /// <summary>
        /// Beyond every Output-section parameter, Input-section parameters of the three listed
        /// interface types are also reported here as outputs.
        /// </summary>
        public virtual IEnumerable<IInterfaceParameter> Outputs => 
            RelevantParameters.Where(x =>
                x.Section == InterfaceSection.Output ||
                (x.Section == InterfaceSection.Input &&
                    (x.InterfaceType == InterfaceType.Basic ||
                        x.InterfaceType == InterfaceType.StateChangeDetection ||
                        x.InterfaceType == InterfaceType.Switchover)));

        public virtual IEnumerable<IInterfaceParameter> InOuts
        {
            get
            {
                return RelevantParameters.Where(x =>
                    x.Section == InterfaceSection.InOut &&
                    (x.InterfaceType == InterfaceType.Basic ||
                     x.InterfaceType == InterfaceType.StateChangeDetection ||
                     x.InterfaceType == InterfaceType.Switchover));
            }
        }

        public bool HasPotentialRoutableOutput => false;

        /// <summary>
        /// The instance itself supplies Inputs, Outputs and InOuts through this interface.
        /// </summary>
        public ISourceElementConnections<IInterfaceParameter> Connections => this;

        #endregion

        public IFCompilerIntrinsicInstruction CodedMacro => m_SourceElement.Macro;

        public bool HasOperand => RelevantParameters.Any(x => x.Section == InterfaceSection.Operand);

        /// <summary>
        /// Single throws when there is no operand parameter or when there is more than one, so
        /// check HasOperand first.
        /// </summary>
        public IInterfaceParameter Operand => RelevantParameters.Single(x => x.Section == InterfaceSection.Operand);

        public IFunctionalElement GetFunctionalElementByParameter(IInterfaceParameter param)
        {
            IFunctionalElement targetFe = null;
            // Returns null when the map was never created or has no entry for param. The
            // null-conditional read avoids creating the dictionary just to look something up.
            m_ParameterTargets?.TryGetValue(param, out targetFe);

            return targetFe;
        }

        /// <summary>
        /// The call-related members default to empty, null or false and are virtual, so derived
        /// classes describing calls can supply real values.
        /// </summary>
        public virtual string CalleeName => string.Empty;
        
        public virtual IOfflineBlockBase CalledBlock => null;

        public virtual bool CallHasEn => false;
        
        public virtual bool CallHasInstanceDataBlock => false;

        public virtual bool CallHasMultiInstance => false;

        public virtual IIdentDataAccess InstanceDataBlockIdentDataAccess => null;

        protected IEnumerable<IInterfaceParameter> RelevantParameters => m_SourceElement.InterfaceParameters;

        protected readonly IMacroInstruction m_SourceElement;
        protected readonly IIdentDataAccess m_IdentDataAccess;
        private IDictionary<IInterfaceParameter, IFunctionalElement> m_ParameterTargets;
        private readonly IDataTypeMapper m_DataTypeMapper;
    }
}
