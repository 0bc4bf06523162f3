/*
 * Declares an empty public class with no members.
 */
namespace Siemens.Welrator.Hwcn.Basics.Utilities
{
    public class Encapsulation
    {
    }
}
