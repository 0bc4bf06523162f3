/*
 * Exception thrown by DataMemberResolver.Find when no child matches a member's name or array
 * index.
 */
namespace Siemens.Welrator.Safety.Interface.Common
{
	public class InterfaceMemberNotFoundException : FailsafeException
	{
		public InterfaceMemberNotFoundException(string message)
			: base(message)
		{
			
		}
	}
}
