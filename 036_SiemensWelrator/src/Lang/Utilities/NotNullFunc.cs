/*
 * Parameterless delegate that returns a T, covariant through out.
 */
namespace Siemens.Welrator.Lang.Utilities {

    public delegate T NotNullFunc<out T>();
}
