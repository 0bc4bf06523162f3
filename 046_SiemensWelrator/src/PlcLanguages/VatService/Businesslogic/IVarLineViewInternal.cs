/*
 * The internal side of a line's view. Each Do… method redraws one part of the row after the
 * business logic changed it, such as the monitor, modify or force value, the check boxes,
 * collisions, comment or status. The monitor variants take the job result that caused the change.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The var line view internal of the PLC languages (named by IVarLineInternal, VarLine, VarLineView).
    /// </summary>
    public interface IVarLineViewInternal : IVarLineView
    {
        /// <summary>Raises the view's changed event, so the editor repaints the whole row.</summary>
        void TriggerChangedEvent();
        void DoUpdatedLineChange();
        bool ProcessValueUpdate { get; set; }
        /// <summary>
        /// The PerformUpdate… and DoUpdate…CollisionState pairs show the modify and force
        /// collisions that the address keeps in its ModifyCheckedCollisions and
        /// ForceCheckedCollisions handlers.
        /// </summary>
        void PerformUpdateModifyCheckedCollisions();
        void PerformUpdateForceCheckedCollisions();
        void ResetMonitorValueAttribute();
        long AttributStateStatus2BMP { get; set; }
        void DoUpdateForceCheckedCollisionState();
        void DoUpdateModifyCheckedCollisionState();
        void DoUpdateModifyValueCheckBox();
        void DoUpdateForceValueCheckBox();
        void DoUpdatedMonitorValueChange();
        void DoMonitorThroughForcenChange(string forceValue);
        void DoMonitorThroughModifySingleShotChange(JobResult jobResult);
        void DoMonitorThroughModifyOnceChange(JobResult jobResult);
        void DoMonitorThroughModifyChange(JobResult jobResult);
        void DoUpdateForceStateModifyExtension();
        void DoUpdatedModifyValueChange();
        void DoUpdatedStatusChange();
        /// <summary>
        /// triggerNow defaults to false. DetermineMonitorAttributes takes the same job result and
        /// flag, and hands back the monitor value's attribute id through its out parameter.
        /// </summary>
        void DoMonitorChange(JobResult jobResult, bool triggerNow = false);
        void DoUpdatedAddressChangeOnMnemonicChange();
        string RestoreCellLayoutAttributeId { get; set; }
        void DoUpdatedAttributteChange(string attributteId);
        void DoUpdatedCommentChange();
        void DetermineMonitorAttributes(JobResult jobResult, bool triggerNow, out long monitorValueAttributID);
        void DoUpdateForceStateForceExtension();
    }
}
