namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    using System;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// The library target deleted event args, as its users build and read it: the target that is gone.
    /// </summary>
    public class LibraryTargetDeletedEventArgs : EventArgs
    {
        public LibraryTargetDeletedEventArgs(ISwTargetId targetId)
        {
            TargetId = targetId;
        }

        public ISwTargetId TargetId { get; }
    }
}
