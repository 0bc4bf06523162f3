/*
 * Produces and compares byte-array GUIDs for a download: one method creates a new unique value,
 * one reads the value from a target core object, and one compares two such values.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Common;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Resources;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    internal interface IFoldedGuidService
    {
        byte[] CreateUniqueFoldedDownloadGuid();
        byte[] GetFoldedStationGuidFromTarget(ICoreObject target);
        bool AreGuidsEqual(byte[] guid1, byte[] guid2);
    }
}
