/*
 * Signature of the handlers told that a copy has ended, given its copier.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void CopyingEndsEventHandler(object sender, CopyingEndsEventArgs args);
}
