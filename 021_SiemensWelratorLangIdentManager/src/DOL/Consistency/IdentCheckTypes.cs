namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    /// <exclude/>
    public enum IdentCheckTypes
    {
        /// <exclude/>
        PlFrameCheck,
        /// <exclude/>
        PlFrameOnReadOnly,
        /// <exclude/>
        MakeCheck,
    }
}
