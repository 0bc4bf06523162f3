using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.OperandMarks
{
    /// <summary>
    /// Raised when an operand mark changes.
    /// </summary>
    internal delegate void OperandMarkChanged();

    /// <summary>
    /// Lets a caller raise the operand mark notification.
    /// </summary>
    internal interface IOperandMarkNotifier
    {
        void Notify();
    }

    internal interface IOperandMarkNotification
    {
        event OperandMarkChanged OperandMarkChanged;
    }

    /// <summary>
    /// Represents an operand mark.
    /// </summary>
    internal interface IOperandMark
    {
        /// <summary>
        /// Updates the operand's mark values.
        /// </summary>
        void Update();

        /// <summary>
        /// The current mark of an operand.
        /// </summary>
        Marks Flag { get; }

        /// <summary>
        /// The current mark values of an operand.
        /// </summary>
        IDebugMarkValue[] Values { get; }
    }
}
