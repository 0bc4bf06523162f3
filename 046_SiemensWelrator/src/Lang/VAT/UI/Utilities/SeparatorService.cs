/*
 * Gives the auto-completion popup a fixed separator list. The same list instance is returned on
 * every call, so any change a caller makes to it persists.
 */
using Siemens.Automation.Basics.DataBinding;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.VAT.UI.Utilities
{
    internal class SeparatorService : ISeparatorService
    {
        private readonly List<int> m_Seperators = new List<int>() { 11, 4, 6 };

        public List<int> GetSeparatorList()
        {
            return m_Seperators;
        }
    }
}
