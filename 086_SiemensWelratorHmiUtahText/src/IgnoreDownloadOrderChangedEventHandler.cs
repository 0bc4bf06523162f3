/*
 * Declares the handler signature: sender plus IgnoreDownloadOrderChangedEventArgs data.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	public delegate void IgnoreDownloadOrderChangedEventHandler(object sender, IgnoreDownloadOrderChangedEventArgs args);
}
