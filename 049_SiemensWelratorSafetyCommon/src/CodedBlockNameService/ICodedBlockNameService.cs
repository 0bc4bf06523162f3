using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Common.CodedBlockNameService
{
    /// <summary>
    /// The id here must match the string used when the factory registers this service.
    /// </summary>
    [DlcServiceId("Siemens.Simatic.Safety.Common.CodedBlockNameService.CodedBlockNameService")]
    internal interface ICodedBlockNameService
    {
        /// <summary>
        /// The returned name does not clash with an existing block name.
        /// </summary>
        string FindUniqueCodedBlockName(IFPlainBlock fPlainBlock);
        /// <summary>
        /// Exists because of incremental changes in CCO. It is meant to fill the gap in the TIA &lt;-&gt; CCO Export and Import logic
        /// until the (pre)creation of coded blocks gets overhauled.
        /// </summary>
        [System.Obsolete("Exists because of incremental changes in CCO. It is meant to fill the gap in the TIA <-> CCO Export and Import logic until the (pre)creation of coded blocks gets overhauled.")]
        string GetOrFindUniqueCodedBlockName(IFPlainBlock fPlainBlock);
    }
}
