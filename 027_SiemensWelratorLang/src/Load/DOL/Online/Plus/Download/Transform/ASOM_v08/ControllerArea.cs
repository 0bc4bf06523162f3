using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    /// <summary>
    /// Base for the I, Q and M area wrappers. The area name is handed to the base constructor.
    /// </summary>
    class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ControllerArea
    {

        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="areaName">string object with the name of the area</param>
        public ControllerArea(string areaName)
            : base(areaName)
        {
            // Areas share the DataInterface parent with blocks.
            Parent = new DataInterface();
        }
        #endregion

    }
}
