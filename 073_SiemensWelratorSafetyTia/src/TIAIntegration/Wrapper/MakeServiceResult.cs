/*
 * Splits a sequence of make item wrappers into items to check and items to compile. The split
 * happens once, in the constructor. Afterwards the two lists are only read through the IEnumerable
 * properties, and the class never adds to them again.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper
{
    internal class MakeServiceResult : IMakeServiceResult
    {
        /// <summary>
        /// The input sequence is enumerated only by DivideMakeItems during construction.
        /// </summary>
        private readonly IEnumerable<IMakeItemWrapper> m_MakeItems;
        private readonly List<IMakeItemWrapper> m_ItemsToCheck;
        private readonly List<IMakeItemWrapper> m_ItemsToCompile;

        public MakeServiceResult(IEnumerable<IMakeItemWrapper> makeItems)
        {
            if (makeItems == null)
            {
                throw new ArgumentNullException(nameof(makeItems));
            }

            m_MakeItems = makeItems;
            m_ItemsToCheck = new List<IMakeItemWrapper>();
            m_ItemsToCompile = new List<IMakeItemWrapper>();
            // This must run after both lists are allocated, because it adds to them.
            DivideMakeItems();
        }

        #region IMakeServiceResult Members

        /// <inheritdoc />
        public IEnumerable<IMakeItemWrapper> ItemsToCheck => m_ItemsToCheck;

        /// <inheritdoc />
        public IEnumerable<IMakeItemWrapper> ItemsToCompile => m_ItemsToCompile;

        #endregion

        #region Private_Methods

        private void DivideMakeItems()
        {
            foreach (IMakeItemWrapper makeItem in m_MakeItems)
            {
                // Within each list, items keep their input order. Actions other than DoCheck and
                // DoCompile are dropped and appear in neither list.
                switch (makeItem.Action)
                {
                    case MakeAction.DoCheck:
                        m_ItemsToCheck.Add(makeItem);
                        break;
                    case MakeAction.DoCompile:
                        m_ItemsToCompile.Add(makeItem);
                        break;
                }
            }
        }

        #endregion Private_Methods
    }
}
