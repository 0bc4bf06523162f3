/*
 * Two kinds of summary state: online configuration and validation.
 */
namespace Siemens.Welrator.Safety.Interface.FOM.Internal
{
    public enum SummaryStateType
    {
        OnlineConfiguration,
        Validation
    }
}
