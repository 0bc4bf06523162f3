/*
 * Reuses the ASOM_v04 QArea and sets Parent to a ControllerArea created with the name "QArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05
{
    internal class QArea : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v04.QArea
    {
        public QArea()
        {
            Parent = new ControllerArea("QArea");
        }
    }
}
