/*
 * Hooks a handler into the config object's multicast method
 * "GetPropertiesForCommonCommandInterface" when the ACF is initialized, and unhooks it on removal.
 * When the method is invoked, the handler accepts only identifiers that occur inside one of two
 * menu identifiers. It then reads the MDD initialization data and turns its "Rows-n;Columns-m"
 * string into a row count and a column count. From these it builds a
 * ChannelsOverviewRootPropertyContainer with the core object, a container factory with a style
 * provider, the adapters of the passed property container and the two counts, and hands it back as
 * the method's return value. InitAcf must run before any call, because the handler and
 * PrepareRemove both use the stored config object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Acf
{
    /// <summary>
    /// This class provides support for channels overview in xdd
    /// </summary>
    [Acf("AcfChannelsOverview", 18, 0, 0, 0)]
    internal class AcfChannelsOverview : AcfSingletonBase
    {
        #region private properties

        /// <summary>
        /// Instance of ConfigObject
        /// </summary>
        private IConfigObject m_ConfigObject;

        /// <summary>
        /// Identifier of the property
        /// </summary>
        const string m_ChannelOverviewDiagnoPropertyIdentifier = "DiagnosticChannelsOverviewMenu";

        const string m_ChannelOverviewParamPropertyIdentifier = "InputParameterChannelsOverviewMenu";

        #endregion

        #region constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">Acf info as xml</param>
        public AcfChannelsOverview(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Init of the ACF
        /// </summary>
        /// <param name="mgr">IAcfManager reference.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // Without a manager, the ACF neither runs the base initialization nor registers the
            // handler.
            if (mgr == null)
            {
                return;
            }
            base.InitAcf(mgr);
            // Stored before registering, because the handler reads the core object through this
            // field every time it runs.
            m_ConfigObject = mgr.ConfigObject;
            m_ConfigObject.BaseActions.RegisterMulticastMethod("GetPropertiesForCommonCommandInterface",
                5000, this.GenericMethod_GetPropertiesForCommonCommandInterface);
        }

        public override void PrepareRemove(IAcfManager acfManager)
        {
            base.PrepareRemove(acfManager);
            // The name, number and delegate match the registration in InitAcf, so the same
            // subscription is removed.
            m_ConfigObject.BaseActions.UnregisterMulticastMethod("GetPropertiesForCommonCommandInterface",
                5000, this.GenericMethod_GetPropertiesForCommonCommandInterface);
        }

        #endregion

        #region private methods

        private void GenericMethod_GetPropertiesForCommonCommandInterface(IMethodData methodData)
        {
            // The as-cast turns a missing or non-string argument into null, which the next check
            // rejects.
            var identifierOfKnowProperty = methodData.Arguments["IdentifierOfProperties"] as string;

            if (identifierOfKnowProperty.IsNullOrEmpty())
            {
                return;
            }

            // This is a substring test on the constants: "Diagnostic", "ChannelsOverviewMenu" or
            // either full identifier all pass. Anything that is not part of one of the two strings
            // returns without a result.
            if (!(m_ChannelOverviewDiagnoPropertyIdentifier.Contains(identifierOfKnowProperty) ||
                m_ChannelOverviewParamPropertyIdentifier.Contains(identifierOfKnowProperty)))
            {
                return;
            }

            var initData = methodData.Arguments["InitializationDataIfMddBased"] as IUserControlInitializationData;
            if (initData == null || initData.PropertyContainer == null)
            {
                // Each early return leaves methodData.ReturnValue untouched by this handler.
                return;
            }

            var coreObject = m_ConfigObject.ConfigObject.CoreObject;

            // The result is "rows,columns", whatever the order of the entries in initData.
            // Input without both entries gives fewer parts, and the indexing
            // below then throws.
            var columnRows = GetRowsColumns(initData.InitData).Split(',');

            // The first number of the pair is the row count and the second is the column count,
            // and they are passed in that order.
            ChannelsOverviewRootPropertyContainer container = new ChannelsOverviewRootPropertyContainer(coreObject, new ChannelsOverviewPropertyContainerFactory(coreObject, new ChannelOverviewAdapterStyleProvider(coreObject)),
             GetPropertyAdapters(initData.PropertyContainer), Convert.ToInt32(columnRows[0]), Convert.ToInt32(columnRows[1]));

            methodData.ReturnValue = container;
        }

        /// <summary>
        /// Adapters are fetched by name in the order of Properties and copied into a list. A null
        /// container gives an empty list.
        /// </summary>
        private static IEnumerable<IPropertyAdapter> GetPropertyAdapters(IPropertyContainer propertyContainer)
        {
            return propertyContainer != null ?
                propertyContainer.Properties.Select(adapter => propertyContainer[adapter]).ToList()
                : new List<IPropertyAdapter>();
        }

        private string GetRowsColumns(string initData)
        {
            var stringBuilder = new StringBuilder();
            if (string.IsNullOrEmpty(initData))
            {
                // With no init data, the overview gets zero rows and zero columns.
                return "0,0";
            }
            foreach (string item in initData.Split(';'))
            {
                // Entries with neither word are skipped, and an entry that holds both words is
                // treated as columns.
                bool isItRows = item.Contains("Rows");
                bool isItColumns = item.Contains("Columns");

                // An entry such as "Columns-4" reduces to "4", and the same applies to
                // "Rows-". Rows always come first.
                if (isItColumns)
                {
                    if (stringBuilder.Length > 0)
                    {
                        stringBuilder.Append(",");
                    }
                    stringBuilder.Append(item.Replace("Columns-", ""));
                }
                else if (isItRows)
                {
                    // The rows value goes to the front, with a comma only if a columns value is
                    // already present. For example, "Columns-4;Rows-3" first yields "4" and then
                    // "3,4".
                    stringBuilder.Insert(0, item.Replace("Rows-", "") + (stringBuilder.Length > 0 ? "," : ""));
                }
            }
            return stringBuilder.ToString();
        }
        #endregion
    }
}
