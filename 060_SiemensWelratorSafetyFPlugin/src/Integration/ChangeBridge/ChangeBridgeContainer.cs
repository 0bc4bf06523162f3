/*
 * A class with no members, so creating one sets up no state.
 */
namespace Siemens.Welrator.Safety.FPlugin.Integration.ChangeBridge
{
    public class ChangeBridgeContainer
    {
    }
}
