/*
 * A public class with no fields, properties or methods of its own.
 */
namespace Siemens.Welrator.Safety.Interface.FOM
{
    public class UpdateType
    {
    }
}
