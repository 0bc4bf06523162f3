/*
 * Answers the lean business-logic method that asks for compare menu IDs. Two menu IDs, for
 * parameterization and commissioning, are read from the provider context. Each is resolved through
 * the module's attributes to an editor ID and a label, and the four results are written back into
 * the method arguments. The method's return value tells whether both menu IDs were found in the
 * context.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Browsing;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Compare
{
    internal class DetailedCompareLeanMethodProvider : DlcBase, ILeanMethodProvider
    {
        /// <summary>
        /// Argument keys under which the results are written into methodData.Arguments come from
        /// shared constants, so the callers and this provider use the same names.
        /// </summary>
        private static readonly string ParametersIdArgument = PublicConstants.s_GetCompareMenuIdsArgumentNameParametersId;

        private static readonly string CommissioningIdArgument = PublicConstants.s_GetCompareMenuIdsArgumentNameCommissioningId;

        private static readonly string ParametersTitleArgument = PublicConstants.s_GetCompareMenuIdsArgumentNameParametersTitle;

        private static readonly string CommissioningTitleArgument = PublicConstants.s_GetCompareMenuIdsArgumentNameCommissioningTitle;

        /// <summary>
        /// These two names are looked up in the provider context, not in methodData.
        /// </summary>
        private static readonly string GetMenuIdMethodParametersArgument = "ParameterizationPropertyViewMenuId";

        private static readonly string GetMenuIdMethodCommissioningArgument = "CommissioningPropertyViewMenuId";

        /// <summary>
        /// Returns a fresh instance of the DetailedCompareLeanMethodProvider
        /// </summary>
        /// <param name="workingContext">The working context of the cloned object.</param>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            return new DetailedCompareLeanMethodProvider();
        }

        public bool TryExecute(ILeanProviderContext context, IMethodData methodData)
        {
            // False is returned for a null context or method data, or for any other method name.
            // For the compare-menu method it is always true, because GetDetailedCompareEditorId
            // returns true.
            return ((object)context != null && (object)methodData != null) ? methodData.Name.Equals(PublicConstants.s_LeanBLMethodGetCompareMenuIds) && GetDetailedCompareEditorId(context, methodData) : false;
        }

        /// <summary>
        /// Both lookups run even when the first argument is missing, and all four result arguments
        /// are always written. Only ReturnValue shows whether both TryGetArgument calls succeeded,
        /// since &amp;= keeps false once a lookup fails.
        /// </summary>
        private bool GetDetailedCompareEditorId(ILeanProviderContext context, IMethodData methodData)
        {
            bool isValid = true;
            IConfigBase module = methodData.ConfigObject;
            string menuId = string.Empty;
            isValid &= context.TryGetArgument(GetMenuIdMethodParametersArgument, out menuId);
            string parametersTitle = string.Empty;
            methodData.Arguments[ParametersIdArgument] = ExtractEditorId(module, menuId, out parametersTitle);
            methodData.Arguments[ParametersTitleArgument] = parametersTitle;
            // menuId is reset before the second lookup, so the commissioning step starts from an
            // empty string and not from the parameters ID.
            menuId = string.Empty;
            isValid &= context.TryGetArgument(GetMenuIdMethodCommissioningArgument, out menuId);
            string comissioningTitle = string.Empty;
            methodData.Arguments[CommissioningIdArgument] = ExtractEditorId(module, menuId, out comissioningTitle);
            methodData.Arguments[CommissioningTitleArgument] = comissioningTitle;
            methodData.ReturnValue = isValid;
            return true;
        }

        /// <summary>
        /// Example: rootId "P1" reads the composite attribute "Xdd:P1/ITEMS"; its first child's
        /// name becomes the editor ID. When the attribute is missing or has no children, both the
        /// ID and the label stay empty strings. The module must implement IConfigObject, or the
        /// cast throws InvalidCastException.
        /// </summary>
        private string ExtractEditorId(IConfigBase module, string rootId, out string label)
        {
            string editorId = string.Empty;
            label = string.Empty;
            ICompositeAttribute attrItem = ((IConfigObject)module).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:" + rootId + "/ITEMS", new AttributeAccessCode(), null);
            if (attrItem != null)
            {
                ICompositeAttribute[] items = attrItem.Children.ToArray();
                if (items.Count() != 0)
                {
                    editorId = items.First().Name;
                    // Only the first child of the first item is searched for a LABEL entry.
                    // No label is taken when that child has no entry named LABEL.
                    ICompositeAttribute itemChild = items[0].Children?.FirstOrDefault();
                    label = itemChild?.Children?.Where((ICompositeAttribute x) => x.Name.Equals("LABEL")).FirstOrDefault()?.Value;
                }
            }
            return editorId;
        }
    }
}
