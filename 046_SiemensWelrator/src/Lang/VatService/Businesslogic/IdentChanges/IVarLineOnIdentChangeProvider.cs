/*
 * Picks the IUpdateOnIdentChange for one internal var line and one notification type.
 */
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;

// ReSharper disable once CheckNamespace
namespace Siemens.Welrator.Lang.VatService.Businesslogic.IdentChanges
{
    internal interface IVarLineOnIdentChangeProvider
    {
        IUpdateOnIdentChange GetUpdateOnIdentChange(IVarLineInternal line, NotificationType notificationType);
    }
}
