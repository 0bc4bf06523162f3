namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    using System;
    using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

    /// <summary>
    /// The library target reset event args, as its users build and read it: the library versions of
    /// the target changed as a whole, in the way the action tells.
    /// </summary>
    public class LibraryTargetResetEventArgs : EventArgs
    {
        public LibraryTargetResetEventArgs(ISwTarget target, LibraryChangedAction action)
        {
            Target = target;
            Action = action;
        }

        public ISwTarget Target { get; }

        public LibraryChangedAction Action { get; }
    }
}
