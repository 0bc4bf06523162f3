/*
 * Declares one operation that sets the attributes of an online block from an offline
 * GlobalFIOStatusBlock.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface IGlobalFioStatusBlockAttributesTransfer
    {
        void SetOnlineFromOfflineAttributes(IFOnlineBlock onlineBlock, IGlobalFIOStatusBlock globalFIOStatusBlock);
    }
}
