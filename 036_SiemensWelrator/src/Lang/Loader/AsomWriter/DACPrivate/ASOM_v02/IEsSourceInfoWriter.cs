namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02
{
    /// <summary>
    /// The es source info writer, as its users call it.
    /// </summary>
    public interface IEsSourceInfoWriter
    {
        /// <summary>The secondary container as written so far.</summary>
        (IDataAccessResult, System.Collections.Generic.IReadOnlyDictionary<uint, byte[]>) GetSecondaryContainer();

        IDataAccessResult SetConstantsCount(uint constantsCount);

        IDataAccessResult SetLastModified(System.DateTime lastModified);

        IDataAccessResult SetLoadMemorySize(uint loadMemorySize);

        IDataAccessResult SetMainContainer(byte[] mainContainer);

        IDataAccessResult SetSecondaryContainer(System.Collections.Generic.IReadOnlyDictionary<uint, byte[]> secondaryContainer);
    }
}
