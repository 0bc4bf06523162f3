using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Common.Notification
{
    /// <summary>
    ///     A instance filter.
    /// </summary>
    [PublicUse]
    public interface IInstanceFilter
    {
        /// <summary>
        ///     Initializes the filter.
        /// </summary>
        void Init();

        /// <summary>
        ///     Release resources.
        /// </summary>
        void Release();

        /// <summary>
        ///     Determines whether the change belongs to the filter query.
        /// </summary>
        /// <param name="coreObjectChange">Change to analyze.</param>
        /// <returns>
        ///     <c>true</c> if the change belongs to the filter query;
        ///     <c>false</c> otherwise.
        /// </returns>
        bool IsMatch(ICoreObjectChange coreObjectChange);
    }
}
