/*
 * Generic base for parameters belonging to a block interface. It adds data type, direction,
 * section, index and coded type, all fixed at construction, and sets the instruction parameter
 * type to InstructionInterface. Two optional attachments, additional parameter info and extended
 * storage, each pair with a Has property. Their getters throw when nothing is attached, so callers
 * test the Has property first. Apart from the value, wiring restrictions are the only other
 * mutable state.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using WiringRestrictionsEnum = Siemens.Welrator.Safety.Interface.WiringRestrictionsEnum;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
#pragma warning disable
    [System.Diagnostics.DebuggerDisplay("{Type} {Name} InterfaceSection:{" + nameof(Section) + "} InterfaceType:{" + nameof(InterfaceType) + "} Value:{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(Value)}")]
    internal abstract class InterfaceParameter<T>: InstructionParameterBase<T>, IInterfaceParameter
        where T : class, IInterfaceValue
    {
        protected InterfaceParameter(string name, InterfaceType interfaceType, InterfaceSection section, int sectionIndex, DataType dataType, CodedType codedType)
            : base(name, InstructionParameterType.InstructionInterface)
        {
            CodedType = codedType;
            InterfaceType = interfaceType;
            Section = section;
            SectionIndex = sectionIndex;
            DataType = dataType;
        }

        /// <inheritdoc />
        public DataType DataType { get; }

        public InterfaceSection Section { get; }
        public int SectionIndex { get; }
        /// <inheritdoc />
        public InterfaceType InterfaceType { get; }

        public CodedType CodedType { get; }

        /// <inheritdoc />
        public bool HasStructuredValue =>
            HasValue && ((IInterfaceParameter)this).Value?.HasContainedMembers == true;

        /// <summary>
        /// Through this interface the setter casts directly, so a wrong value type throws
        /// InvalidCastException rather than the InvalidOperationException of the base Value setter.
        /// Both paths go through TypedValue and raise ValueChanged.
        /// </summary>
        IInterfaceValue IInterfaceParameter.Value
        {
            get => TypedValue;
            set => TypedValue = (T) value;
        }

        /// <inheritdoc />
        public bool HasAdditionalParameterInfo => m_AdditionalParameterInfo != null;

        /// <inheritdoc />
        public IAdditionalParameterInfo AdditionalParameterInfo
        {
            // Throws when nothing has been attached; assigning null through the setter makes
            // HasAdditionalParameterInfo false again.
            get =>
                m_AdditionalParameterInfo
                ?? throw new InvalidOperationException($"The {nameof(InterfaceParameter)} {Name} has no " +
                                                       $"{nameof(AdditionalParameterInfo)}, please ask " +
                                                       $"{nameof(HasAdditionalParameterInfo)} before.");
            set => m_AdditionalParameterInfo = value;
        }

        /// <summary>
        /// Settable at any time, unlike the other interface properties, and starts at the enum's
        /// default value.
        /// </summary>
        public WiringRestrictionsEnum WiringRestrictions { get; set; }


        /// <inheritdoc />
        public bool HasExtendedStorageParameter => m_ExtendedStorageParameter != null;

        /// <inheritdoc />
        public IExtendedStorageParameter ExtendedStorageParameter
        {
            // Same pattern as AdditionalParameterInfo: the getter throws unless
            // HasExtendedStorageParameter is true, and the setter accepts null.
            get =>
                m_ExtendedStorageParameter
                ?? throw new InvalidOperationException($"The {nameof(InterfaceParameter)} {Name} has no " +
                                                       $"{nameof(ExtendedStorageParameter)}, please ask " +
                                                       $"{nameof(HasExtendedStorageParameter)} before.");
            set => m_ExtendedStorageParameter = value;
        }

        private IExtendedStorageParameter m_ExtendedStorageParameter;
        private IAdditionalParameterInfo m_AdditionalParameterInfo;
    }
#pragma warning restore
}
