namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class SWObject : ASOM_v02.SWObject
    {
        /// <summary>
        /// Initializes a new instance of the SWObject class.
        /// </summary>
        public SWObject()
        {
            // Links this object to ASObjectES as its parent.
            this.Parent = new ASObjectES();
        }
    }
}
