/*
 * ASOM_v12 DataInterface, identical to ASOM_v11 except that its Parent is a new SWObject.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class DataInterface : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11.DataInterface
    {
        /// <summary>
        /// Block, ControllerArea and DataType point at this type, so each of their chains reaches
        /// SWObject through it.
        /// </summary>
        public DataInterface() : base()
        {
            Parent = new SWObject();
        }
    }
}
