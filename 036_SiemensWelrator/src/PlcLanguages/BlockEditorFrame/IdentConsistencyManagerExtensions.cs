namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Utilities;

    public static class IdentConsistencyManagerExtensions
    {
        /// <summary>
        /// Returns an <see cref="OnDisposeDo" /> object to ensure proper use of the BLI consistency manager. 
        /// </summary>
        /// <param name="identConsistencyManager"></param>
        /// <param name="iecplObject">The IECPL object which is edited.</param>
        /// <returns></returns>
        /// <remarks>This is a replacement of the Begin/EndEdit().</remarks>
        public static OnDisposeDo EditScope(this IIdentConsistencyManager identConsistencyManager, IIECPLObject iecplObject)
        {
            // The end call is captured before BeginEdit so disposing the scope ends the same
            // object's edit.
            System.Action endEdit = () => identConsistencyManager.EndEdit(iecplObject);
            // Begin runs at once; the returned scope must be disposed to end it, ideally by using.
            identConsistencyManager.BeginEdit(iecplObject);
            return OnDispose.Invoke(endEdit);
        }

        /// <summary>
        /// Returns an <see cref="OnDisposeDo" /> object to ensure proper use of the BLI consistency manager. 
        /// </summary>
        /// <param name="identConsistencyManager"></param>
        /// <param name="iecplObject">The IECPL object which is edited.</param>
        /// <returns></returns>
        /// <remarks>This is a replacement of the Begin/EndAdapt().</remarks>
        public static OnDisposeDo AdaptScope(this IIdentConsistencyManager identConsistencyManager, IIECPLObject iecplObject)
        {
            // Both begin and end pass true, keeping the pair consistent.
            System.Action endAdapt = () => identConsistencyManager.EndAdapt(iecplObject, true);
            identConsistencyManager.BeginAdapt(iecplObject, true);
            return OnDispose.Invoke(endAdapt);
        }

    }
}
