namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class PeripheralAccessErrorOB : ASOM_v02.PeripheralAccessErrorOB
    {
        /// <summary>
        /// Initializes a new instance of the PeripheralAccessErrorOB class.
        /// </summary>
        public PeripheralAccessErrorOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
