using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Finds free block numbers and reports the result to the compile feedback.
    /// </summary>
    public interface ICompileBlockNumbersFinder : IBlockNumbersFinder
    {
        /// <summary>
        /// Like the base finder, but also reports the found number, or the failure to find one, to
        /// the compile feedback.
        /// </summary>
        int FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass blockType, string name);
    }
}
