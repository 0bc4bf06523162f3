// Stands in for the DevExpress control library (no registry serves it): tells of changes to an editor's
// settings or to a list of its items; while an update is open (BeginUpdate) the changes are kept and told
// together when it ends (EndUpdate), or dropped (CancelUpdate).
namespace DevExpress.XtraEditors.Controls
{
    public class MessageCenter
    {
        private int lockUpdate;
        private ChangeMessages pending;

        public event PropertiesChangedEventHandler Changed;

        public bool IsLockUpdate
        {
            get { return lockUpdate > 0; }
        }

        public void BeginUpdate()
        {
            lockUpdate++;
        }

        public void EndUpdate()
        {
            if (lockUpdate == 0 || --lockUpdate > 0) return;
            ChangeMessages messages = pending;
            pending = null;
            if (messages != null && messages.Count > 0) Changed?.Invoke(this, new PropertiesChangedEventArgs(messages));
        }

        public void CancelUpdate()
        {
            if (lockUpdate > 0 && --lockUpdate == 0) pending = null;
        }

        public void RaiseChanged(object sender, string name)
        {
            if (IsLockUpdate)
            {
                if (pending == null) pending = new ChangeMessages();
                pending.Add(new ChangeMessage(sender, name));
                return;
            }
            Changed?.Invoke(sender, new PropertiesChangedEventArgs(sender, name));
        }
    }
}
