/*
 * Resolves placeholders in a field name by calling a per-ParameterType supplier gathered from all
 * plain system signature extensions, and ranks a diverse channel among its module's channels of
 * the same direction. Each supplier returns a value and a flag; a true flag, named Overwrite,
 * makes that value replace the whole field name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.CycleComputation.ExecutionList;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.FOM.SafetyDiversity;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    internal class ParameterResolver : IParameterResolver
    {
        public static bool NoOverwrite = false;
        public static bool Overwrite = true;

        private readonly IDictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>> m_ParameterValueSuppliers =
            new Dictionary<ParameterType, Func<Parameter, IIdentifierContext, Tuple<string, bool>>>();

        public ParameterResolver(IEnumerable<IPlainSystemSignatureExtension> plainSystemSignatureExtensions)
        {
            foreach (IPlainSystemSignatureExtension plainExtension in plainSystemSignatureExtensions)
            {
                foreach (var parameterValueAssociation in plainExtension.GetParameterResolverMappingsPlugin().GetParameterMappingsResolver())
                {
                    // Add throws ArgumentException if two extensions supply a mapping for the same
                    // ParameterType.
                    m_ParameterValueSuppliers.Add(parameterValueAssociation);
                }
            }
        }

        /// <summary>
        /// Resolving of the value of a parameter. It will be substitued for deferable expression.
        /// </summary>
        public string Resolve(string fieldName, List<Parameter> parameters, IIdentifierContext context)
        {
            // A name without a brace is returned untouched, and no supplier is called.
            if (!fieldName.Contains("{"))
            {
                return fieldName;
            }

            IDictionary<int, Tuple<String, bool>> resolvedValues = new Dictionary<int, Tuple<String, bool>>();
            foreach (var parameter in parameters)
            {
                // Two parameters with the same Index make Add throw, and a ParameterType without a
                // supplier throws KeyNotFoundException.
                resolvedValues.Add(parameter.Index, GetParameterValue(parameter, context));
            }

            // Example: "In{0}_{1}" with index 0 giving "3" and index 1 giving "A", both without
            // Overwrite, becomes "In3_A". If any value carries Overwrite, the last such value in
            // enumeration order is returned as it is, unless its string is null, which falls back
            // to substitution.
            return resolvedValues.Values.LastOrDefault(t => t.Item2 == Overwrite)?.Item1 ?? SubstituteParameters(fieldName, resolvedValues);
        }

        private Tuple<string, bool> GetParameterValue(Parameter parameter, IIdentifierContext context)
        {
            return m_ParameterValueSuppliers[parameter.Type](parameter, context);
        }

        private String SubstituteParameters(string fieldName, IDictionary<int, Tuple<String, bool>> parameterValues)
        {
            foreach (var parameterValue in parameterValues)
            {
                fieldName = fieldName.Replace(String.Format("{{{0}}}", parameterValue.Key), parameterValue.Value.Item1);
            }
            return fieldName;
        }

        /// <summary>
        /// Gets the rank of the 'Kanaladreie in meiner Richtung'
        /// </summary>
        /// <param name="diverseFChannel">Channel on which the index shall be retrieved</param>
        /// <returns>rank(index) in the numbering of the channels</returns>
        public static uint GetChannelIndexInMyDirection(IDiverseFChannel diverseFChannel)
        {
            var desiredChannelEnumeration =
                diverseFChannel.DiverseFModule.DiverseFChannels
                .Where(t => t.ChannelIsInput == diverseFChannel.ChannelIsInput)
                .OrderBy(t => t.ChannelNumber)
                .ToList();

            // Example: input channels numbered 4, 1 and 7 sort as 1, 4, 7, so channel 7 gets 2; a
            // channel absent from its module's list gives -1, which the cast turns into
            // uint.MaxValue.
            return (uint) desiredChannelEnumeration.IndexOf(diverseFChannel);
        }
    }
}
