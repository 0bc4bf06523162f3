/*
 * Signature of the handlers that receive progress bar status events.
 */
namespace Siemens.Welrator.Hmi.Utah.Project
{
	public delegate void ProgressBarStatusEventHandler(object source, ProgressBarStatusEventArgs e);
}
