/*
 * Reports a message only when notify is set and the flags are not None. The Exception flag throws
 * a NetException and takes precedence over InfoBox or Question; either of those two shows a modal
 * information box with an OK button.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NotifyFlag
{
    internal static class NotifyTypeMessage
    {
        public static NotifyTypeFlag NotifyType { get; set; }

        public static void showMessageToUser(bool notify, NotifyTypeFlag notifyType, string message)
        {
            if (!notify)
                return;
            if (NotifyTypeFlag.None == notifyType)
                return;

            if ((notifyType & NotifyTypeFlag.Exception) == NotifyTypeFlag.Exception)
            {
                throw new NetException(message);
            }
            else if ((notifyType & NotifyTypeFlag.InfoBox) == NotifyTypeFlag.InfoBox ||
                (notifyType & NotifyTypeFlag.Question) == NotifyTypeFlag.Question)
            {
                MessageBox.Show(message, "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
