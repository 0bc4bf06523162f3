namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// This interface starts the definition of the plain companion concept.<br />
    /// </summary>
    public interface IFPlainBlock : IFBlockExtension
    {
        /// <summary>
        /// Answers informations about the existence of linked coded block.
        /// </summary>
        bool HasCodedBlock { get; }

        /// <summary>
        /// Provides access to the companion root class.
        /// </summary>
        IFCodedBlock CodedBlock { get; }

        /// <summary>
        /// Needs to be called when the relationship between plain and coded block changes.
        /// There is no other internal way to update the cached infomations about these links.
        /// This operation also schedules revalidation internally.
        /// <para>
        /// Implementation detail: this method should be used with care and is subject to possible design changes.
        /// It was added to circumvent temporary known bugs related to 'never copy' links that were not cleared.
        /// It currently only is called because of cleanup reasons of these legacy links.
        /// </para>
        /// </summary>
        void InvalidateLinks();
    }
}
