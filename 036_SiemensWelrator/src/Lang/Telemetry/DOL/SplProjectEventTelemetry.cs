/*
 * Runs when a project is about to close and writes one ProjectClose telemetry event per PLC. Each
 * event counts the PLC's code blocks by block type and programming language. LogProjectInformation
 * queries all S7 controller targets and skips those whose IECPLDisabled expando attribute is true.
 * For each remaining target it runs one prepared value query over the blocks that belong to it,
 * and EvaluateAndAddPlcInfo turns the rows into nested counts. The project telemetry id is stamped
 * on every event, and writing goes through the event source supplied by IServices.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.SWObjectsBelongingToS7ControllerTargetData;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.Lang.Telemetry.DOLInternal.Data;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Common.Expando;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Automation.ProjectManager;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.Lang.Telemetry.DOL
{
    /// <inheritdoc />
    public class SplProjectEventTelemetry : ISplProjectEventTelemetry
    {
        /// <summary>
        /// Selects the block type and block language of every CodeBlockData linked to a target
        /// through SWObjectsBelongingToMe; the USING clauses let the unqualified type names
        /// resolve. EvaluateAndAddPlcInfo reads each row by index: column 0 is the type and column
        /// 1 the language.
        /// </summary>
        private static readonly string s_QueryString =
            $"USING {typeof(CodeBlockData).Namespace} USING {typeof(S7ControllerTargetData).Namespace} " +
            "SELECT block.IGeneralBlockSourceData.BlockType, block.IGeneralBlockSourceData.BlockLanguage FROM " +
            $"OBJECTS(S7ControllerTargetData) target, target->{nameof(IS7ControllerTargetInternalSpecificBlocks.SWObjectsBelongingToMe)}<{nameof(CodeBlockData)}> block";

        /// <summary>
        /// Returns the S7ControllerTargetData objects themselves, one per PLC, which then serve as
        /// starting points for the block query.
        /// </summary>
        private static readonly string s_LookupTargetsQuery = $"USING {typeof(S7ControllerTargetData).Namespace} " +
                                                             $"SELECT OBJECTS FROM {nameof(S7ControllerTargetData)}";

        /// <summary>
        /// The Expando Attribute name for the IECPLDisabled flag.
        /// </summary>
        private const string c_IecplDisabledExpandoAttribute = "IECPLDisabled";

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="SplProjectEventTelemetry"/> is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if active; otherwise, <c>false</c>.
        /// </value>
        public static bool IsEventSourceEnabled { get; set; } = true;

        private IServices Services { get; }

        /// <summary>
        /// SplProjectEventTelemetry
        /// </summary>
        /// <param name="services">IServices</param>
        internal SplProjectEventTelemetry(IServices services)
        {
            Services = services ?? throw new ArgumentNullException(nameof(services));
        }

        /// <summary>
        /// LogProjectInformation
        /// </summary>
        /// <param name="tiaProject">ITiaProject</param>
        public void LogProjectInformation(ITiaProject tiaProject)
        {
            // Both switches are checked before any query runs, so disabled telemetry does no
            // database work.
            if (!IsEventSourceEnabled || !Services.SplEventSource.IsEnabled())
            {
                return;
            }

            if (tiaProject.RootObject is ICoreObject coreObject)
            {
                var coreContext = coreObject.Context;
                // Resolved once per call and shared by every PLC event; the provider returned by
                // Get is used without a null check.
                var projectId = tiaProject.WorkingContext.DlcResolver.Get<IProjectTelemetryIdProvider>().ProjectId;
                // The target collection is disposed after the loop. The block query is created and
                // prepared once and reused for every target.
                using (var targets = coreContext.GetCoreObjectCollection(coreContext.CreateQuery(s_LookupTargetsQuery)))
                {
                    var query = coreContext.CreateQuery(s_QueryString);
                    coreContext.PrepareQuery(query);

                    foreach (ICoreObject target in targets)
                    {
                        if (((ICoreExtensionCoreAttributeFacade)CoreExtensionFacade.Instance).GetExpandoAttribute<bool>(target, c_IecplDisabledExpandoAttribute))
                        {
                            continue;
                        }

                        // PlcInfo is returned without the project id, so the id is set here before
                        // writing.
                        var groupedBlocks = EvaluateAndAddPlcInfo(coreContext, target, query);
                        groupedBlocks.ProjectId = projectId;
                        Services.SplEventSource.WriteTelemetry(SplTelemetryEvents.ProjectClose, groupedBlocks
                            );
                    }
                }
            }
        }

        private static PlcInfo EvaluateAndAddPlcInfo(ICoreContext coreContext, ICoreObject target, IQueryExpression query)
        {
            // A target without IDeviceItemData attributes reports PlcType "Undefined".
            var plcType = target.TryGetAttributeSet<IDeviceItemData>()?.InvariantTypeName ?? "Undefined";
            var result = new PlcInfo
            {
                PlcType = plcType
            };
            var blockTypeInformation = result.BlockTypeInformation;
            
            // The target is the query's only starting object, so the rows cover just this PLC's
            // blocks; the reader is disposed even if reading throws.
            using (var resultReader = coreContext.ExecuteValueQuery(query, new[] {target}, behavior: ReaderBehavior.UseConsistency))
            {
                while (resultReader.Read())
                {
                    var blockType = (BlockClass) resultReader[0];
                    var blockLanguage = (ProgrammingLanguage) resultReader[1];

                    // Builds counts per block type, then per language. For example, rows (FB,
                    // SCL), (FB, SCL), (FC, LAD) give FB with SCL 2 and FC with LAD 1.
                    if (!blockTypeInformation.TryGetValue(blockType, out var dateList))
                    {
                        dateList = new ProgrammingLanguageInfo();
                        blockTypeInformation[blockType] = dateList;
                    }

                    // TryGetValue leaves count at 0 for a language not seen yet, so the
                    // pre-increment stores 1 on first sight.
                    dateList.Languages.TryGetValue(blockLanguage, out var count);
                    dateList.Languages[blockLanguage] = ++count;
                }
            }

            return result;
        }

        /// <summary>
        /// Required services.
        /// </summary>
        internal interface IServices
        {
            /// <summary>
            /// Gets the common telemetry event source.
            /// </summary>
            /// <value>
            /// The common telemetry event source.
            /// </value>
            ICommonSplTelemetryEventSource SplEventSource { get; }
        }
    }
}
