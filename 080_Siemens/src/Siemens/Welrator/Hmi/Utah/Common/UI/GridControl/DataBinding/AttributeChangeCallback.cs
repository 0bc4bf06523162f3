/*
 * Callback a cell description invokes when its bound data changes.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	public delegate void AttributeChangeCallback(AttributeChangeEventArgs args);
}
