using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Decides which elements a block table shows.
    /// </summary>
    public interface IFailsafeBlockTableFilter
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the not used blocks.
        /// </summary>
        /// <value>The not used blocks.</value>
        FailsafeBlockTableFilterUsedUnused NotUsedBlocks { get; set; }

        /// <summary>
        /// Gets or sets the runtimegroup filter.
        /// </summary>
        IFRuntimegroup RuntimegroupFilter { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Retrieves a value indicating whether the specified block complies to the filter.
        /// </summary>
        /// <param name="block">The specified block</param>
        /// <returns><c>true</c> if the block complies to the filter; <c>false</c> otherwise.</returns>
        bool CompliesToFilter(IFailsafeBlockListElement block);

        #endregion
    }
}
