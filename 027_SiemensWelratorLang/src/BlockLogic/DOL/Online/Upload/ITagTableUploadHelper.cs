/*
 * Helper for tag-table upload: existence checks, reading a target's online tags, uploading arrays
 * over an OMS session, and reading the program change counter.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.SplTagService;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    internal interface ITagTableUploadHelper
    {
        bool ExistsTagTable(ICoreObject onlinetagTable);
        List<SplTagInfo> UploadOnlineTags(ICoreObject onlineTarget);
        bool UploadIqmArrays(ClientSession session, IRidService ridServiceForConstantUpload, int area = 0);
        /// <summary>
        /// Nullable, so an absent counter value can be told apart from zero.
        /// </summary>
        uint? ReadPlcProgramChangeCounterValue(ICoreObject onlineTarget);
    }
}
