/*
 * Stores a block's propagations as the list itself. Propagation expectations are kept in a
 * separate list, added one at a time and read back in the order they were added.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class Propagations : List<IPropagation>, IPropagations
    {
        #region Fields
        #region Private
        /// <summary>
        /// Expectations live apart from the list items, so list operations such as Count or Clear
        /// leave them untouched.
        /// </summary>
        private readonly IList<IPropagationExpectation> m_Expectations = new List<IPropagationExpectation>();
        #endregion
        #endregion

        #region IPropagations Members
        /// <summary>
        /// Get propagation expectations
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IPropagationExpectation> GetPropagationExpectations()
        {
            return m_Expectations;
        }

        /// <summary>
        /// Add a propagation expectation
        /// </summary>
        /// <param name="expectation"></param>
        public void AddExpectation(IPropagationExpectation expectation)
        {
            m_Expectations.Add(expectation);
        }

        #endregion
    }
}
