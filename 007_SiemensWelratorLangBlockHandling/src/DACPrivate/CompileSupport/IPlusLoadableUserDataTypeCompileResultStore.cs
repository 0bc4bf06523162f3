using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport
{
    /// <summary>
    /// The method takes a List&lt;byte[]&gt;, not the IList used by the compile results, so callers
    /// must hand over a concrete list.
    /// </summary>
    public interface IPlusLoadableUserDataTypeCompileResultStore
    {
        /// <summary>
        /// Allows to set additional local omsp data
        /// </summary>
        /// <param name="omspData">The omsp data</param>
        void SetOmspData(List<byte[]> omspData);
    }
}
