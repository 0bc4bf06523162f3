/*
 * Declares an interface with no members, so implementing types share only the type.
 */
namespace Siemens.Welrator.Safety.Interface.Tia
{
    public interface ITiaConvertLogHandler
    {
    }
}
