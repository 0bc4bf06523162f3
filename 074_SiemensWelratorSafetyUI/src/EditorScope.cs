/*
 * Lists editor scopes; Unknown is 0 and is therefore the default value.
 */
namespace Siemens.Welrator.Safety.UI
{
	public enum EditorScope
	{
		Unknown,
		Offline,
		Online,
		Lifelist
	}
}
