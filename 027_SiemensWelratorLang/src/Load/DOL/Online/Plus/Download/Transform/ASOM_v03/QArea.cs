namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class QArea : ASOM_v02.QArea
    {
        /// <summary>
        /// Initializes a new instance of the QArea class.
        /// </summary>
        public QArea()
        {
            // Links this format's QArea to a ControllerArea named "QArea" as its parent.
            this.Parent = new ControllerArea("QArea");
        }
    }
}
