namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The ASObjectESWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface IASObjectESWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetIdentES(byte[] identES);

        IDataAccessResult SetWorkingMemorySize(uint workingMemorySize);

        /// <summary>The object's comment, by language id.</summary>
        IDataAccessResult SetComment(System.Collections.Generic.IDictionary<uint, string> comment);
    }
}
