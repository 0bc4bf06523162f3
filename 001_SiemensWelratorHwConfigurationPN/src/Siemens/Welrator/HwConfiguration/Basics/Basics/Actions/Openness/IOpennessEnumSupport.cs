/*
 * Declares an empty interface, so a type can only mark itself by implementing it.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness
{
    public interface IOpennessEnumSupport
    {
    }
}
