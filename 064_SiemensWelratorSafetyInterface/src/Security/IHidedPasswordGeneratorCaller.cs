/*
 * A public interface that declares no members and requires no implementation.
 */
namespace Siemens.Welrator.Safety.Interface.Security
{
    public interface IHidedPasswordGeneratorCaller
    {
    }
}
