/*
 * Presents a single interface parameter as a contact-like functional element. Its gate type is
 * fixed to CompilerMacro, and its call, macro, jump and connection queries answer false, null or
 * empty. Its source type comes from the ident data when present and from the parameter's own data
 * type otherwise. The common type identifier is produced by the data type mapper from that type, a
 * flag and an optional plain user-pin type. Whether it is an input contact is fixed by the
 * constructor, and equality follows the wrapped parameter.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class FParameterInfo : IFParameterInfo
    {
        private readonly IDataTypeMapper m_DataTypeMapper;

        private IInterfaceValue SourceValue => SourceElement.Value;
        
        public IInterfaceParameter SourceElement { get; }

        public GateType GateType => GateType.CompilerMacro;

        /// <summary>
        /// With ident data, the ident's operand type wins over the declared parameter data type.
        /// </summary>
        public TypeClass SrcType =>
            HasIdent
                ? IdentDataAccess.OperandType
                : SourceElement.DataType.OperandType;

        public TypeClass DestType => TypeClass.tNone;

        /// <summary>
        /// The flag is true for state-change-detection or switchover parameters, and otherwise when
        /// the ident is not fail-safe. IsFailSafe is read only in that last case, which therefore
        /// needs IdentDataAccess to be set.
        /// </summary>
        public uint CommonSrcType =>
            m_DataTypeMapper.GetCommonDataTypeIdentifier(SrcType,
                SourceElement.InterfaceType == InterfaceType.StateChangeDetection ||
                SourceElement.InterfaceType == InterfaceType.Switchover ||
                !IdentDataAccess.IsFailSafe,
                GetPlainOperandType());

        public bool IsNegated => false;

        public bool EnoIsEnabled => false;

        public bool IsCall => false;

        public bool IsUserCall => false;

        public bool IsLibraryCall => false;

        public bool IsMacro => false;

        public bool IsLabel => false;

        public bool IsJump => false;

        public bool IsContact => true;

        public bool IsInputContact { get; }

        public bool IsCoil => false;

        public bool IsTab => false;

        public bool IsTabOperand => false;

        public bool HasIdent => IdentDataAccess is not null;

        public IIdentDataAccess IdentDataAccess { get; }

        /// <summary>
        /// A default parameter holds a constant value whose associated user pin has no plain
        /// location.
        /// </summary>
        public bool IsDefaultParameter => SourceElement.HasValue && SourceElement.Value.IsConstant && SourceValue.HasAssociatedUserPin &&!SourceValue.AssociatedUserPin.HasPlainLocation;

        public IFCompilerIntrinsicInstruction CodedMacro => null;

        public bool HasOperand => false;

        public IInterfaceParameter Operand => null;

        public string MacroIdentifier => string.Empty;
        
        public string CalleeName => string.Empty;

        public IOfflineBlockBase CalledBlock => null;

        public bool CallHasEn => false;

        public bool CallHasInstanceDataBlock => false;

        public bool CallHasMultiInstance => false;

        public IIdentDataAccess InstanceDataBlockIdentDataAccess => null;

        public ISourceElementConnections<IInterfaceParameter> Connections => this;

        public IEnumerable<IInterfaceParameter> Inputs => s_EmptyConnectionsEnumerable;

        public IEnumerable<IInterfaceParameter> Outputs => s_EmptyConnectionsEnumerable;

        public IEnumerable<IInterfaceParameter> InOuts => s_EmptyConnectionsEnumerable;

        public bool HasPotentialRoutableOutput => false;

        /// <summary>
        /// Each read builds a new empty dictionary, so anything added to it is not kept for the
        /// next read.
        /// </summary>
        public IDictionary<IInterfaceParameter, IFunctionalElement> ParameterTargets => new Dictionary<IInterfaceParameter, IFunctionalElement>();

        public FParameterInfo(IInterfaceParameter sourceElement, IIdentDataAccess identDataAccess, IDataTypeMapper dataTypeMapper, bool declareAsInput)
        {
            SourceElement = sourceElement;
            IdentDataAccess = identDataAccess;
            m_DataTypeMapper = dataTypeMapper;
            IsInputContact = declareAsInput;
        }

        public override int GetHashCode() => SourceElement.GetHashCode();
        
        public override bool Equals(object obj)
        {
            return obj is FParameterInfo other && SourceElement.Equals(other.SourceElement);
        }

        /// <summary>
        /// Yields null when the parameter has no value or its value has no associated user pin, so
        /// the mapper receives no plain type in those cases.
        /// </summary>
        private TypeClass? GetPlainOperandType()
        {
            TypeClass? plainOperandType = null;
            if (SourceElement.HasValue && SourceElement.Value.HasAssociatedUserPin)
            {
                plainOperandType = SourceElement.Value.AssociatedUserPin.PlainDataType;
            }
            return plainOperandType;
        }

        /// <summary>
        /// A single shared empty list backs Inputs, Outputs and InOuts for every instance.
        /// </summary>
        private static readonly IEnumerable<IInterfaceParameter> s_EmptyConnectionsEnumerable = new List<IInterfaceParameter>();
    }
}
