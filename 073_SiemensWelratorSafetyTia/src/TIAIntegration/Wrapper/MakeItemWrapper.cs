/*
 * Holds a make action together with the safety object it applies to. Both values are set once in
 * the constructor, and the debugger shows the object's name and the action.
 */
using System.Diagnostics;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;

namespace Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper
{
    [DebuggerDisplay("Item = {FObject.Name}, Action = {Action}")]
    internal class MakeItemWrapper : IMakeItemWrapper
    {
        #region Construction

        public MakeItemWrapper(MakeAction action, IFObject fObject)
        {
            Action = action;
            FObject = fObject;
        }

        #endregion

        #region IMakeItemWrapper Members

        /// <inheritdoc />
        public MakeAction Action { get; }

        /// <inheritdoc />
        public IFObject FObject { get; }

        #endregion
    }
}
