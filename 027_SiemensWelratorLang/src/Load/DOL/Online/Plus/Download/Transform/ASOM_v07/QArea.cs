/*
 * The ASOM_v07 QArea transformer keeps the ASOM_v06 behaviour and chains to a ControllerArea
 * parent named "QArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v06;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07
{
    internal class QArea : ASOM_v06.QArea
    {
        public QArea()
        {
            Parent = new ControllerArea("QArea");
        }
    }
}
