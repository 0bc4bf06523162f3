using System;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04
{
    /// <summary>
    /// Writes the engineering source info (version 4): adds the last-user-modified stamp.
    /// </summary>
    public interface IEsSourceInfoWriter : ASOM_v02.IEsSourceInfoWriter
    {
        IDataAccessResult SetLastUserModified(DateTime lastUserModified);
    }
}
