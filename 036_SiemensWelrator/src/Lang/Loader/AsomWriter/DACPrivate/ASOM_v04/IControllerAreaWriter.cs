using System;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04
{
    /// <summary>
    /// Writes a controller area (version 4): adds the last-user-modified stamp.
    /// </summary>
    public interface IControllerAreaWriter : ASOM_v02.IControllerAreaWriter
    {
        IDataAccessResult SetLastUserModified(DateTime lastUserModified);
    }
}
