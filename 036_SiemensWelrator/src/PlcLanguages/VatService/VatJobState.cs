/*
 * Lifecycle stages of a job, numbered 0 to 3 from New to Running.
 */
namespace Siemens.Welrator.PlcLanguages.VatService
{
    public enum VatJobState
    {
        New = 0,
        Created,
        Installed,
        Running
    }
}
