using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// One change of an ident as an editor collects it per network: the ident, the network, the
    /// uids of its uses there and the kinds of the change (handed on to IForceSyntaxCheck.OnChangeFinish).
    /// </summary>
    public class ChangedIdentData
    {
        public int RefId { get; set; }

        public int NetId { get; set; }

        public int[] Uids { get; set; }

        public NotificationType NotificationType { get; set; }

        public IdentChangeTypes ChangeType { get; set; }

        public ExtendedIdentChangeTypes ExtendedIdentChangeType { get; set; }
    }
}
