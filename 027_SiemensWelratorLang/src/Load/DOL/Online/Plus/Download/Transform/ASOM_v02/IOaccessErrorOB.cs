namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// Defines a transformer for specialized AS nodes.
    /// The transformation is special because the node present in the generation of AS must be accessed.
    /// See base class for its usage.
    /// </summary>
    internal class IOaccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v01.IOaccessErrorOB
    {
        public IOaccessErrorOB()
        {
            // Uses the version 2 OB transformer as parent, so the PIP is written for this block
            // too.
            Parent = new OB();
        }
    }
}
