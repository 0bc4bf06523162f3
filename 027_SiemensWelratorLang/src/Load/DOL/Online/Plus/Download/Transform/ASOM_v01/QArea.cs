/*
 * Transformer whose parent is a ControllerArea created with the name "QArea".
 */
namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01;

internal class QArea : Transformer<ControllerArea>
{
    public QArea()
    {
        this.Parent = new ControllerArea(nameof(QArea));
    }
}
