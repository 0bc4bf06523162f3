/*
 * Keeps a list of distinct items updated during ident changes, then has each one run its follow-up
 * step in the order it was added. FollowUp empties the list afterwards, so each round of ident
 * changes starts fresh and an item added again later is followed up again.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    /// <summary>
    /// Implementation of <see cref="IOnIdentChangesCompleted"/>.
    /// </summary>
    internal class OnIdentChangesCompleted : IOnIdentChangesCompleted
    {
        #region Constructor

        public OnIdentChangesCompleted()
        {
        }

        #endregion

        #region IOnIdentChangesCompleted Members

        /// <summary>
        /// See <see cref="IOnIdentChangesCompleted.AddUpdatedItem"/>
        /// </summary>
        public void AddUpdatedItem(IUpdateOnIdentChange item)
        {
            // Contains compares items by their equality, so an item reported several times is
            // still followed up only once per round.
            if (m_UpdatedToFollowUp.Contains(item) == false)
            {
                m_UpdatedToFollowUp.Add(item);
            }
        }

        /// <summary>
        /// See <see cref="IOnIdentChangesCompleted.FollowUp"/>
        /// </summary>
        public void FollowUp()
        {
            foreach (IUpdateOnIdentChange updatedItem in m_UpdatedToFollowUp)
            {
                updatedItem.FollowUp();
            }

            // The list is cleared only after every item has run, so an exception from one FollowUp
            // leaves all items in place.
            m_UpdatedToFollowUp.Clear();
        }


        #endregion

        #region Fields

        readonly IList<IUpdateOnIdentChange> m_UpdatedToFollowUp = new List<IUpdateOnIdentChange>();

        #endregion
    }
}
