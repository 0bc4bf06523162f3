/*
 * Special operations: Undefined is the zero default value, and Delete is the only other member.
 */
namespace Siemens.Welrator.Safety.FPlugin.Forms
{
	public enum SpecialOperations
	{
		Undefined,
		Delete
	}
}
