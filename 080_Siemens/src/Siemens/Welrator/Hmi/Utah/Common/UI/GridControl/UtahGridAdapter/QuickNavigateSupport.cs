namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    using System;
    using System.Collections;

    /// <summary>
    /// Quick navigation in a grid: the text typed finds the objects whose navigation column starts
    /// with it, through the solution provider of the grid's objects. Empty stands for a grid
    /// without it.
    /// </summary>
    public class QuickNavigateSupport : IDisposable
    {
        public static readonly QuickNavigateSupport Empty = new QuickNavigateSupport(null, null, null);

        private IGrid body;
        private IGrid rowHeader;
        private IGrid columnHeader;

        public QuickNavigateSupport(IGrid body, IGrid rowHeader, IGrid columnHeader)
        {
            this.body = body;
            this.rowHeader = rowHeader;
            this.columnHeader = columnHeader;
        }

        /// <summary>Finds the objects; none where null.</summary>
        public IQuickNavigateSolutionProvider SolutionProvider { get; set; }

        /// <summary>The objects whose navigation column matches the typed text; empty without a provider.</summary>
        public IList FindSolutions(string typedText)
        {
            if (this.SolutionProvider == null || string.IsNullOrEmpty(typedText))
            {
                return new ArrayList();
            }
            this.SolutionProvider.Pattern = typedText;
            return this.SolutionProvider.GetSolution() ?? new ArrayList();
        }

        public void Dispose()
        {
            this.SolutionProvider = null;
            this.body = null;
            this.rowHeader = null;
            this.columnHeader = null;
        }
    }
}
