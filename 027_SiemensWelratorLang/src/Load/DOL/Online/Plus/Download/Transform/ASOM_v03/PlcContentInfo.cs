namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class PlcContentInfo : ASOM_v02.PlcContentInfo
    {
        /// <summary>
        /// Initializes a new instance of the PlcContentInfo class.
        /// </summary>
        public PlcContentInfo()
        {
            // Links this object to SWObject as its parent.
            this.Parent = new SWObject();
        }
    }
}
