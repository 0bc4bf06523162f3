/*
 * Download service for non-classic controllers. It adds no members of its own and only forwards
 * the MDD properties to its base type.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;
using Siemens.Welrator.PlcLanguages.Model;
using Siemens.Welrator.PlcLanguages.SwTarget.SwConnectionLayer.Internal;
using Siemens.Welrator.Lang.ByteArray;
using Siemens.Welrator.PlcLanguages.SwTarget.Base;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal sealed class MddServicePlusDownload : 
        MddServiceDownload,
        IMDDPlusServiceDownload
    {
        internal MddServicePlusDownload(IMddProperties mddProperties)
            : base(mddProperties)
        {}
    }
}
