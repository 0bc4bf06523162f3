using Siemens.Welrator.Safety.OpcUa.Base;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature
{
    /// <summary>
    /// Tracks which covers have already been transformed, so that no cover is transformed twice.
    /// </summary>
    internal interface IFOpcUaConsumerCoverTransformNeededDeterminer
    {
        /// <summary>
        /// Determines whether the cover template transformation is needed for a cover.
        /// </summary>
        /// <param name="coverBlockInfoAccessor">The accessor containing cover specific data.</param>
        /// <returns>false if the cover doesn't need to be transformed and true otherwise.</returns>
        bool CoverAlreadyHandled(IOpcUaConsumerCoverBlockInfoAccessor coverBlockInfoAccessor);

        /// <summary>
        /// Adds information to the <see cref="IOpcUaConsumerCoverBlockInfoAccessor"/> that the cover was transformed.
        /// </summary>
        /// <param name="coverBlockInfoAccessor">The block info accessor of the cover.</param>
        void CoverFinished(IOpcUaConsumerCoverBlockInfoAccessor coverBlockInfoAccessor);
    }
}
