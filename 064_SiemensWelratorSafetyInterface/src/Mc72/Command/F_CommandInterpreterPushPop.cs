/*
 * A public class with no fields or methods of its own.
 */
namespace Siemens.Welrator.Safety.Interface.Mc72.Command
{
    public class F_CommandInterpreterPushPop
    {
    }
}
