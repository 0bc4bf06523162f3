namespace Siemens.Welrator.Lang.Online.RequiredServices
{
    /// <summary>
    /// This interface is used as return value of <see cref="OnlineLogic.IOnlineTargetLogicProvider.GetOrCreateContentInquirer"/>.
    /// It can be used to query the content of a card like force jobs and system data.
    /// </summary>
    /// <remarks>
    /// Package access modifier because there is no directly available implementation right now outside the Connectivity.
    /// Likely it will never have one because it is very low level.
    /// </remarks>
    internal interface ICardContentInquirer
    {
        /// <summary>
        /// Queries whether a card has been inserted which contains a force job.
        /// </summary>
        /// <param name="connection">The connection which shall be used for the query.</param>
        /// <returns><b>true</b> if a force job is available; <b>false</b> otherwise.</returns>
        bool HasForceJob(IConnectionSurrogate connection);

        /// <summary>
        /// Queries whether a card has been inserted, which contains available system data.
        /// </summary>
        /// <param name="connection">The connection which shall be used for the query.</param>
        /// <returns><b>true</b> if system data is available; <b>false</b> otherwise.</returns>
        bool HasSystemData (IConnectionSurrogate connection);
    }
}
