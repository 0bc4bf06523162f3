namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class RackStationFailureOB : ASOM_v02.RackStationFailureOB
    {
        /// <summary>
        /// Initializes a new instance of the RackStationFailureOB class.
        /// </summary>
        public RackStationFailureOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
