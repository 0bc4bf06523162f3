/*
 * Looks up the data type conditions for one parameter of an instruction at a given network id and
 * uId. The instruction usage recorded for that location supplies the template parameter lists and
 * a selector string. These values and the parameter name are passed to the instruction's library
 * element services. If no usage exists for the location, an empty list is returned.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities
{
    public static class InstructionInternalExtensions
    {
        [SuppressMessage("ReSharper", "UnusedMember.Global")]
        [SuppressMessage("Microsoft.Design", "CA1062", Justification = "If the ident is null an NRE is thrown since we are accessing a property of instruction.")]
        public static IList<DataTypeConditions> GetDataTypeConditions(this IInstructionInternal ident,
            int netId, int uId, string paramNameToLookup)
        {
            /// The LocationInNetwork of the instruction itself cannot be used ant more, because it can be replaced by an instruction usage because of instruction change tracking!
            IInstructionUsage usage = ident.GetInstructionUsageForLocation(netId, uId);
            if (usage == null)
                return new List<DataTypeConditions>();
            // The data type names and values and the operation names and values all come from this
            // one template parameter object and are passed as four separate lists.
            ITemplateParameterLists templParamLists = usage.InstructionImplementation.GetTemplateParameterForCodeBlockRetrieval();
            string ixrorio = usage.PrivateCompilerSelector.GetPrivateCompilerSelector();
            return ident.LibraryElementServices.GetDataTypeConditions(
                templParamLists.DataTypeNames, templParamLists.DataTypeValues,
                templParamLists.OperationNames, templParamLists.OperationValues, ixrorio, paramNameToLookup);
        }
    }
}
