/*
 * Describes a block or instruction parameter as a diagram pin, taking its name, section, declared
 * type and template references from an ILibraryParameterInfo. The pin's type class and cardinality
 * are held in nullable caches. The type is filled only by one of the SetType overloads. The
 * cardinality is worked out lazily in Card, or seeded by the copy constructor. Assigning
 * LibParameter clears both caches, so SetType must be called again after it. The setters of
 * Section, Type, Card and Dir all throw, because these values follow from the parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using LibraryParameterInfoFlags = Siemens.Welrator.Lang.BlockInterface.DOLExternal.InterfaceFlags;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins
{
    /// <summary>
    /// Represents an input/output/inout/return/local variable connection.
    /// </summary>
    class LREFPin : BasePin, IFLDPinInstance
    {
        /// <summary>
        /// Most properties read through this field, so it must be set before Name, Section, Dir or
        /// FixedType is used; a null value makes them throw NullReferenceException.
        /// </summary>
        ILibraryParameterInfo m_libParameter;
        /// <summary>
        /// Null until a SetType overload assigns it or after LibParameter is reassigned; Type then
        /// reports TypeClassAny.
        /// </summary>
        TypeClass? m_Type;
        /// <summary>
        /// Null means the cardinality has not been computed yet; the Card getter fills it on first
        /// read when an instruction is present.
        /// </summary>
        Cardinality? m_Card;
        private readonly IInstruction m_Instruction = null;
        /// <summary>
        /// Null until a SetType call; both overloads replace it with a fresh list, so conditions
        /// from an earlier call never carry over.
        /// </summary>
        private IList<DataTypeConditions> m_DataTypeConditions;

        /// <summary>
        /// Must not be used..
        /// </summary>
        private LREFPin()
        {
        }

        /// <summary>
        /// pin without parameter.
        /// </summary>
        /// <param name="key">pin UId.</param>
        public LREFPin(IFLDPartConnectionInternalUId key, ILibraryParameterInfo libParameter, IInstruction instruction)
            : base(key)
        {
            m_libParameter = libParameter;
            m_Instruction = instruction;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="pin">have to be not null.</param>
        public LREFPin(IFLDPinInstance pin, ILibraryParameterInfo libParameter, IInstruction instruction)
            : base(pin)
        {
            m_libParameter = libParameter;
            m_Instruction = instruction;
            // Only the cardinality is taken from the source pin; the type stays unset until
            // SetType runs on the new pin.
            m_Card = pin.Card;
        }

        /// <summary>
        /// Gets/Sets Library-Parameter-Info.
        /// </summary>
        public ILibraryParameterInfo LibParameter
        {
            get
            {
                return m_libParameter;
            }            
            set
            {
                m_libParameter = value;
                // Clearing both caches makes Card recompute from the new parameter and makes Type
                // report TypeClassAny until SetType is called again.
                m_Card = null;
                m_Type = null;
            }
        }
        public override IList<DataTypeConditions> DataTypeConditions
        {
            get { return m_DataTypeConditions; }
        }

        /// <summary>
        /// Sets the <see cref="Type"/> of this instance as implied by the <see cref="LibParameter"/> and the part stated with <paramref name="partAttributes"/>. 
        /// </summary>
        internal LREFPin SetType(IFLDPartAttributes partAttributes)
        {
            // Stays empty when the parameter has a concrete type or no template reference.
            m_DataTypeConditions = new List<DataTypeConditions>();
            if (LibParameter.Type.TypeClass != TypeClass.TypeClassAny)
            {
                this.m_Type = LibParameter.Type.TypeClass;
            }
            else
            {
                this.m_Type = TypeClass.TypeClassAny;
                // A generic parameter with no template reference keeps TypeClassAny.
                if (LibParameter.TemplateReferenceType != null)
                {
                    string templateVariable = LibParameter.TemplateReferenceType;
                    var uts = partAttributes.GetOperandSoftwareType(templateVariable);
                    // If the exact template name resolves only to TypeClassAny, the lookup is
                    // repeated with the lowercased name (for example "T" is retried as "t"). The
                    // conditions are then read with whichever name was used last.
                    if (TypeClass.TypeClassAny == uts.TypeClass)
                    {
                        templateVariable = LibParameter.TemplateReferenceType.ToLowerInvariant();
                        uts = partAttributes.GetOperandSoftwareType(templateVariable);
                    }
                    this.m_Type = uts.TypeClass;
                    m_DataTypeConditions = partAttributes.GetDataTypeConditions(templateVariable);
                }
            }
            return this;
        }

        /// <summary>
        /// Sets the <see cref="Type"/> of this instance for a part. 
        /// </summary>
        /// <param name="netId">The net id containing the instruction.</param>
        /// <param name="partUId">The part uid of the instruction.</param>
        internal LREFPin SetType(int netId, int partUId)
        {
            // The variable holds the parameter info, not a software type; the check below enforces
            // that LibParameter is assigned before this overload runs.
            var uts = LibParameter;
            if (uts == null)
                throw new NetException($"The method 'SetType' requires an 'ILibraryParameterInfo' to be set first.");

            m_DataTypeConditions = new List<DataTypeConditions>();
            var splSwType = uts.Type;
            //It may also happen that we have no template fix, but the specification of the output of the FC does not allow the input type
            if (splSwType != null && splSwType.TypeClass != TypeClass.TypeClassAny && splSwType.TypeClass != TypeClass.TypeClassNone)
            {
                // A concrete declared type is used directly and no data type conditions are
                // collected.
                this.m_Type = uts.Type.TypeClass;
            }
            else if (m_Instruction != null) // generic type
            {
                // The template value is located through the instruction's usage at the given net
                // and part. It is the first assignment-type entry whose name matches ordinally, so
                // the match is case-sensitive. If any step yields null, m_Type keeps whatever
                // value it had before.
                string templateVariable = uts.TemplateReferenceType;
                var instrUsage = m_Instruction.GetInstructionUsageForLocation(netId, partUId);
                var templateEntry = instrUsage?.TemplateValueHandler?.GetTemplateValues()?.Where(a => a.Type == TemplateType.TemplateTypeAssignment && string.Equals(templateVariable, a.Name, StringComparison.Ordinal)).FirstOrDefault();
                if (templateVariable != null && templateEntry != null)
                {
                    // The template value is resolved to a software type; an unresolvable value
                    // raises NetException instead of leaving the type unset.
                    var type = m_Instruction.GetSoftwareType(templateEntry.Value);
                    if (type == null)
                        throw new NetException("missing 'SplSwType' for type: " + templateEntry.Value);
                    this.m_Type = type.TypeClass;
                    // A null result is replaced by an empty list, so DataTypeConditions is
                    // non-null after this branch.
                    m_DataTypeConditions = ((IInstructionInternal)m_Instruction).GetDataTypeConditions(netId, partUId, templateVariable) ?? new List<DataTypeConditions>();
                }
            }
            // Returning the pin allows the call to be chained after construction.
            return this;
        }

        /// <summary>
        /// The utilities are obtained through the resolver of the ident manager's working context.
        /// The cast requires that manager to implement IBaseIdentManagerInternal, or an
        /// InvalidCastException is thrown.
        /// </summary>
        private IPlusExpandUtilities GetPlusExpandUtilities(IIdent ident)
        {
            var dlgFactory = ((IBaseIdentManagerInternal)ident.IdentManager).WorkingContext.DlcResolver;
            var blockLogicExtractionIf = dlgFactory.Get<IBlockLogicExtractionInterface>();
            return blockLogicExtractionIf.CreatePlusExpandUtilities(); 
        }

        /// <summary>
        /// Gets the name of parameter.
        /// </summary>
        public override string Name { get { return LibParameter.Name; } }

        /// <summary>
        /// Gets the template-id type if this pin is associatet with a template-id-operand e.g. : any_bool, any_int, any_real, dint.
        /// </summary>
        public override string TemplateReferenceType { get { return LibParameter.TemplateReferenceType; } }

        /// <summary>
        /// Gets the template-id cardinality e.g. 1..any, optional.
        /// </summary>
        public override string TemplateReferenceCardinality { get { return LibParameter.TemplateReferenceCardinality; } }

        /// <summary>
        /// This is the declared parameter type, which can still be generic after SetType has
        /// resolved a concrete class for Type.
        /// </summary>
        public override ISplSwType FixedType { get { return LibParameter.Type; } }

        /// <summary>
        /// The section always comes from the parameter; assigning it throws.
        /// </summary>
        public override Section Section
        {
            get
            {
                return LibParameter.Section;
            }
            set
            {
                throw new PartException("The section of an LREF parameter can not be set.");
            }
        }

        /// <summary>
        /// Every LREF pin stands for a library parameter.
        /// </summary>
        public override bool IsParameter { get { return true; } }

        public override TypeClass Type
        { 
            get
            {
                // Reports TypeClassAny until a SetType call has assigned a type.
                return m_Type ?? TypeClass.TypeClassAny;
            }
            set
            {
                throw new PartException("The type of an LREF parameter can not be set.");
            }
        }

        public override Cardinality Card
        {
            get
            {
                // The value is computed once and cached. Without an instruction, the cache stays
                // null and the getter returns the enum's default value.
                if (m_Card == null && m_Instruction != null)
                {
                    ILibraryParameterInfo paramInfo = LibParameter;
                    // Because && binds tighter than ||, the struct test applies only to local
                    // parameters. ExactOne is chosen when the instruction needs no instance, for a
                    // local struct, or for Chan, Block or Generic types; every other case gives
                    // OneOrMany. For example, an instance-needing instruction with a non-struct
                    // input gives OneOrMany, and the optional step then turns it into ZeroOrMany.
                    m_Card = !m_Instruction.NeedsInstance() || paramInfo.Section == Section.SectionLocal && GetPlusExpandUtilities(m_Instruction).IsStruct(paramInfo.Type.TypeClass) || paramInfo.Type.TypeClass == TypeClass.Chan || paramInfo.Type.TypeClass == TypeClass.Block || paramInfo.Type.TypeClass == TypeClass.Generic
                        ? Cardinality.ExactOne
                        : Cardinality.OneOrMany;
                    // Optional parameters may stay unconnected: ExactOne becomes ZeroOrOne and
                    // OneOrMany becomes ZeroOrMany; mandatory ones keep the first choice.
                    if ((paramInfo.InterfaceFlags & LibraryParameterInfoFlags.Optional) == LibraryParameterInfoFlags.Optional)
                    {
                        switch (m_Card)
                        {
                            case Cardinality.ExactOne:
                                m_Card = Cardinality.ZeroOrOne;
                                break;
                            case Cardinality.OneOrMany:
                                m_Card = Cardinality.ZeroOrMany;
                                break;
                        }
                    }
                    // A template cardinality widens the result by one step: ExactOne becomes
                    // OneOrMany, ZeroOrOne becomes ZeroOrMany. So an optional parameter with a
                    // template cardinality ends as ZeroOrMany.
                    if (!string.IsNullOrWhiteSpace(paramInfo.TemplateReferenceCardinality))
                    {
                        switch (m_Card)
                        {
                            case Cardinality.ExactOne:
                                m_Card = Cardinality.OneOrMany;
                                break;
                            case Cardinality.ZeroOrOne:
                                m_Card = Cardinality.ZeroOrMany;
                                break;
                        }
                    }
                }
                return m_Card.GetValueOrDefault();
            }
            set
            {
                throw new PartException("The card of an LREF parameter can not be set.");
            }
        }
        public override PinDirection Dir
        {
            get
            {
                // The direction is derived from the parameter's section each time it is read, so
                // it changes when LibParameter is reassigned.
                return SectionToPinDirection.ToPinDirection(Section);
            }
            set
            {
                throw new PartException("The dir of an LREF parameter can not be set.");
            }
        }
    }
}
