/*
 * A callback that returns a value for the property adapter it is given.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate object GetPropertyCallback(PropertyAdapterBase info);
}
