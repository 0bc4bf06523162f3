/*
 * Declares the Plus counterparts of block access and reading. Access is checked by OnlineRid, and
 * headers can be fetched per class RID into an object array through an out parameter. The reader
 * works over a ClientSession and returns Error; ReadAllHeader and ReadHeader take an
 * OmsPlusTrimmerList, ReadObject reads a single RID, and ReadPlcProgramFolder reads the program
 * folder.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader
{
    internal interface IOnlinePlusBlockAccess : IOnlineBlockAccess
    {
        bool GetAllHeaderByType(OnlineRid classRid, out Object[] objectsByType);

        bool AccessHeader(OnlineRid rid);
        bool AccessBlock(OnlineRid rid);
    }

    internal interface IOnlinePlusReader : IOnlineReader
    {
        Error ReadAllHeader(ClientSession session, OmsPlusTrimmerList trimmerList);
        Error ReadHeader(ClientSession session, OnlineRid rid, OmsPlusTrimmerList trimmerList);
        Error ReadObject(ClientSession session, OnlineRid rid);
        Error ReadPlcProgramFolder(ClientSession session);
    }
}
