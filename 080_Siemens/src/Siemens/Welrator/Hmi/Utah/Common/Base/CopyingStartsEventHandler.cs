/*
 * Signature of the handlers told that a copy starts; they may set its Quiet flag.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void CopyingStartsEventHandler(object sender, CopyingStartsEventArgs args);
}
