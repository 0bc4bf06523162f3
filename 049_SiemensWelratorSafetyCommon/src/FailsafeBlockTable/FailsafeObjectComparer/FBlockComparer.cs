using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer
{
    /// <summary>
    /// Orders F-blocks as the project tree lists them: by name in natural order.
    /// </summary>
    public class FBlockComparer : IComparer<IFBlock>
    {
        private readonly IComparer<string> m_NameComparer = new NaturalSortOrder();

        public int Compare(IFBlock x, IFBlock y)
        {
            return m_NameComparer.Compare(x?.Name, y?.Name);
        }
    }
}
