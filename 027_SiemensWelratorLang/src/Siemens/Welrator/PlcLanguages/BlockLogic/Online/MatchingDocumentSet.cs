using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Online.Matching;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    /// <summary>
    /// Represents a collection of <see cref="SplDocument"/> objects.
    /// </summary>
    /// <remarks>
    /// This class was introduced for avoiding resource-intantsive core object initialization that is triggered 
    /// by acceding the collection items before the actual usage, which leads to performance issue in large plc block source compile scenario.
    /// </remarks>
    internal class MatchingDocumentSet : IMatchingObjectSet<SplDocument>
    {
        /// <summary>
        /// Gets a delegate that returns <see cref="ISplDocumentService"/> object lazily when it is needed.
        /// </summary>
        private Func<ISplDocumentService> GetSplDocumentService { get; }

        public MatchingDocumentSet(Func<ISplDocumentService> getSplDocumentService)
        {
            // The service is not requested here; it is requested each time GetObjects is called.
            this.GetSplDocumentService = getSplDocumentService ?? throw new ArgumentNullException(nameof(getSplDocumentService));
        }

        public IReadOnlyCollection<SplDocument> GetObjects()
        {
            var splDocService = this.GetSplDocumentService();
            // Copies the documents into a new list, so the caller gets a fixed snapshot that later
            // changes to the service do not alter.
            return new List<SplDocument>(splDocService.GetDocuments());
        }
    }
}
