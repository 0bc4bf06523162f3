namespace Siemens.Welrator.Lang.Model.OOC
{
    /// <summary>
    /// The ring information of blocks: the workflow categories that the block properties marked with
    /// WorkflowCategory belong to.
    /// </summary>
    public static class RingInfoData
    {
        public static class Categories
        {
            /// <summary>
            /// The block's name and the values derived from it (the block name offset).
            /// </summary>
            public const string BlockName = "BlockName";
        }
    }
}
