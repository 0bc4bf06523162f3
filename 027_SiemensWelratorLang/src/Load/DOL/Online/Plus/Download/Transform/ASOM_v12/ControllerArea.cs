/*
 * ASOM_v12 ControllerArea, which keeps the ASOM_v11 behaviour and re-points its Parent to the
 * ASOM_v12 DataInterface.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class ControllerArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.ControllerArea
    {
        /// <summary>
        /// areaName is passed unchanged to the base; IArea builds one with the name "IArea".
        /// </summary>
        public ControllerArea(string areaName) : base(areaName)
        {
            Parent = new DataInterface();
        }
    }
}
