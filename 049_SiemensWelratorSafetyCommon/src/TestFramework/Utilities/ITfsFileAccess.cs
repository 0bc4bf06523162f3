namespace Siemens.Welrator.Safety.Common.TestFramework.Utilities
{
    public interface ITfsFileAccess
    {
    }
}
