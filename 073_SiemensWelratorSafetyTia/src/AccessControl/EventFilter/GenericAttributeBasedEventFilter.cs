/*
 * Declares a fixed list of attribute names whose changes go to the core object evaluator under the
 * NegativeMatch rule type. FilterPredicate returns true for every call, so the filter is always
 * relevant and each event reaches CheckForMatches. That method null-checks its arguments. It then
 * passes the filter's own name, its rule type and the static criteria to
 * CriteriaBasedCoreObjectEventFilterEvaluator from the context, and returns whatever the evaluator
 * decides.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.Common.EventHandling;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

namespace Siemens.Welrator.Safety.Tia.AccessControl.EventFilter
{
    internal class GenericAttributeBasedEventFilter : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        /// <summary>
        /// Built once for the type and shared by all instances. Each tuple pairs a first string,
        /// either string.Empty or a type's simple name, with an attribute name. typeof(...).Name
        /// drops the namespace and nameof gives the bare member name, so the
        /// ITimestampData.Modified entry becomes ("ITimestampData", "Modified"). Because those
        /// entries use typeof and nameof, they follow renames of the model types. Adding or
        /// removing a filtered attribute means editing this array only.
        /// </summary>
        private static readonly AttributeFullNameEventFilterCriteria s_EventFilterCriteriaAttributes =
            new AttributeFullNameEventFilterCriteria(
    new Tuple<string, string>[]
    {
        new Tuple<string, string>(string.Empty, "LastModifiedBy"),
        new Tuple<string, string>(string.Empty, "ModifiedTime"),
        new Tuple<string, string>(string.Empty, "DataStore"),
        new Tuple<string, string>(string.Empty, "ValidState"),
        new Tuple<string, string>(string.Empty, "DataVersion"),
        new Tuple<string, string>(string.Empty, "MaxUsedLidForRange"),
        new Tuple<string, string>(string.Empty, "SysDiagLastCompileTime"),
        new Tuple<string, string>(typeof(IFailsafeInfo).Name, "SafetyTagDataTypeErrorReason"),
        new Tuple<string, string>(string.Empty, "SerialNumbers_0"),
        new Tuple<string, string>(string.Empty, "SerialNumbers_1"),
        new Tuple<string, string>(string.Empty, "DownloadHistory"),
        new Tuple<string, string>(string.Empty, "DownloadTime"),
        new Tuple<string, string>(string.Empty, "Level"),
        new Tuple<string, string>(string.Empty, "SeqNo"),
        new Tuple<string, string>(string.Empty, "SeqIndex"),
        new Tuple<string, string>(string.Empty, "RenameBlockingIdents"),
        new Tuple<string, string>(string.Empty, "Failsafe_SafetyHardwareSignatureExpected"),
        new Tuple<string, string>(string.Empty, "Failsafe_F_FunctionalHardwareSignatureExpected"),

        new Tuple<string, string>(typeof(ITagService).Name, "InputLoadRelevantModifiedTime"),
        new Tuple<string, string>(typeof(ITagService).Name, "OutputLoadRelevantModifiedTime"),
        new Tuple<string, string>(typeof(ITagService).Name, "MarkerLoadRelevantModifiedTime"),
        new Tuple<string, string>(typeof(ITagService).Name, "TimerLoadRelevantModifiedTime"),
        new Tuple<string, string>(typeof(ITagService).Name, "CounterLoadRelevantModifiedTime"),
        new Tuple<string, string>(typeof(ITagService).Name, "ConstantLoadRelevantModifiedTime"),

        new Tuple<string, string>(typeof(ITimestampData).Name, nameof(ITimestampData.Modified)),
        new Tuple<string, string>(typeof(ITimestampData).Name, nameof(ITimestampData.LoadRelevantModified)),
        new Tuple<string, string>(typeof(IGeneralBlockSourceData).Name, nameof(IGeneralBlockSourceData.CompileArtifacts)),
        new Tuple<string, string>(typeof(IGeneralBlockSourceData).Name, nameof(IGeneralBlockSourceData.XRefChangeCounter)),
        new Tuple<string, string>(typeof(IExpandoInformationData).Name, nameof(IExpandoInformationData.LoadMemorySize)),
        new Tuple<string, string>(typeof(IExpandoInformationData).Name, nameof(IExpandoInformationData.LastInterfaceModified)),
        new Tuple<string, string>(typeof(IExpandoInformationData).Name, nameof(IExpandoInformationData.PreviousBlockNumber)),
        new Tuple<string, string>(typeof(IExpandoInformationData).Name, nameof(IExpandoInformationData.PreferablyRenumbered)),
        new Tuple<string, string>(typeof(IExpandoInformationData).Name, nameof(IExpandoInformationData.BlockLanguageLevel)),
        new Tuple<string, string>(typeof(IExpandoInformationData).Name, nameof(IExpandoInformationData.IdentESLength)),

        new Tuple<string, string>(typeof(IUnitElementAttributes).Name, nameof(IUnitElementAttributes.BelongsToUnit))

    });

        /// <summary>
        /// The base class receives NegativeMatch here, and CheckForMatches reads it back through
        /// FilterRuleType when it calls the evaluator.
        /// </summary>
        public GenericAttributeBasedEventFilter() : base(FilterRuleType.NegativeMatch)
        {
        }

        /// <summary>
        /// Ignores both arguments, null ones included, and never throws, so unlike CheckForMatches
        /// it performs no argument checks.
        /// </summary>
        protected override bool FilterPredicate(IEventFilterContext eventContext,
                                                IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            return true;
        }

        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // FilterName and FilterRuleType come from the base class. The evaluator receives the
            // event args together with the criteria, so the matching logic itself lives in the
            // evaluator rather than in this class.
            return eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType, eventArgs,
                                                                                              s_EventFilterCriteriaAttributes);
        }
    }
}
