namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents flag when a block is system or standard type.
    /// </summary>
    public enum BlockOrigin
    {
        /// <summary>
        /// There is no valid origin of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// States that this block was created by some user.
        /// </summary>
        User = 1,

        /// <summary>
        /// States that this block was created by the system environment..
        /// </summary>
        System = 2,

        /// <summary>
        /// States that this block was created in a library context.
        /// </summary>
        Library = 3,
    }
}
