namespace Siemens.Welrator.Safety.Core.Log.Formatter
{
    public interface ILogEntry
    {
    }
}
