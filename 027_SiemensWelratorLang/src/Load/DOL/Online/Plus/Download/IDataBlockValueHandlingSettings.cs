/*
 * Holds the user's mode for data block value handling, records the OnlineIDs of blocks whose
 * values are kept, and updates itself from load condition changes.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    internal enum DataBlockValueHandlingMode
    {
        NotApplicable,
        NoAction,
        Reinitialize,
        KeepValues
    }

    internal interface IDataBlockValueHandlingSettings
    {
        DataBlockValueHandlingMode UserSelection { get; set; }

        void AddToKeepValueBlock(OnlineID onlineId);

        bool IsKeepValueBlock(OnlineID onlineId);

        void UpdateFromLoadCondition(LoadConditionModifiedBaseArgs loadConditionModifiedBaseArgs);
    }
}
