/*
 * Keeps inherited behaviour, setting Parent to a new ControllerArea identified by the string
 * "QArea".
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v11;
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v12
{
    internal class QArea : ASOM_v11.QArea
    {
        public QArea()
        {
            Parent = new ControllerArea("QArea");
        }
    }
}
