namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System;
    using System.Collections;
    using Siemens.Welrator.Hmi.Utah.Common.Base;

    /// <summary>
    /// Finds the objects of a grid for quick navigation: those of the manager that the grid's
    /// selector chooses and whose navigation column (a name column) starts with the typed text,
    /// case ignored; at most MaxSolutionCount of them.
    /// </summary>
    public class GeneralQuickNavigateSolutionProvider : IQuickNavigateSolutionProvider
    {
        /// <summary>The columns (property names) quick navigation can search in.</summary>
        public static readonly string[] KnownQuickNavigateColumnIdents = new string[] { "Name", "TechnologicalName", "DisplayName" };

        public GeneralQuickNavigateSolutionProvider(IHmiObjects manager, IHmiObjectMemberSelector selector, int maxSolutionCount, string columnIdentifier)
        {
            this.Manager = manager;
            this.Selector = selector;
            this.MaxSolutionCount = maxSolutionCount;
            this.ColumnIdentifier = columnIdentifier;
        }

        public IHmiObjects Manager { get; set; }

        public IHmiObjectMemberSelector Selector { get; set; }

        public string ColumnIdentifier { get; set; }

        public string Pattern { get; set; }

        public int MaxSolutionCount { get; set; }

        public IList GetSolution()
        {
            if (this.Manager == null || string.IsNullOrEmpty(this.ColumnIdentifier) || string.IsNullOrEmpty(this.Pattern))
            {
                return new ArrayList();
            }
            // The typed text is taken as it is: its LIKE characters are escaped away by matching a
            // plain prefix.
            string prefix = this.Pattern.Replace("%", string.Empty).Replace("_", string.Empty);
            IMemberSelectorFilter filter = new LikeFilter(this.ColumnIdentifier, prefix + "%");
            IHmiObjectMemberSelector selector = this.Selector == null
                ? new MemberSelector(new ExcludeFilter(true, true, true), filter, null)
                : new MemberSelector(this.Selector, filter);
            int count = this.MaxSolutionCount > 0 ? this.MaxSolutionCount : int.MaxValue;
            return DAHelper.LoadObjects(this.Manager, selector, count);
        }
    }
}
