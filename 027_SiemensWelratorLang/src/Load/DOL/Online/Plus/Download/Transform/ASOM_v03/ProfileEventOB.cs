namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
    internal class ProfileEventOB : ASOM_v02.ProfileEventOB
    {
        /// <summary>
        /// Initializes a new instance of the ProfileEventOB class.
        /// </summary>
        public ProfileEventOB()
        {
            // Links this block to this format's OB as its parent.
            this.Parent = new OB();
        }
    }
}
