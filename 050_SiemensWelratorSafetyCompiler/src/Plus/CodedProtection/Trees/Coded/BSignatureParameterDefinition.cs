/*
 * Builds a filter for b-signature parameters of an instruction by adding one predicate per
 * requested property to the inherited Matches collection. The private constructor holds the
 * general case: an argument left null adds nothing, so callers constrain only what they pass. The
 * public constructors either chain into it with a fixed set of arguments, or add their own
 * predicates for a given interface parameter, an excluded type, a name or a copied parameter. The
 * predicates capture the constructor arguments and are evaluated later, once per candidate
 * parameter.
 */
using System;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Trees.Coded
{
    internal class BSignatureParameterDefinition : InstructionParameterDefinitionBase<IBSignatureParameter>
    {
        /// <summary>
        /// This constructor we using for define all optional parameter for instruction
        /// </summary>
        /// <param name="bSignatureType"></param>
        /// <param name="hasInterfaceParameter"></param>
        /// <param name="tempIndex">
        /// The temp index can be zero. So it has to be nullable value type because we want to distinct zero values
        /// from values which are not set.
        /// </param>
        /// <param name="allocationType"></param>
        /// <param name="failsafeBSignatureRangeType"></param>
        /// <param name="hasValue"></param>
        /// <param name="sectionIndex"></param>
        /// <param name="interfaceSection"></param>
        private BSignatureParameterDefinition(BSignatureType? bSignatureType,
                                              bool?           hasInterfaceParameter = null,
                                              int?            tempIndex             = null,
                                              AllocationType? allocationType        = null,
                                              FailsafeBSignatureRangeType? failsafeBSignatureRangeType = null,
                                              bool?                        hasValue                    = null,
                                              int?                         sectionIndex                = null, InterfaceSection? interfaceSection = null)
        {
            // Each check below adds a predicate only when its argument has a value, so a null
            // argument leaves that property unconstrained. With all arguments null, as from the
            // parameterless constructor, no predicate is added here.
            if (bSignatureType.HasValue)
                Matches.Add(x => x.BSignatureType == bSignatureType.Value);
            if (hasInterfaceParameter.HasValue)
                Matches.Add(x => x.HasInterfaceParameter == hasInterfaceParameter.Value);
            // These predicates are only meaningful for parameters that have an interface
            // parameter. The public overload that passes a section index and a section also passes
            // hasInterfaceParameter true, so that predicate is added together with them.
            if (sectionIndex.HasValue)
                Matches.Add(x => x.InterfaceParameter.SectionIndex == sectionIndex.Value);
            if (interfaceSection.HasValue)
                Matches.Add(x => x.InterfaceParameter.Section == interfaceSection.Value);
            if (tempIndex.HasValue)
                Matches.Add(x => x.TempIndex == tempIndex.Value);
            if (allocationType.HasValue)
                Matches.Add(x => x.Allocation == allocationType.Value);
            if (failsafeBSignatureRangeType.HasValue)
                Matches.Add(x => x.Range == failsafeBSignatureRangeType.Value);
            if (hasValue.HasValue)
                Matches.Add(x => x.HasValue == hasValue.Value);
        }

        /// <summary>
        /// This constructor is for define a b-signature definition for a certain interface parameter.
        /// </summary>
        /// <param name="bSignatureType"></param>
        /// <param name="interfaceParameter"></param>
        public BSignatureParameterDefinition(BSignatureType bSignatureType, IInterfaceParameter interfaceParameter)
        {
            Matches.Add(t => t.BSignatureType == bSignatureType);
            // The && short-circuits, so InterfaceParameter is compared only when
            // HasInterfaceParameter is true. The comparison is by reference because both operands
            // are typed as the interface.
            Matches.Add(t => t.HasInterfaceParameter && t.InterfaceParameter == interfaceParameter);
        }

        /// <summary>
        /// This constructor is for ignoring a certain b-signature type
        /// </summary>
        public BSignatureParameterDefinition(BSignatureType ignoreBSignatureType)
        {
            // Inverse filter: accepts every b-signature type except the given one.
            Matches.Add(t => t.BSignatureType != ignoreBSignatureType);
        }
        
        /// <summary>
        /// This constructor matches a parameter by its name.
        /// </summary>
        public BSignatureParameterDefinition(string name)
        {
            // String.Equals compares ordinally and case-sensitively, so names that differ only in
            // case do not match.
            Matches.Add(t => t.Name.Equals(name));
        }

        /// <summary>
        /// Matches parameters with the same allocation that are bound to an interface parameter
        /// whose Value equals the one of the given parameter.
        /// </summary>
        public BSignatureParameterDefinition(IBSignatureParameter bSignatureParameter)
        {
            Matches.Add(t => t.Allocation == bSignatureParameter.Allocation);
            Matches.Add(t => t.HasInterfaceParameter == true);
            // The given parameter's interface value is read inside the lambda, so it is fetched at
            // each evaluation rather than at construction. It is compared with Equals instead of
            // by reference.
            Matches.Add(t => bSignatureParameter.InterfaceParameter.Value.Equals(t.InterfaceParameter.Value));
        }

        /// <summary>
        /// Passes both arguments as null, so the resulting definition adds no predicate.
        /// </summary>
        public BSignatureParameterDefinition() : this(allocationType: null, hasInterfaceParameter: null)
        { }

        public BSignatureParameterDefinition(AllocationType? allocationType, bool? hasInterfaceParameter)
            : this(bSignatureType     : null, hasInterfaceParameter: hasInterfaceParameter, tempIndex: null,
                   allocationType     : allocationType, failsafeBSignatureRangeType: null, hasValue: null,
                   sectionIndex       : null, interfaceSection: null)
        { }

        public BSignatureParameterDefinition(BSignatureType? bSignatureType, bool? hasValue)
            : this(bSignatureType, null, null, null, null, hasValue, null, null)
        { }

        /// <summary>
        /// Fixes hasInterfaceParameter to true, so the section predicates apply only to parameters
        /// bound to an interface parameter.
        /// </summary>
        public BSignatureParameterDefinition(BSignatureType? bSignatureType, int? sectionIndex,
                                             InterfaceSection? interfaceSection)
            : this(bSignatureType, true, null, null, null, null, sectionIndex, interfaceSection)
        { }

        public BSignatureParameterDefinition(BSignatureType? bSignatureType,
                                             bool?           hasInterfaceParameter,
                                             int?            tempIndex = null)
            : this(bSignatureType, hasInterfaceParameter, tempIndex, null, null, null, null, null)
        { }
    }
}
