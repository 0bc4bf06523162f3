using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Tells that the ident consistency of an object (a block or a user data type) changed.
    /// </summary>
    public class IdentConsistencyChangedEventArgs : EventArgs
    {
        public IdentConsistencyChangedEventArgs(IIECPLObject iecplObject)
        {
            IecplObject = iecplObject;
        }

        public IIECPLObject IecplObject { get; }
    }
}
