/*
 * Describes one find or replace request: the search and replacement text, matching options,
 * direction, scope and the requested action, plus a found status written back after the search. A
 * replace can record adjusted replaced items one at a time through AddChangedReplacedItem, and
 * they are read back through AdjustedReplacedItems. Equals compares only the request settings, so
 * two requests with different FoundStatus or different recorded items still count as equal.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame {
    public class FindReplaceEventArgs : EventArgs {
        List<IAdjustedReplacedItem> m_AdjustedReplacedItems;

        public enum ActionState { Find, Replace, ReplaceAll }
        /// <summary>
        /// The alias members share values, so Upwards equals Up and Downwards equals Down in every
        /// comparison.
        /// </summary>
        public enum SearchDirection { Up, Down, Upwards = Up, Downwards = Down }

        /// <summary>
        /// Each alias maps to one of the three base scopes, so for example Local and
        /// FromCurrentPosition are the same value.
        /// </summary>
        public enum SearchScope { WholeDocument, FromCurrentPosition, Selection, CompleteDocument = WholeDocument, CurrentDocument = WholeDocument, Local = FromCurrentPosition, CurrentSelection = Selection }

        public ActionState State { get; set; }

        public SearchDirection Direction { get; set; }

        public string Text { get; set; }

        public bool MatchCase { get; set; }

        public bool WholeWord { get; set; }

        public string ReplaceText { get; set; }

        public bool FindInHiddenText { get; set; }

        public bool UseWildCards { get; set; }

        public bool UseRegularExpressions { get; set; }

        public SearchScope Scope { get; set; }

        public FoundState FoundStatus { get; set; }

        public void AddChangedReplacedItem(IAdjustedReplacedItem adjustedReplacedItem) {
            if (adjustedReplacedItem == null) throw new ArgumentNullException("adjustedReplacedItem");

            // The list is created on the first add, so AdjustedReplacedItems returns null, not an
            // empty sequence, until an item has been recorded.
            if (m_AdjustedReplacedItems == null) m_AdjustedReplacedItems = new List<IAdjustedReplacedItem>();
            m_AdjustedReplacedItems.Add(adjustedReplacedItem);
        }

        public IEnumerable<IAdjustedReplacedItem> AdjustedReplacedItems {
            get { return m_AdjustedReplacedItems; }
        }

        public override bool Equals(object obj) {
            FindReplaceEventArgs other = obj as FindReplaceEventArgs;

            if (other == null) return false;
            if (other.State != this.State) return false;
            if (other.Direction != this.Direction) return false;
            // String inequality compares by value, ordinally and case-sensitively, and treats two
            // null texts as equal.
            if (other.Text != this.Text) return false;
            if (other.MatchCase != this.MatchCase) return false;
            if (other.WholeWord != this.WholeWord) return false;
            if (other.ReplaceText != this.ReplaceText) return false;
            if (other.FindInHiddenText != this.FindInHiddenText) return false;
            if (other.UseWildCards != this.UseWildCards) return false;
            if (other.UseRegularExpressions != this.UseRegularExpressions) return false;
            if (other.Scope != this.Scope) return false;
            return true;
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }

   
}
