/*
 * Keeps the download log as an XElement. GetDownloadLog reads it, and SetDownloadLog writes it and
 * reports the outcome as a bool. IsValid reports the state of the store, and AttributeChanged lets
 * subscribers react when an attribute changes.
 */
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Downloadset;
using System;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    internal interface IDownloadSetStore
    {
        bool IsValid { get; }

        XElement GetDownloadLog();

        bool SetDownloadLog(XElement currentDownloadSets);

        event EventHandler<EventArgs> AttributeChanged;
    }
}
