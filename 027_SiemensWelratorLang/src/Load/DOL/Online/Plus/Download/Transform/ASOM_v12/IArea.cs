/*
 * ASOM_v12 IArea, inheriting from ASOM_v11 and using a ControllerArea named "IArea" as its Parent.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class IArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.IArea
    {
        /// <summary>
        /// The literal name is passed through ControllerArea's constructor to its ASOM_v11 base.
        /// </summary>
        public IArea() : base()
        {
            Parent = new ControllerArea("IArea");
        }
    }
}
