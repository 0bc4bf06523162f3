/*
 * Carries an error message with its service id and message parameters.
 */
namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IErrorReport
    {
        string ServiceId { get; }

        string ErrorMessage { get; }

        object[] MessageParameterList { get; }
    }
}
