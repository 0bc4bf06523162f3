using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Library
{
    /// <summary>
    /// Expand the parameters defined in library to ILibraryParameterInfo array
    /// </summary>
    public static class LibraryParameterInfoExpander
    {
        /// <summary>
        /// Delegate for creating a TypeTemplateParameterInfo
        /// </summary>
        /// <param name="currentParameter">current parameter</param>
        /// <param name="operandType">ISplSwType for the type</param>
        /// <returns>ILibraryParameterInfo</returns>
        public delegate ILibraryParameterInfo CreateTypeTemplateParameterInfo
        (
            ILibraryParameterInfo currentParameter, ISplSwType operandType
        );

        /// <summary>
        /// Onject Creator for createing a <see cref="ILibraryParameterInfo"/> object
        /// </summary>
        /// <param name="currentParameter">The ParameterInfo</param>
        /// <param name="parameterName">The parameter name</param>
        /// <returns>ParameterInfo</returns>
        public delegate ILibraryParameterInfo CreateCardinalityParameterInfo
        (
            ILibraryParameterInfo currentParameter, string parameterName
        );

        /// <summary>
        /// Expand cardinality in LibraryParameterInfo to normal ILibraryParameterInfo array
        /// </summary>
        /// <param name="createTypeTemplateParameterInfo">Object creator for Parameters with a Type Template</param>
        /// <param name="createCardinalityParameterInfo">Object creator <see cref="ILibraryParameterInfo"/> objects with cardinality</param>
        /// <param name="libraryParameterInfos">contains the definition of all parameters in library</param>
        /// <param name="templateParameter">The TemplateParameters collection</param>
        /// <param name="paramName">Array of active type templates</param>
        /// <param name="paramType">Array of active type template types</param>
        /// <param name="cardinalityName">Array of active cardinalities</param>
        /// <param name="cardinalityValue">Array of active cardinalities values</param>
        /// <returns>ILibraryParameterInfo array</returns>
        public static ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand(
            CreateTypeTemplateParameterInfo createTypeTemplateParameterInfo,
            CreateCardinalityParameterInfo createCardinalityParameterInfo,
            ILibraryParameterInfo[] libraryParameterInfos,
            TemplateParameter[] templateParameter,
            string[] paramName,
            ISplSwType[] paramType,
            string[] cardinalityName,
            int[] cardinalityValue)
        {
            int prefix;
            string suffix;
            List<ILibraryParameterInfo> newInfos;
            Dictionary<string, ISplSwType> templateNameMap;
            Dictionary<string, int> cardinalityNameMap;

            // Null or empty input returns null rather than an empty array. Mismatched or
            // unresolved inputs below also return null.
            if (libraryParameterInfos == null || libraryParameterInfos.Length == 0)
            {
                return null;
            }

            // Null arrays are treated as empty, so only the length checks below decide whether the
            // input is valid.
            paramName ??= new string[0];
            paramType ??= new ISplSwType[0];
            cardinalityName ??= new string[0];
            cardinalityValue ??= new int[0];

            if (paramName.Length != paramType.Length)
            {
                return null;
            }

            if (cardinalityName.Length != cardinalityValue.Length)
            {
                return null;
            }

            var templateParameterCount = 0;
            if (templateParameter != null)
            {
                // Every template parameter except those of type template_type needs an entry in
                // either the name arrays or the cardinality arrays. The total count must match
                // exactly.
                foreach (var templarePara in templateParameter)
                {
                    if (templarePara.Type != TemplateType.template_type)
                    {
                        ++templateParameterCount;
                    }
                }
            }

            if ((paramName.Length + cardinalityName.Length) != templateParameterCount)
            {
                return null;
            }

            newInfos = new List<ILibraryParameterInfo>();
            templateNameMap = new Dictionary<string, ISplSwType>();
            cardinalityNameMap = new Dictionary<string, int>();

            for (var templateIndex = 0; templateIndex < paramName.Length; ++templateIndex)
            {
                // Dictionary.Add throws on a repeated name, so duplicate template or cardinality
                // names raise an exception instead of returning null.
                templateNameMap.Add(paramName[templateIndex], paramType[templateIndex]);
            }

            for (var templateIndex = 0; templateIndex < cardinalityName.Length; ++templateIndex)
            {
                cardinalityNameMap.Add(cardinalityName[templateIndex], cardinalityValue[templateIndex]);
            }

            foreach (ILibraryParameterInfo infoLocal in libraryParameterInfos)
            {
                ILibraryParameterInfo info = infoLocal;
                // Null entries are skipped without producing any output.
                if (info == null)
                {
                    continue;
                }

                if (!string.IsNullOrEmpty(info.TemplateReferenceType))
                {
                    // that parameter has template expanded.
                    if (!templateNameMap.TryGetValue(info.TemplateReferenceType, out var templateType))
                    {
                        // A type reference missing from the active templates makes the whole
                        // expansion fail.
                        return null;
                    }

                    // The delegates are checked only when they are needed, so a null delegate is
                    // accepted as long as no parameter requires it.
                    if (createTypeTemplateParameterInfo == null)
                    {
                        throw new ArgumentNullException(nameof(createTypeTemplateParameterInfo));
                    }

                    info = createTypeTemplateParameterInfo(info, templateType);
                }

                // After the type substitution, a parameter can still be expanded by cardinality.
                if (string.IsNullOrEmpty(info.TemplateReferenceCardinality))
                {
                    newInfos.Add(info);
                    continue;
                }

                // that parameter is cardinality parameter
                var ok = cardinalityNameMap.TryGetValue(info.TemplateReferenceCardinality, out var cardinality);
                if (!ok)
                {
                    // That means that cardinality is not in group info.
                    // In this case, cardinality = 1, and the cardinality must be a BoolVAR.
                    cardinality = 1;
                }

                // Splits the name into its text part and its starting index. The local variable
                // names are swapped here: prefix holds the number and suffix holds the text.
                PLCLibraryUtilities.GetStartIndex(info.Name, out var prefixLocal, out prefix);
                suffix = prefixLocal;

                // Produces cardinality names counting up from the parsed start index. For example,
                // "In1" with cardinality 3 gives In1, In2 and In3. A cardinality of 1 keeps the
                // original name, and a cardinality of 0 or less produces nothing.
                for (int index = prefix; index < cardinality + prefix; ++index)
                {
                    var name = cardinality == 1 ? info.Name : suffix + index;

                    if (createCardinalityParameterInfo == null)
                    {
                        throw new ArgumentNullException(nameof(createCardinalityParameterInfo));
                    }

                    var newInfo = createCardinalityParameterInfo(info, name);
                    newInfos.Add(newInfo);
                }
            }

            return newInfos.ToArray();
        }
    }
}
