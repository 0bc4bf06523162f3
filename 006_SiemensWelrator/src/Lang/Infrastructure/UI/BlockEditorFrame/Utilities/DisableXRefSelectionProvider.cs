/*
 * Keeps a local selection that follows another selection provider. Whenever that provider holds at
 * least one item, this one selects a single placeholder object, and when it holds none, this one
 * selects nothing. The constructor subscribes to the other provider's change event and also copies
 * its current state once, so the two match from the start.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Infrastructure.UI.BlockEditorFrame.Utilities
{
    public class DisableXRefSelectionProvider : LocalSelectionProvider
    {
        /// <summary>
        /// One list holding one placeholder, reused for every non-empty selection.
        /// </summary>
        private readonly List<IBrowsable> m_BrowsableStubList =
            new List<IBrowsable> {new DisableXRefBrowsableStub()};

        public DisableXRefSelectionProvider(ILocalSelectionProvider masterSelectionProvider)
        {
            if (masterSelectionProvider == null)
                throw new ArgumentNullException(nameof(masterSelectionProvider));

            masterSelectionProvider.SelectionChanged += OnSelectionChanged;
            if (masterSelectionProvider.SelectionCount > 0)
                SetSelectedComponents(m_BrowsableStubList);
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            var masterSelectionProvider = sender as ILocalSelectionProvider;
            // Mirrors whether the other selection is non-empty; when it empties, the
            // placeholder is cleared here.
            if (masterSelectionProvider != null)
                SetSelectedComponents(masterSelectionProvider.SelectionCount > 0
                    ? m_BrowsableStubList
                    : new List<IBrowsable>());
        }
    }
}
