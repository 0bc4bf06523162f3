/*
 * Base for rules that flag optional parameters whose values collide. Check walks each parameter
 * type a subclass lists and keeps the parameters whose value is of type T. It groups them by that
 * value and reports every member of any group with more than one entry. Parameters wired with an
 * ident instead of a T value can also be grouped by that ident and reported, if a subclass allows
 * it and confirms the wiring. Subclasses supply the types, message and severity, and their hooks
 * read the Context set at the start of each call.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal abstract class  CheckOptionalParametersUniqueBase<T>: ISemanticRule
    {
        /// <summary>
        /// Replaced with a new list on every Check call, so a later run does not change a list
        /// returned earlier.
        /// </summary>
        private List<IFeedbackEntry> m_Result;

        protected abstract IEnumerable<OptionalParameterType> OptionalParameterTypesToCheck { get; }
        protected abstract FeedbackMessage FeedbackMessage { get; }
        protected abstract Automation.CommonServices.MessageClass MessageClass { get; }

        /// <summary>
        ///     Gets or sets Version Service
        /// </summary>
        public ILibraryDisplayVersionSerivce DisplayVersionService { get; set; }

        /// <summary>
        /// Set at the start of Check so that overridden hooks can reach the analyzer and CPU during
        /// that call.
        /// </summary>
        protected ISemanticContext Context { get;  private set; }

        protected CheckOptionalParametersUniqueBase(ILibraryDisplayVersionSerivce displayVersionService)
        {
            DisplayVersionService = displayVersionService;
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            m_Result = new List<IFeedbackEntry>();
            Context = context;

            foreach (OptionalParameterType parametertype in OptionalParameterTypesToCheck)
            {
                // Every member of a duplicate group is reported, not just the extras: values 5, 5
                // and 7 give two entries, one for each 5, and none for 7. The dictionary step
                // keeps the keys the grouping already made unique, then flattens back to the
                // parameters.
                foreach (var optionalParameter in Context.Analyzer.GetListOfOptionalParameters(parametertype)
                                                         .Where(t => IsExpectedTypeOfOptionalParameter(t) && HasParameterToBeCheckedForUniqueness(t))
                                                         .GroupBy(GetGroupByValue)
                                                         .Where(g => g.Count() > 1)
                                                         .ToDictionary(k => k.Key, x => (from o in x select o))
                                                         .SelectMany(t => t.Value))
                {
                    CreateFeedbackEntry(optionalParameter);
                }

                // The base returns false, so wired idents are examined only when a subclass allows
                // it for this parameter type.
                if( UsingOfDynamicWiringIsAllowed(parametertype))
                {
                    foreach (var dynpar in Context.Analyzer.GetListOfOptionalParameters(parametertype)
                                               .Where(t => !IsExpectedTypeOfOptionalParameter(t))
                                               .GroupBy(GetGroupByIdent)
                                               .Where(g => g.Count() > 1)
                                               .ToDictionary(k => k.Key, x => (from o in x select o))
                                               .SelectMany(t => t.Value))
                    {
                        // Also false in the base. Grouping by ident finds the duplicates, and this
                        // hook decides which of them are reported.
                        if (IsCorrectTypeWired(dynpar))
                        {
                            CreateFeedbackEntry(dynpar);
                        }
                    }
                }
            }

            return m_Result;
        }

        protected virtual bool HasParameterToBeCheckedForUniqueness(IOptionalParameter optionalParameter)
        {
            // Always to be checked
            return true;
        }
        protected virtual bool UsingOfDynamicWiringIsAllowed(OptionalParameterType parametertype)
        {
            return false;
        }
        protected virtual bool IsCorrectTypeWired(IOptionalParameter optionalParameter)
        {
            return false;
        }
        protected virtual bool IsExpectedTypeOfOptionalParameter(IOptionalParameter optionalParameter)
        {
            return optionalParameter.ParameterValueIsOfType<T>();
        }
        protected virtual T GetGroupByValue(IOptionalParameter optionalParameter)
        {
            return optionalParameter.GetParameterValue<T>();
        }
        protected IIdentWrapper GetGroupByIdent(IOptionalParameter optionalParameter)
        {
            return optionalParameter.GetParameterValue<IIdentWrapper>();
        }

        /// <summary>
        /// The first placeholder is the member name that the value-type map gives for the parameter
        /// type, and the second is the parameter's display value. Overrides change what the message
        /// receives.
        /// </summary>
        protected virtual IEnumerable<object> GetMessageParameters(IOptionalParameter optionalParameter)
        {
            yield return OptionalParameterValueTypeMap.GetMemberNameOf(optionalParameter.ParameterType);
            yield return optionalParameter.DisplayValue;
        }

        private void CreateFeedbackEntry(IOptionalParameter optionalParameter)
        {
            // The location nests a usage block section for the parameter's runtime group inside a
            // network section. The cast of ParentBlock to IFBlock must succeed, or this throws.
            var entry = FeedbackEntryFactory.CreateFeedbackEntry(
                FeedbackEntryFactory.CreateNetworkSection(optionalParameter.NetworkIdOfUsage, (IFBlock)optionalParameter.ParentBlock, FeedbackEntryFactory.CreateBlockSection(FeedbackType.Usage, optionalParameter.ParentBlock, optionalParameter.UsedInRuntimegroup)), 
                MessageClass,
                FeedbackMessage,
                Context.CurrentCpu,
                FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(optionalParameter.ParentBlock, optionalParameter.NetworkIdOfUsage),
                GetMessageParameters(optionalParameter).ToArray());
            m_Result.Add(entry);
        }
    }
}
