namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    /// <summary>
    /// Holds all information about the call of a FB instruction
    /// </summary>
    internal class FCodedBlockCallInstructionInfo : FCallInstructionInfo
    {
        /// <summary>
        /// The sections of this call whith sorted parameters
        /// </summary>
        private IDictionary<Section, SortedList<int, IInterfaceParameter>> m_SortedSections;

        /// <summary>
        ///  Creates new <see cref="FCodedBlockCallInstructionInfo"/>.
        ///  Initializes the <see cref="IIdentDataAccess"/> either of the FC or FB.
        /// </summary>
        /// <param name="sourceElement">The <see cref="IGenericInstruction"/> to extract <see cref="CallType"/> and <see cref="InstructionParameterInfo"/> from</param>
        /// <param name="fCIdentDataAccess">The <see cref="IIdentDataAccess"/></param>
        /// <param name="dataTypeMapper">The <see cref="IDataTypeMapper"/></param>
        public FCodedBlockCallInstructionInfo(IGenericInstruction sourceElement, IIdentDataAccess fCIdentDataAccess, IDataTypeMapper dataTypeMapper)
            : base(sourceElement, fCIdentDataAccess, dataTypeMapper)
        {
        }

        /// <summary>
        ///  Creates new <see cref="FCodedBlockCallInstructionInfo"/>.
        ///  Initializes the <see cref="IIdentDataAccess"/> either of the FB and DB.
        /// </summary>
        /// <param name="sourceElement">The <see cref="IGenericInstruction"/> to extract <see cref="CallType"/> and <see cref="InstructionParameterInfo"/> from</param>
        /// <param name="fBIdentDataAccess">The <see cref="IIdentDataAccess"/> of the FB</param>
        /// <param name="dataTypeMapper">The <see cref="IDataTypeMapper"/></param>
        /// <param name="dbIdentDataAccess">The <see cref="IIdentDataAccess"/> of the DB</param>
        public FCodedBlockCallInstructionInfo(IGenericInstruction sourceElement, IIdentDataAccess fBIdentDataAccess, IDataTypeMapper dataTypeMapper, IIdentDataAccess dbIdentDataAccess)
            : base(sourceElement, fBIdentDataAccess, dataTypeMapper, dbIdentDataAccess)
        {
            m_InstanceDataBlockIdentDataAccess = dbIdentDataAccess;
        }

        /// <summary>
        /// Gets sorted parameters of this call.
        /// We maintain a sorted collection of parameters according to the index within the section.
        /// (Even if it's pure Coded on programming language level, the compiler generated data types do not have AdditionalPArameterInfos)
        /// </summary>
        /// <value>
        /// The sorted index parameters.
        /// </value>
        private IDictionary<Section, SortedList<int, IInterfaceParameter>> SortedParameters
        {
            get
            {
                // The sections are built once, on first access, and reused afterwards. If building
                // throws, the field stays null, so the next access rebuilds and throws again.
                if (this.m_SortedSections == null)
                {
                    this.CreateSortedParameters();
                }

                return this.m_SortedSections;
            }
        }

        /// <summary>
        /// Creates the sorted parameters from the filtered <see cref="IInterfaceParameter" />.
        /// </summary>
        private void CreateSortedParameters()
        {
            this.m_SortedSections = this.SortParametersToPlainOrder();
        }

        /// <summary>
        /// Sorts the idp back into plain(sortings).
        /// </summary>
        private IDictionary<Section, SortedList<int, IInterfaceParameter>> SortParametersToPlainOrder()
        {
            IDictionary<Section, SortedList<int, IInterfaceParameter>> sortedSections = new Dictionary<Section, SortedList<int, IInterfaceParameter>>();
            // Each section starts with a fresh EN flag. Entries from all three calls go into one
            // dictionary, so an original index reused across them collides as well.
            this.SortSectionParametersToPlainOrder(sortedSections, Section.Input, this.RelevantInputs);
            this.SortSectionParametersToPlainOrder(sortedSections, Section.InOut, this.RelevantInOuts);
            this.SortSectionParametersToPlainOrder(sortedSections, Section.Output, this.RelevantOutputs);
            return sortedSections;
        }

        /// <summary>
        /// Sorts the section parameters to plain order. This means ordering by PLC language specific member index.
        /// </summary>
        /// <param name="sortedSections">The sorted sections.</param>
        /// <param name="section">The section.</param>
        /// <param name="parameters">The unsorted input parameters.</param>
        private void SortSectionParametersToPlainOrder(IDictionary<Section, SortedList<int, IInterfaceParameter>> sortedSections, Section section, IEnumerable<IInterfaceParameter> parameters)
        {
            // Only the first parameter of a section is a candidate for the EN skip. The flag is
            // cleared after that skip and never set again.
            var enRelevant = true;
            foreach (var node in parameters)
            {
                // When the call has EN, the first relevant input is taken to be EN and is skipped.
                // Only that one parameter is skipped, and only in the input section. This relies
                // on EN coming first in the order of RelevantInputs. It is skipped before the
                // check below, so it never throws for missing additional info.
                if (enRelevant && section == Section.Input && this.CallHasEn)
                {
                    enRelevant = false;
                    continue;
                }

                if (node.HasAdditionalParameterInfo)
                {
                    // A parameter with an original index of -1 or below has no place in the
                    // original section and is silently left out of every result.
                    if (node.AdditionalParameterInfo.OriginalSectionIndex > -1)
                    {
                        // The parameter is filed under its original section, not the section it
                        // was passed in with, so it may show up in a different getter than the
                        // filter that picked it.
                        this.AddToSortedSection(sortedSections, node.AdditionalParameterInfo.OriginalSection, node.AdditionalParameterInfo.OriginalSectionIndex, node);
                    }
                }
                else
                {
                    // Every relevant parameter except a skipped EN must carry additional info. One
                    // parameter without it aborts the whole sort, so no section is returned.
                    throw new FunctionalSignatureException("Coded parameter on functional element '" + node.Name + "' without additional plain member info detected");
                }
            }
        }

        /// <summary>
        /// Adds to sorted section.
        /// </summary>
        /// <param name="sortedSections">The sorted sections.</param>
        /// <param name="section">The section.</param>
        /// <param name="paramIndex">Index of the parameter within the original section.</param>
        /// <param name="node">The <see cref="IInterfaceParameter" />.</param>
        private void AddToSortedSection(IDictionary<Section, SortedList<int, IInterfaceParameter>> sortedSections, Section section, int paramIndex, IInterfaceParameter node)
        {
            if (!sortedSections.ContainsKey(section))
            {
                sortedSections.Add(section, new SortedList<int, IInterfaceParameter>());
            }

            // SortedList.Add throws if the key already exists. Two parameters with the same
            // original index in the same original section make the whole build fail.
            sortedSections[section].Add(paramIndex, node);
        }

        /// <summary>
        /// Gets the subset of parameters which are defined as INPUT and RefPar or ValPar.
        /// </summary>
        /// <value>
        /// Relevant input parameters from the perspective of a caller.
        /// </value>
        private IEnumerable<IInterfaceParameter> RelevantInputs
        {
            get
            {
                // Only RefPar and ValPar parameters matter to a caller. All other interface types
                // are dropped before sorting.
                return this.RelevantParameters.Where(x => x.Section == InterfaceSection.Input && (x.InterfaceType == InterfaceType.RefPar || x.InterfaceType == InterfaceType.ValPar));
            }
        }

        /// <summary>
        /// Gets the subset of parameters which are defined OUTPUT or RETURN and RefPar or ValPar.
        /// </summary>
        /// <value>
        /// Relevant output parameters from the perspective of a caller.
        /// </value>
        private IEnumerable<IInterfaceParameter> RelevantOutputs
        {
            get
            {
                // A RETURN value counts as an output. It is therefore sorted into whichever
                // original section its additional info names.
                return this.RelevantParameters.Where(x => (x.Section == InterfaceSection.Output || x.Section == InterfaceSection.Return)
                                                            && (x.InterfaceType == InterfaceType.RefPar || x.InterfaceType == InterfaceType.ValPar));
            }
        }

        /// <summary>
        /// Gets the subset of parameters which are defined IN_OUT and RefPar or ValPar.
        /// </summary>
        /// <value>
        /// Relevant in out parameters from the perspective of a caller.
        /// </value>
        private IEnumerable<IInterfaceParameter> RelevantInOuts
        {
            get
            {
                return this.RelevantParameters.Where(x => x.Section == InterfaceSection.InOut && (x.InterfaceType == InterfaceType.RefPar || x.InterfaceType == InterfaceType.ValPar));
            }
        }

        /// <summary>
        /// Gets all input parameters <see cref="IInterfaceParameter" /> of this call in their plain ordering reagarding to their content<see cref="IInterfaceParameter" />s.
        /// </summary>
        /// <value>
        /// All input parameters in the order of the input section.
        /// </value>
        public override IEnumerable<IInterfaceParameter> Inputs
        {
            get
            {
                if (this.SortedParameters.ContainsKey(Section.Input))
                {
                    // Values come out by ascending original index, and gaps are allowed. For
                    // example, indices 3, 0 and 2 give the order 0, 2, 3.
                    return this.SortedParameters[Section.Input].Values;
                }

                // This is empty when no parameter was filed under the input section, for example
                // when EN was the only relevant input.
                return Enumerable.Empty<IInterfaceParameter>();
            }
        }

        /// <summary>
        /// Gets all output parameters of this call in their plain ordering regarding to their content.
        /// </summary>
        /// <value>
        /// All output parameters in the order of the output section.
        /// </value>
        public override IEnumerable<IInterfaceParameter> Outputs
        {
            get
            {
                if (this.SortedParameters.ContainsKey(Section.Output))
                {
                    return this.SortedParameters[Section.Output].Values;
                }

                return Enumerable.Empty<IInterfaceParameter>();
            }
        }

        /// <summary>
        /// Gets all in out parameters of this call in their plain ordering regarding to their content.
        /// </summary>
        /// <value>
        /// All in out parameters in the order of the in out section.
        /// </value>
        public override IEnumerable<IInterfaceParameter> InOuts
        {
            get
            {
                if (this.SortedParameters.ContainsKey(Section.InOut))
                {
                    return this.SortedParameters[Section.InOut].Values;
                }

                return Enumerable.Empty<IInterfaceParameter>();
            }
        }
    }
}
