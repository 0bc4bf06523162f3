/*
 * Signature of handlers given one copied object's source and its copy.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void AfterCopyingEventHandler(object sender, AfterCopyingEventArgs args);
}
