using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.Build.DACPrivate
{
    /// <summary>
    /// Creates the reader and the writer of the make model stored for a software target.
    /// </summary>
    public interface IMakeModelReaderWriterFactory
    {
        IMakeModelWriter CreateWriter(ISwTargetId targetId);

        IMakeModelReader CreateReader(ISwTargetId targetId);
    }
}
