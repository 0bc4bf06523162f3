namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Core.Notifications
{
	/// <summary>
	/// One change of the document storage in terms of paths, as handed to a
	/// <see cref="PathNotificationHandler"/>. Nothing in the build raises or reads it yet, so it
	/// carries no members.
	/// </summary>
	internal sealed class PathChange
	{
	}
}
