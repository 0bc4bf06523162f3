namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.TemplateVariablesOfParts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// checks wrong template variable names and values of FLD parts
    /// </summary>
    internal class CheckTemplateVariablesOfParts
    {
        /// <summary>
        /// network in which the errors are checked
        /// </summary>
        private readonly IFLDNet m_Net;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="net">network in which the errors are checked</param>
        public CheckTemplateVariablesOfParts(IFLDNet net)
        {
            if (net == null)
            {
                throw new ArgumentNullException("net");
            }
            m_Net = net;
        }

        /// <summary>
        /// fixes all template variables with invalid name or type in the network
        /// </summary>
        /// <returns>List of invalid template variables which were fixed</returns>
        public IList<PathWithTemplateValueErrorInfo> FixTemplateVariableErrors()
        {
            // Both the public methods share one search, and only the caller decides whether to
            // fix.
            var templateVariableErros = GetTemplateVariableErrors(true);
            if (templateVariableErros != null && templateVariableErros.Count > 0)
            {
                foreach (var templateVariableError in templateVariableErros)
                {
                    // The attribute table is changed here. This is possible because the search
                    // iterated over ToArray copies, and the collected list is already complete.
                    templateVariableError.Part.PartAttributes.Remove(templateVariableError.TemplateVariableType, templateVariableError.TemplateVariableName);
                    templateVariableError.Fixed = true;
                }
            }
            // The same list is returned with Fixed set, and it is empty when nothing was wrong.
            return templateVariableErros;
        }

        /// <summary>
        /// gets all template variables with invalid name or type variables in the network
        /// </summary>
        /// <returns>List of invalid template variables</returns>
        public IList<PathWithTemplateValueErrorInfo> GetTemplateVariableErrors()
        {
            return GetTemplateVariableErrors(false);
        }

        /// <summary>
        /// internal method to fix or get all template variables with invalid name or type in the network
        /// </summary>
        /// <param name="fix">the parameter states if the errors should be fixed or just returned</param>
        /// <returns>List of invalid template variables</returns>
        private IList<PathWithTemplateValueErrorInfo> GetTemplateVariableErrors(bool fix)
        {
            IList<PathWithTemplateValueErrorInfo> templatesVariableErrors = new List<PathWithTemplateValueErrorInfo>();
            foreach (IFLDPart currentPart in GetAllPartsUsingTemplateValues())
            {
                // get expected template variables for the part
                var expectedTemplateVariables = GetExpectedTemplateVariables(currentPart);

                // get template variable type keys
                foreach (var templateKindTypeKey in currentPart.PartAttributes.TemplateKindNameValue.ToArray())
                {
                    // get name and value of the template property
                    var templateVariableType = templateKindTypeKey.Key;
                    foreach (var templateNameKeyValue in templateKindTypeKey.Value.ToArray())
                    {
                        string templateName = templateNameKeyValue.Key;
                        string templateValue = templateNameKeyValue.Value;

                        // if template name is not found in expected template variables 
                        // the part is a candidate for the list of broken parts
                        var templateVariable = GetExpectedTemplateVariable(expectedTemplateVariables, templateVariableType, templateName);

                        // Only names the part's definition does not expect are reported. Values of
                        // expected variables are not checked.
                        if (templateVariable == null)
                        {
                            templatesVariableErrors.Add(new PathWithTemplateValueErrorInfo() { Part = currentPart, TemplateVariableType = templateVariableType, TemplateVariableName = templateName, TemplateValue = templateValue });
                        }

                    }
                }
            }

            return templatesVariableErrors;
        }

        /// <summary>
        /// search in the network for parts with template variables in their attributes
        /// </summary>
        /// <returns>list of all part with template variables in their attributes</returns>
        private IEnumerable<IFLDPart> GetAllPartsUsingTemplateValues()
        {
            // Null parts, instruction parts and call parts are excluded. The rest must have at
            // least one template kind entry; a null attribute table counts as none.
            return m_Net.Parts.Values
                .Where(a => a != null && a.AsInstructionPart == null && a.AsCallPart == null)
                .Where(a => a.PartAttributes?.TemplateKindNameValue?.Count > 0);
        }

        /// <summary>
        /// Gets template variable from list by type and name
        /// </summary>
        /// <param name="expectedTemplateVariables">list of expected template variables</param>
        /// <param name="type">name of template type</param>
        /// <param name="templateName">value of template variable</param>
        /// <returns>the template variable with passed type and name from the list of template variables, if it exists; otherwise null</returns>
        private static IFamilyTemplateInfo GetExpectedTemplateVariable(IFamilyTemplateInfo[] expectedTemplateVariables, TemplateType type, string templateName)
        {
            // The type must match exactly, and the name is compared ignoring case in the invariant
            // culture. If several match, the first wins.
            return expectedTemplateVariables
                .Where(a => a.Type == type)
                .Where(a => string.Equals(a.Name, templateName, StringComparison.InvariantCultureIgnoreCase))
                .FirstOrDefault();
        }

        /// <summary>
        /// Gets expected template variables for part.
        /// </summary>
        /// <param name="part">part</param>
        /// <returns>list of expected template variables for part</returns>
        private static IFamilyTemplateInfo[] GetExpectedTemplateVariables(IFLDPart part)
        {
            // get information for template variables from the part
            PartDataCurrent partInfo = new PartDataCurrent();
            partInfo.Gate = part.GateName;
            // Cardinalities are passed only when present, since the expected variable list depends
            // on them.
            if (part.PartAttributes.CardinalityTemplateDict != null && part.PartAttributes.CardinalityTemplateDict.Count > 0)
            {
                partInfo.TemplateCardinalities = new List<TemplateCardinalityCurrent>();
                foreach (string templateName in part.PartAttributes.CardinalityTemplateDict.Keys)
                {
                    int cardinality = part.PartAttributes.GetCardinality(templateName);
                    TemplateCardinalityCurrent variable = new TemplateCardinalityCurrent() { Cardinality = cardinality, Name = templateName };
                    partInfo.TemplateCardinalities.Add(variable);
                }
            }

            // get template variables for part from gate lib with part template variables
            return Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckTemplateVariableNames.Current.Implementation.FamilyTemplateInfoProviderCurrent.GetFamilyTemplateInfo(part.Net.Dependency.GateLib, partInfo);
        }
    }

    /// <summary>
    /// containing information about the part with template error
    /// </summary>
    internal class PathWithTemplateValueErrorInfo
    {
        public IFLDPart Part { get; set; }
        public TemplateType TemplateVariableType { get; set; }
        public string TemplateVariableName { get; set; }
        public string TemplateValue { get; set; }
        public bool Fixed { get; set; }
    }
}
