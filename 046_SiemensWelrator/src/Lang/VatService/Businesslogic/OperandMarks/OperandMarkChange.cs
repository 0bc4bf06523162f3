/*
 * Acts as both ends of a change signal: calling Notify raises OperandMarkChanged to every
 * subscriber, and does nothing while nobody has subscribed.
 */
namespace Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks
{
    internal class OperandMarkChange : IOperandMarkNotification, IOperandMarkNotifier
    {
        #region IOperandMarkNotification Member

        public event OperandMarkChanged OperandMarkChanged;

        #endregion

        #region IOperandMarkNotifier Member

        public void Notify()
        {
            if (OperandMarkChanged != null)
                OperandMarkChanged();
        }

        #endregion
    }
}
