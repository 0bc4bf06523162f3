/*
 * Minimal logging contract: one method logs a message by id with format arguments and returns an
 * IMessageCell.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Build.DOLInternal.Progress;
using Siemens.Welrator.Lang.Build.DOLInternal.DalbProxy;
using Siemens.Welrator.Lang.DALB.Services;
using Siemens.Welrator.Lang.Build.DOLInternal.CommunicationChannel;
using Siemens.Welrator.Lang.ProjectDataAccess.DOLE.CommunicationChannel.Interfaces;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.Model.Runtime;
using Siemens.Welrator.Lang.Make.Tia;
using Siemens.Welrator.PlcLanguages.DataModel.PlcDataTypes;
using Siemens.Welrator.PlcLanguages.TiaCommunication.Toolbox;
using Siemens.Welrator.PlcLanguages.FEPropertyAccess;

namespace Siemens.Welrator.Lang.Make
{
    internal interface IMakeLogger
    {
        /// <summary>
        /// msgParams is a params array, so callers may pass any number of arguments; passing none
        /// yields an empty array, not null.
        /// </summary>
        IMessageCell LogMessage(string messageId, params object[] msgParams);
    }
}
