/*
 * Signature of the handlers told which string a grid view set.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.SnapInBaseUI
{
	public delegate void StringSetEventHandler(object sender, StringSetEventArgs e);
}
