using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// The class simulates the old OM ControllerArea
    /// IArea class.
    /// </summary>
    class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.IArea
    {
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public IArea()
        {
            // The area name given here is passed on to the ControllerArea base.
            Parent = new ControllerArea("IArea");
        }

        #endregion

    }
}
