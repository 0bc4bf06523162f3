/*
 * Models block-signature instruction parameters and the templates that build them from a macro
 * interface member. A template checks range and signature type once and packs them into a data
 * object. Each build then creates a parameter bound to the caller's related parameters and block
 * interface. Each parameter finds its related interface parameter, by name or by section and
 * index, lazily and only once. From that match and the block interface section it derives whether
 * storage is reused (Current) or newly allocated (Create), and subclasses supply the matching rule
 * and the allocation used when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    /// <summary>
    /// Carries the range, signature type, temp index and coded type shared by a template and every
    /// parameter it builds; the setters are private and only the constructors assign them, so the
    /// values do not change after construction.
    /// </summary>
    class BSignatureBaseData
    {
        public BSignatureBaseData(FailsafeBSignatureRangeType range, BSignatureType type, int tempIndex, CodedType codedType)
        {
            Range = range;
            Type = type;
            TempIndex = tempIndex;
            CodedType = codedType;
        }

        /// <summary>
        /// Lets the derived data classes take over all four base values before adding their own
        /// matching key.
        /// </summary>
        protected BSignatureBaseData(BSignatureBaseData baseData)
            : this(baseData.Range, baseData.Type, baseData.TempIndex, baseData.CodedType)
        {
            
        }

        public FailsafeBSignatureRangeType Range { get; private set; }
        public BSignatureType Type { get; private set; }
        public int TempIndex { get; private set; }
        public CodedType CodedType { get; private set; }
    }

    /// <summary>
    /// Base of block-signature parameters, where T is the data object; derived classes decide how
    /// related interface parameters are found and which allocation applies when none matches.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Type} {Name} {BSignatureType} Value:{Siemens.Welrator.Safety.Common.Qualifiers.QualifierIdentifier.DebugConvertDisplay(Value)}")]
    abstract class BSignatureParameterBase<T> :
        InstructionParameterBase<IBSignatureValue>, IBSignatureParameter
        where T : BSignatureBaseData
    {
        /// <summary>
        /// Evaluated once, on the first read of Allocation; created with isThreadSafe false, so
        /// initialization takes no lock.
        /// </summary>
        private readonly Lazy<AllocationType> m_AllocationType;
        /// <summary>
        /// Materialized into a read-only list on first use, so later changes to the related
        /// parameter sequence are not seen; the delegate also defers the abstract call until after
        /// the derived constructor has finished.
        /// </summary>
        private readonly Lazy<System.Collections.Generic.IEnumerable<IInterfaceParameter>> m_AllRelatedInterfaceParameters;


        protected BSignatureParameterBase(string name,
            T baseData,
            System.Collections.Generic.IEnumerable<IInstructionParameter> relatedParameters,
            DataType dataType,
            Siemens.Welrator.Safety.Interface.FOM.IContainedMembersBase<Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember> blockInterface)
            :
                base(name, InstructionParameterType.BSignature)
        {
            Data = baseData;
            if (relatedParameters == null)
            {
                throw new ArgumentNullException("relatedParameters");
            }
            if (blockInterface == null)
            {
                throw new ArgumentNullException("blockInterface");
            }
            RelatedParameters = relatedParameters;
            BlockInterface = blockInterface;
            DataType = dataType;

            m_AllocationType = new Lazy<AllocationType>(GetAllocationType, false);
            m_AllRelatedInterfaceParameters = new Lazy<System.Collections.Generic.IEnumerable<IInterfaceParameter>>(
                () => DetermineAllRelatedInterfaceParameters().ToList().AsReadOnly());
        }

        public Siemens.Welrator.Safety.Interface.Trees.Coded.DataType DataType { get; private set; }

        public AllocationType Allocation
        {
            get { return m_AllocationType.Value; }
        }

        /// <summary>
        /// First and Last signatures are always Current, whatever they relate to; every other type
        /// is decided by the matched interface parameter's block section, or by the subclass
        /// default when nothing matches.
        /// </summary>
        private AllocationType GetAllocationType()
        {
            if (BSignatureType == BSignatureType.First
                || BSignatureType == BSignatureType.Last)
            {
                return AllocationType.Current;
            }
            return HasInterfaceParameter
                       ? GetAllocationTypeForTempWithRelatedParameter()
                       : GetAllocationTypeWithoutInterfaceParameter();
        }

        /// <summary>
        /// Reads InterfaceParameter, which throws through Single if more than one candidate
        /// matched. If the block interface has no member with that name, it falls back to the
        /// subclass default. Input reuses storage, Output and Local allocate new storage, and any
        /// section not listed throws.
        /// </summary>
        private AllocationType GetAllocationTypeForTempWithRelatedParameter()
        {
            IInterfaceParameter relatedInterfaceParameter = InterfaceParameter;
            var interfaceMember = BlockInterface.GetChildByNameOrDefault(relatedInterfaceParameter.Name);

            if (interfaceMember == null)
            {
                return GetAllocationTypeWithoutInterfaceParameter();
            }
            switch (interfaceMember.Section)
            {
                case Lang.BlockInterface.DOLExternal.Section.Input:
                    {
                        return AllocationType.Current;
                    }
                case Lang.BlockInterface.DOLExternal.Section.Output:
                case Lang.BlockInterface.DOLExternal.Section.Local:
                    {
                        return AllocationType.Create;
                    }
                case Lang.BlockInterface.DOLExternal.Section.InOut:
                    {
                        // An InOut member with temp index 1 or lower, 0 included, keeps Current;
                        // index 2 or higher gets Create.
                        if (TempIndex <= 1)
                        {
                            return AllocationType.Current;
                        }
                        return AllocationType.Create;
                    }
                default:
                    {
                        throw new InvalidOperationException("Allocationtype not defined.");
                    }
            }
        }

        protected abstract AllocationType GetAllocationTypeWithoutInterfaceParameter();

        /// <summary>
        /// True as soon as at least one candidate matched; it does not check that there is exactly
        /// one.
        /// </summary>
        public bool HasInterfaceParameter
        {
            get { return AllRelatedInterfaceParameters.Any(); }
        }

        /// <summary>
        /// Throws InvalidOperationException when nothing matched, and Single throws when several
        /// did, so callers need exactly one candidate.
        /// </summary>
        public IInterfaceParameter InterfaceParameter
        {
            get
            {
                if (!HasInterfaceParameter)
                {
                    throw new InvalidOperationException("No or multiple candidates for InterfaceParameters. Call HasInterfaceParameter first!");
                }
                return AllRelatedInterfaceParameters.Single();
            }
        }

        protected System.Collections.Generic.IEnumerable<IInstructionParameter> RelatedParameters { get; private set; }

        private IEnumerable<IInterfaceParameter> AllRelatedInterfaceParameters
        {
            get { return m_AllRelatedInterfaceParameters.Value; }
        }

        private Siemens.Welrator.Safety.Interface.FOM.IContainedMembersBase<Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember> BlockInterface { get; set; }

        /// <summary>
        /// Called once, lazily, through m_AllRelatedInterfaceParameters; its result is kept for the
        /// lifetime of the parameter.
        /// </summary>
        protected abstract IEnumerable<IInterfaceParameter> DetermineAllRelatedInterfaceParameters();

        protected T Data { get; private set; }

        public FailsafeBSignatureRangeType Range
        {
            get { return Data.Range; }
        }

        public BSignatureType BSignatureType
        {
            get { return Data.Type; }
        }

        public int TempIndex
        {
            get { return Data.TempIndex; }
        }

        protected CodedType CodedType
        {
            get { return Data.CodedType; }
        }

        /// <summary>
        /// Explicit interface implementation that reads and writes the inherited TypedValue.
        /// </summary>
        IBSignatureValue IBSignatureParameter.Value
        {
            get { return TypedValue; }
            set { TypedValue = value; }
        }
    }


    /// <summary>
    /// Template that relates each built parameter to a related parameter with a given name; it
    /// passes CodedType.Undefined, and name matching does not use the coded type.
    /// </summary>
    class BSignatureParameterTemplateViaName :
        BSignatureParameterTemplateBase
    {
        private readonly BSignatureViaNameData m_Data;

        public BSignatureParameterTemplateViaName(IParameterConventions parameterConventions,
                                                                  string macroInterfaceDatamemberName,
                                                                  string relatedName,
                                                                  FailsafeBSignatureRangeType range,
                                                                  BSignatureType type,
                                                                  int tempIndex,
                                                                  Siemens.Welrator.Safety.Interface.Trees.Coded.DataType dataType)
            : base(parameterConventions, macroInterfaceDatamemberName, range, type, tempIndex, dataType, CodedType.Undefined)
        {
            // A null name is rejected because matching compares every related parameter's name
            // against it.
            if (relatedName == null)
            {
                throw new ArgumentNullException("relatedName");
            }
            m_Data = new BSignatureViaNameData(BaseData, relatedName);
        }

        /// <summary>
        /// Every parameter built here shares the same m_Data instance; only the name, related
        /// parameters, resolved data type and block interface come from this call.
        /// </summary>
        protected override IBSignatureParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            return new BSignatureParameterViaName(realName,
                                                  m_Data,
                                                  parameterInfo.RelatedParameters,
                                                  GetDataType(parameterInfo),
                                                  parameterInfo.RelatedInterface);
        }
    }

    /// <summary>
    /// Template that relates parameters by interface section and index; unlike the name variant it
    /// forwards the given coded type, which the built parameter uses to filter its candidates.
    /// </summary>
    class BSignatureParameterTemplateViaSection :
        BSignatureParameterTemplateBase
    {
        private readonly BSignatureViaSectionData m_Data;

        public BSignatureParameterTemplateViaSection(IParameterConventions parameterConventions,
                                                                     string macroInterfaceDatamemberName,
                                                                     InterfaceSection relatedSection,
                                                                     int relatedSectionIndex,
                                                                     FailsafeBSignatureRangeType range,
                                                                     BSignatureType type,
                                                                     int tempIndex,
                                                                     Siemens.Welrator.Safety.Interface.Trees.Coded.DataType dataType,
                                                                     CodedType codedType)
            : base(parameterConventions, macroInterfaceDatamemberName, range, type, tempIndex, dataType, codedType)
        {
            m_Data = new BSignatureViaSectionData(BaseData, relatedSection, relatedSectionIndex);
        }

        protected override IBSignatureParameter DoBuild(IParameterInfo parameterInfo, string realName)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            return new BSignatureParameterViaSection(realName,
                                                     m_Data,
                                                     parameterInfo.RelatedParameters,
                                                     GetDataType(parameterInfo),
                                                     parameterInfo.RelatedInterface);
        }
    }

    /// <summary>
    /// Shared template base that checks range and signature type and keeps them, with temp index
    /// and coded type, in one BaseData object that the derived templates wrap.
    /// </summary>
    abstract class BSignatureParameterTemplateBase :
        ParameterTemplateBase<IBSignatureParameter>
    {
        private Siemens.Welrator.Safety.Interface.Trees.Coded.DataType DataType { get; set; }
        protected BSignatureBaseData BaseData { get; private set; }

        protected BSignatureParameterTemplateBase(
            IParameterConventions parameterConventions,
            string macroInterfaceDatamemberName,
            FailsafeBSignatureRangeType range,
            BSignatureType type,
            int tempIndex,
            Siemens.Welrator.Safety.Interface.Trees.Coded.DataType dataType,
            CodedType codedType)
            : base(parameterConventions, macroInterfaceDatamemberName)
        {
            // && binds tighter than ||, so this rejects an Undefined range, and also a Recall
            // range unless the type is Temp; for example Recall with Temp passes, while Recall
            // with First throws.
            if (range == FailsafeBSignatureRangeType.Undefined
                ||
                range == FailsafeBSignatureRangeType.Recall && type != BSignatureType.Temp)
            {
                throw new FCodedProtectionException(string.Format("BSignatureParameterTemplate={0} with range={1} is not supported.", macroInterfaceDatamemberName, range));
            }
            BaseData = new BSignatureBaseData(range,
                                              type,
                                              tempIndex,
                                              codedType);
            DataType = dataType;
        }

        /// <summary>
        /// Resolves the declared data type through the inherited convention lookup for this build
        /// call.
        /// </summary>
        protected Siemens.Welrator.Safety.Interface.Trees.Coded.DataType GetDataType(IParameterInfo parameterInfo)
        {
            return GetConventionDataType(DataType, parameterInfo);
        }
    }

    /// <summary>
    /// Adds the related parameter name that the parameter matches against.
    /// </summary>
    class BSignatureViaNameData :
        BSignatureBaseData
    {
        public string RelatedName { get; private set; }

        public BSignatureViaNameData(BSignatureBaseData baseData,
                                     string relatedName)
            : base(baseData)
        {
            RelatedName = relatedName;
        }
    }

    /// <summary>
    /// Parameter matched by name; when no interface parameter matches, it always allocates new
    /// storage.
    /// </summary>
    class BSignatureParameterViaName :
        BSignatureParameterBase<BSignatureViaNameData>
    {
        public BSignatureParameterViaName(string name,
            BSignatureViaNameData nameData,
            System.Collections.Generic.IEnumerable<IInstructionParameter> relatedParameters,
            Siemens.Welrator.Safety.Interface.Trees.Coded.DataType dataType,
            Siemens.Welrator.Safety.Interface.FOM.IContainedMembersBase<Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember> blockInterface)
            :
                base(name, nameData, relatedParameters, dataType, blockInterface)
        {

        }

        protected override AllocationType GetAllocationTypeWithoutInterfaceParameter()
        {
            return AllocationType.Create;
        }


        protected override System.Collections.Generic.IEnumerable<IInterfaceParameter> DetermineAllRelatedInterfaceParameters()
        {
            // Uses ordinary case-sensitive string equality; OfType drops same-named parameters
            // that are not interface parameters, and duplicates stay in the result, which makes
            // InterfaceParameter throw.
            return RelatedParameters.Where(x => x.Name == Data.RelatedName).OfType<IInterfaceParameter>();
        }
    }

    /// <summary>
    /// Adds the interface section and section index that the parameter matches against.
    /// </summary>
    class BSignatureViaSectionData :
        BSignatureBaseData
    {
        public InterfaceSection RelatedSection { get; private set; }
        public int RelatedSectionIndex { get; private set; }

        public BSignatureViaSectionData(BSignatureBaseData baseData,
                                        InterfaceSection relatedSection,
                                        int relatedSectionIndex
            )
            : base(baseData)
        {
            RelatedSection = relatedSection;
            RelatedSectionIndex = relatedSectionIndex;
        }
    }

    class BSignatureParameterViaSection :
        BSignatureParameterBase<BSignatureViaSectionData>
    {
        public BSignatureParameterViaSection(string name,
                                                            BSignatureViaSectionData data,
                                                            IEnumerable<IInstructionParameter> relatedParameters,
                                                            DataType dataType,
                                                             Siemens.Welrator.Safety.Interface.FOM.IContainedMembersBase<Siemens.Welrator.Safety.Interface.FOM.IInterfaceMember> blockInterface)

            : base(name, data, relatedParameters, dataType, blockInterface)
        {
        }

        /// <summary>
        /// Only an Input or Output section with temp index exactly 1 reuses storage; for example
        /// Input with index 2, or InOut with index 1, gives Create.
        /// </summary>
        protected override AllocationType GetAllocationTypeWithoutInterfaceParameter()
        {
            if (Data.RelatedSection == InterfaceSection.Input
                || Data.RelatedSection == InterfaceSection.Output)
            {
                if (TempIndex == 1)
                {
                    return AllocationType.Current;
                }              
            }
            return AllocationType.Create;
        }

        /// <summary>
        /// Instance signature types accept Normal or Undefined coded candidates whatever this
        /// parameter's own coded type is; all other types need their own coded type or Undefined.
        /// </summary>
        protected override IEnumerable<IInterfaceParameter> DetermineAllRelatedInterfaceParameters()
        {
            if (IsBSignatureInstanceParameter())
            {
                return GetNormalOrUndefinedRelatedParameter();
            }
            return GetExactMatchingRelatedParameter();
        }

        private bool IsBSignatureInstanceParameter()
        {
            return BSignatureType == BSignatureType.Generic
                   || BSignatureType == BSignatureType.InstanceFirst
                   || BSignatureType == BSignatureType.InstanceLast;
        }

        private IEnumerable<IInterfaceParameter> GetExactMatchingRelatedParameter()
        {
            return GetSectionAndIndexMatchingRelatedParameter().Where(
                x => x.CodedType == CodedType || x.CodedType == CodedType.Undefined);
        }


        private IEnumerable<IInterfaceParameter> GetNormalOrUndefinedRelatedParameter()
        {
            return GetSectionAndIndexMatchingRelatedParameter().Where(
                x => x.CodedType == CodedType.Normal || x.CodedType == CodedType.Undefined);
        }

        /// <summary>
        /// Common first filter for both rules: interface parameters whose section and section index
        /// both equal the data's.
        /// </summary>
        private IEnumerable<IInterfaceParameter> GetSectionAndIndexMatchingRelatedParameter()
        {
            return RelatedParameters.OfType<IInterfaceParameter>().Where(
                    x => x.Section == Data.RelatedSection && x.SectionIndex == Data.RelatedSectionIndex);
            
        }
    }

}
