namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Area I
    /// </summary>
    internal class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.IArea
    {
        /// <summary>
        /// constructor
        /// </summary>
        public IArea()
        {
            // The area name given to the parent is "IArea".
            Parent = new ControllerArea("IArea");
        }
    }
}
