using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer
{
    /// <summary>
    /// Orders F-blocks as the project navigator lists them: by name in natural order; null sorts first.
    /// </summary>
    public class FBlockComparer : IComparer<IFBlock>
    {
        private readonly NaturalSortOrder m_NameComparer = new NaturalSortOrder();

        public int Compare(IFBlock x, IFBlock y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            return m_NameComparer.Compare(x.Name, y.Name);
        }
    }
}
