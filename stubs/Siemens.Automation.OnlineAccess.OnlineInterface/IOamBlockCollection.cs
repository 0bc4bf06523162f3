// Stand-in for the host framework: Siemens.Automation.OnlineAccess.OnlineInterface interface IOamBlockCollection, as the
// PLC languages name it: the blocks of a classic controller's block directory that a filter selects.
using System.Collections;

namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamBlockCollection : ICollection
    {
        IOamBlock this[int index] { get; }

        /// <summary>Empties the collection.</summary>
        void Clear();
    }
}
