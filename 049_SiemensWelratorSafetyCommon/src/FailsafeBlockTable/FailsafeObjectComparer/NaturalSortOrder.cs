using System.Globalization;
using Siemens.Automation.Basics.Collections;

namespace Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeObjectComparer
{
    /// <summary>
    /// Orders names as the project tree shows them: the framework's natural order (runs of digits by their value,
    /// "FB2" before "FB10"; the other parts by the current culture; null first).
    /// </summary>
    public class NaturalSortOrder : NaturalOrderStringComparer
    {
        public NaturalSortOrder()
            : base(CultureInfo.CurrentCulture)
        {
        }
    }
}
