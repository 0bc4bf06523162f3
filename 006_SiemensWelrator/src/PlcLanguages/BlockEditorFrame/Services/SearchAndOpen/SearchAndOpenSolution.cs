/*
 * Presents one search-and-open hit in the completion list and reads every shown value from the
 * wrapped access object on demand. Column values are registered as lazy adapters. Matches and
 * MatchesWithContains decide whether the hit fits the typed text; the provider falls back to the
 * second as a looser pass when no row passes the first. Both parse the input again on every call
 * and choose their namespace filter by the browsable's type name.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchAndOpen
{
    using System.Drawing;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;

    internal class SearchAndOpenSolution : AutoCompleteSolutionBase
    {
        private readonly ISearchAndOpenAccess m_Access;

        /// <summary>
        /// Column key shared with the provider's display info, where it names the namespace column.
        /// </summary>
        public const string NamespaceColumn = "Namespace";

        public SearchAndOpenSolution(ISearchAndOpenAccess access) : base(FinishingBehaviour.Adopt)
        {
            this.m_Access = access;
        }

        public IBrowsable GetBrowsable()
        {
            return this.m_Access.Object;
        }

        protected override void AddPropertyAdapters(BlockEditorSolutionPropertyContainer container)
        {
            // Each adapter holds a lambda, so the access object is read when a column is shown,
            // not when the solution is built.
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<Image>(SearchAndOpenSolution.IconColumn, () => this.Icon));
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(SearchAndOpenSolution.NameColumn, () => this.Name));
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(SearchAndOpenSolution.NamespaceColumn, () => this.Namespace));
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(SearchAndOpenSolution.InfoColumn, () => this.Info));
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(SearchAndOpenSolution.ExtraColumn, () => this.Extra));
            container.Add(new LazyBlockEditorSolutionPropertyAdapter<string>(SearchAndOpenSolution.CommentColumn, () => this.Comment));
        }

        public override string Name => this.m_Access.Name;

        public string Namespace => this.m_Access.Namespace;

        /// <summary>
        /// The Extra column shows the absolute address, and the Info column shows the path.
        /// </summary>
        public override string Extra => this.m_Access.AbsoluteAddress;

        public override string Info => this.m_Access.Path;

        public override Image Icon => this.m_Access.Icon;

        public override string Value => this.Name;

        /// <summary>
        /// Determine if object matches the user input.
        /// 1. filtering on address
        /// 2. startswith-filtering on block name
        /// 3. startswith-filtering of block namespace, or of udt namespace for udts.
        /// </summary>
        /// <param name="input">User input.</param>
        /// <returns>Returns true if object is a match.</returns>
        public override bool Matches(string input)
        {
            // Parse trims leading and trailing double quotes, so a name typed inside quotes
            // filters the same as the bare name.
            var searchAndOpenInput = SearchAndOpenInput.Parse(input);
            var matchesAddress = SearchAndOpenContributor.CreateAddressFilter(searchAndOpenInput);
            var matchesName = SearchAndOpenContributor.CreateStartWithNameFilter(searchAndOpenInput);
            var matchesNamespace = SearchAndOpenContributor.CreateStartWithBlockNamespaceFilter(searchAndOpenInput);
            var typeInfo = this.m_Access.Object.GetBrowsableType();
            // A type name that starts with either user-type full name gets the user-data-type
            // namespace filter in place of the block namespace filter; every other type keeps the
            // block namespace filter.
            if (typeInfo.TypeName.StartsWith(UserTypeData.FullName) || typeInfo.TypeName.StartsWith(OnlineUserTypeData.FullName))
            {
                matchesNamespace = SearchAndOpenContributor.CreateStartWithUserDataTypeNamespaceFilter(searchAndOpenInput);
            }

            // The three filters are joined with the filter type's || operator and applied once to
            // the browsable object.
            return (matchesAddress || matchesName || matchesNamespace).Matches(this.m_Access.Object);
        }

        /// <summary>
        /// Determine if object contains the user input.
        /// 1. contains-filtering on block name
        /// 2. contains-filtering of block namespace, or of udt namespace for udts.
        /// </summary>
        /// <param name="input">User input.</param>
        /// <returns>Returns true if object is a match.</returns>
        public bool MatchesWithContains(string input)
        {
            // Built like Matches but with no address filter, so only the name and namespace
            // filters take part in this pass.
            var searchAndOpenInput = SearchAndOpenInput.Parse(input);
            var containsName = SearchAndOpenContributor.CreateContainsNameFilter(searchAndOpenInput);
            var containsNamespace = SearchAndOpenContributor.CreateContainsBlockNamespaceFilter(searchAndOpenInput);
            var typeInfo = this.m_Access.Object.GetBrowsableType();
            if (typeInfo.TypeName.StartsWith(UserTypeData.FullName) || typeInfo.TypeName.StartsWith(OnlineUserTypeData.FullName))
            {
                containsNamespace = SearchAndOpenContributor.CreateContainsUserDataTypeNamespaceFilter(searchAndOpenInput);
            }

            return (containsName || containsNamespace).Matches(this.m_Access.Object);
        }
    }
}
