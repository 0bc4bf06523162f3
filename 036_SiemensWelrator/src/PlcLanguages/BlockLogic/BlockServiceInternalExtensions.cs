namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Reaches the internal operations of a block service.
    /// </summary>
    public static class BlockServiceInternalExtensions
    {
        /// <summary>
        /// The block service's internal operations; null for a service that offers none.
        /// </summary>
        public static IBlockServiceInternal AsBlockServiceInternal(this IBlockService blockService)
        {
            return blockService as IBlockServiceInternal;
        }
    }
}
