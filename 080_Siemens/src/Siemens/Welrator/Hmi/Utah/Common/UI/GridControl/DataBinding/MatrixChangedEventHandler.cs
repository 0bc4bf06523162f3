/*
 * Handler called when a grid data's rows, columns or cells change.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	public delegate void MatrixChangedEventHandler(MatrixChangeEventArgs args);
}
