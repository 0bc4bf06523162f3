/*
 * Extension methods that read template cardinalities and EN/ENO settings from an instruction.
 * GetTypeOfCodeGeneration2 first asks the instruction usage at a net and element location for its
 * code generation type. It then checks every cardinality template parameter against the value
 * stored for that usage, and against any fixed cardinality from GetTemplateCardinality2. If any
 * check fails, the result drops to None. The two Try methods only report a value when IdentState
 * has a bit of AvailableIdentStateMask set.
 */
using System.Collections.Generic;
using IdentDOLExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal;
using IdentDOLInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal;
using TypesDOLExternal = Siemens.Welrator.Lang.Types.DOLExternal;

#pragma warning disable 1591
#pragma warning disable 6054
#pragma warning disable 6055
#pragma warning disable 6058
#pragma warning disable 6059
#pragma warning disable 6062
#pragma warning disable 6063
#pragma warning disable 6250
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    using PLInterface = Siemens.Welrator.PlcLanguages.PLInterface;
    internal static class InstructionExtension
    {
        private const long AvailableIdentStateMask = 0x1000001L;

        /// <summary>
        /// Collects the cardinality-type parameters declared by the instruction, in declaration
        /// order.
        /// </summary>
        private static IList<IdentDOLExternal.Ident.TemplateParameter> GetTemplateCardinalityParameters(IdentDOLExternal.Ident.IInstruction instruction)
        {
            List<IdentDOLExternal.Ident.TemplateParameter> parameters = new List<IdentDOLExternal.Ident.TemplateParameter>();
            for (int i = 0; i < instruction.TemplateParameterInfo.Length; i++)
            {
                IdentDOLExternal.Ident.TemplateParameter parameter = instruction.TemplateParameterInfo[i];
                if (parameter.Type == IdentDOLExternal.Ident.TemplateType.Cardinality)
                {
                    parameters.Add(parameter);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Builds a name-to-integer map of the cardinality values stored for the usage at
        /// netId/uId.
        /// </summary>
        private static IDictionary<string, int> GetTemplateCardinalityValues(IdentDOLExternal.Ident.IInstruction instruction, int netId, int uId)
        {
            Dictionary<string, int> values = new Dictionary<string, int>();
            // A missing usage yields null here, which leaves the dictionary empty.
            IList<IdentDOLExternal.Ident.TemplateValue> templateValues = instruction.GetInstructionUsageForLocation(netId, uId)?.TemplateValueHandler.GetTemplateValues();
            if (templateValues != null)
            {
                foreach (IdentDOLExternal.Ident.TemplateValue templateValue in templateValues)
                {
                    int cardinality;
                    // Values that don't parse as integers are skipped. A repeated name makes
                    // Dictionary.Add throw ArgumentException.
                    if (templateValue.Type == IdentDOLExternal.Ident.TemplateType.Cardinality && int.TryParse(templateValue.Value, out cardinality))
                    {
                        values.Add(templateValue.Name, cardinality);
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Returns -1 when the name is null or whitespace. Otherwise it returns the library's fixed
        /// cardinality, where -1 means "not fixed".
        /// </summary>
        public static int GetTemplateCardinality2(this IdentDOLExternal.Ident.IInstruction instruction, string templateCardinalityName, string typeOfCompiler)
        {
            if (instruction == null)
            {
                throw new System.ArgumentNullException("instruction");
            }
            int cardinality = -1;
            if (!string.IsNullOrWhiteSpace(templateCardinalityName))
            {
                if (instruction.TemplateParameterInfo != null)
                {
                    foreach (IdentDOLExternal.Ident.TemplateParameter parameter in instruction.TemplateParameterInfo)
                    {
                        if (parameter.Type == IdentDOLExternal.Ident.TemplateType.Cardinality && string.Equals(parameter.Name, templateCardinalityName, System.StringComparison.Ordinal))
                        {
                            // The range must exclude -1, or a fixed -1 could not be told apart
                            // from "not fixed". With Min 0 and Max 8 the loop stops. With Min -2
                            // and Max 5 it throws.
                            if (parameter.Min > -1 || parameter.Max < -1)
                            {
                                break;
                            }
                            throw new NetException("-1 is in the valid range of this template cardinality, so this method can not give proper results!");
                        }
                    }
                }
                // Extra type and name lists are passed as null, so only the parameter name and
                // compiler type select the result.
                cardinality = ((IdentDOLInternal.Ident.IInstructionInternal)instruction).LibraryElementServices.GetTemplateCardinality(templateCardinalityName, (IList<string>)null, (IList<TypesDOLExternal.TypeSystem.ISplSwType>)null, (IList<string>)null, (IList<string>)null, typeOfCompiler);
            }
            return cardinality;
        }

        public static PLInterface.TypeOfCodeGeneration GetTypeOfCodeGeneration2(this IdentDOLExternal.Ident.IInstruction instruction, int netId, int uId, string typeOfCompiler)
        {
            if (instruction == null)
            {
                throw new System.ArgumentNullException("instruction");
            }
            // No usage at this location, or no implementation result, yields None.
            PLInterface.TypeOfCodeGeneration typeOfCodeGeneration = instruction.GetInstructionUsageForLocation(netId, uId)?.InstructionImplementation.GetTypeOfCodeGeneration(typeOfCompiler) ?? PLInterface.TypeOfCodeGeneration.None;
            if (typeOfCodeGeneration != PLInterface.TypeOfCodeGeneration.None)
            {
                IDictionary<string, int> values = GetTemplateCardinalityValues(instruction, netId, uId);
                IList<IdentDOLExternal.Ident.TemplateParameter> parameters = GetTemplateCardinalityParameters(instruction);
                // Equal counts are needed. For example, two declared cardinality parameters with
                // only one parsed value give None.
                if (parameters.Count != values.Count)
                {
                    typeOfCodeGeneration = PLInterface.TypeOfCodeGeneration.None;
                }
                else
                {
                    foreach (IdentDOLExternal.Ident.TemplateParameter parameter in parameters)
                    {
                        int fixedCardinality = GetTemplateCardinality2(instruction, parameter.Name, typeOfCompiler);
                        int value;
                        // A missing value sets None but keeps looping; later parameters can't
                        // restore the result, because nothing sets it back.
                        if (!values.TryGetValue(parameter.Name, out value))
                        {
                            typeOfCodeGeneration = PLInterface.TypeOfCodeGeneration.None;
                        }
                        else if ((fixedCardinality != -1 && value != fixedCardinality) || value < parameter.Min || value > parameter.Max || parameter.Min > parameter.Max)
                        {
                            typeOfCodeGeneration = PLInterface.TypeOfCodeGeneration.None;
                            break;
                        }
                    }
                }
            }
            return typeOfCodeGeneration;
        }

        /// <summary>
        /// enEno defaults to true when the state bits are not set; the return value tells whether
        /// it came from the library.
        /// </summary>
        public static bool TryGetEnEno(this IdentDOLExternal.Ident.IInstruction instruction, out bool enEno)
        {
            if (instruction == null)
            {
                throw new System.ArgumentNullException("instruction");
            }
            enEno = true;
            bool found = false;
            if (((long)instruction.IdentState & AvailableIdentStateMask) != 0L)
            {
                found = true;
                enEno = instruction.LibraryElementServices.EnEno;
            }
            return found;
        }

        /// <summary>
        /// Needs the internal instruction interface as well as the state bits; otherwise it reports
        /// false and leaves the out value false.
        /// </summary>
        public static bool TryGetEnoIsDeactivateable(this IdentDOLExternal.Ident.IInstruction instruction, out bool enoIsDeactivateable)
        {
            if (instruction == null)
            {
                throw new System.ArgumentNullException("instruction");
            }
            enoIsDeactivateable = false;
            bool found = false;
            if (instruction is IdentDOLInternal.Ident.IInstructionInternal && ((long)instruction.IdentState & AvailableIdentStateMask) != 0L)
            {
                found = true;
                enoIsDeactivateable = ((IdentDOLInternal.Ident.IInstructionInternal)instruction).LibraryElementServices.EnoIsDeactivateable;
            }
            return found;
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 6054
#pragma warning restore 6055
#pragma warning restore 6058
#pragma warning restore 6059
#pragma warning restore 6062
#pragma warning restore 6063
#pragma warning restore 6250
