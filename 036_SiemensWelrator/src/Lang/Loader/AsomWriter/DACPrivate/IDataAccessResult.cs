using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate
{
    /// <summary>
    /// The data access result, as its users call it.
    /// </summary>
    public interface IDataAccessResult
    {
        /// <summary>Whether the write failed; the transformations then hand the result on unchanged.</summary>
        bool Failed { get; }

        /// <summary>The OMS+ error the result stands for.</summary>
        Error ToOmspError();
    }
}
