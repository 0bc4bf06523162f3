namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    /// <summary>
    /// Attribute ids of a block's AS object, as the upload reads them (the upload's transformator reads the body
    /// description under the same number).
    /// </summary>
    internal static class AsAttribKeys
    {
        /// <summary>The body description of the networks (present from SPL 5.0 on).</summary>
        public const uint PlusBodyDescription = 2533u;
    }
}
