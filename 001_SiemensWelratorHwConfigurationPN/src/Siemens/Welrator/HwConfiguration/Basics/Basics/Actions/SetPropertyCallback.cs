/*
 * Declares the write callback a ThinPropertyAdapter calls with itself and the new value.
 */
namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate void SetPropertyCallback(PropertyAdapterBase info, object value);
}
