namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v10
{
    /// <summary>
    /// Element of class Controller Area
    /// </summary>
    internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09.ControllerArea
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="areaName"> Area name </param>
        public ControllerArea(string areaName)
            : base(areaName)
        {
            // Every memory area, whatever its name, takes DataInterface as parent.
            Parent = new DataInterface();
        }
    }
}
