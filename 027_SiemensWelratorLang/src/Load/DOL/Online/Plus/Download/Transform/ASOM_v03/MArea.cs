namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class MArea : ASOM_v02.MArea
    {
        /// <summary>
        /// Initializes a new instance of the MArea class.
        /// </summary>
        public MArea()
        {
            // Links this format's MArea to a ControllerArea named "MArea" as its parent.
            this.Parent = new ControllerArea("MArea");
        }
    }
}
