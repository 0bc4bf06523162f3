using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides a mechanism to observe when IEC blocks become consistent and inconsistent with 
    /// respect to the idents reported to the associated IIdentService.
    /// </summary>
    public interface IIdentConsistencyManager
    {
        /// <summary>
        /// Raised when a block moves between consistent and inconsistent.
        /// </summary>
        event EventHandler<IdentConsistencyChangedEventArgs> ConsistencyChanged;
        /// <summary>
        /// Returns true if all reported idents of the passed iec block are the same as those
        /// registered at the idents service, otherwise false.
        /// </summary>
        /// <param name="iecplObject"></param>
        /// <returns></returns>
        bool IsConsistent(IIECPLObject iecplObject);
        //
        // registers changes to reported idents for the passed iec block
        //
        int BeginEdit(IIECPLObject iecplObject);
        /// <summary>
        /// Pair every BeginEdit with one EndEdit. The returned int is not explained here.
        /// </summary>
        int EndEdit(IIECPLObject iecplObject);

        //
        // changes reported idents during an adapt without generating idents changed events
        //
        void BeginAdapt(IIECPLObject iecplObject, bool invalidIdents);
        /// <summary>
        /// Must follow BeginAdapt. Ident changes made during the adapt raise no ident-changed
        /// events.
        /// </summary>
        void EndAdapt(IIECPLObject iecplObject, bool anythingChanged);
        //
        // for Undo/Redo operations setting the passed flag is sufficient to render
        // the managed iec block inconsistent until the next EndEdit or EndAdapt
        //
        void SetUndoKhpInconsistencyFlag(IIECPLObject iecplObject);
        /// <summary>
        /// Clears the flag set by SetUndoKhpInconsistencyFlag.
        /// </summary>
        void RemoveUndoKhpInconsistencyFlag(IIECPLObject iecplObject);
    }
}
