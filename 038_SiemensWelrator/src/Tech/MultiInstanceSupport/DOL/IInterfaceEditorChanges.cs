/*
 * Declares delegates for proxy rename and member-deletion notifications, and an interface exposing
 * both as events. TOProxyUIL subscribes to the rename event.
 */
namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
	internal delegate void TOProxyNameChangedEventHandler(object sender, TOProxyNameChangedEventArgs e);

	internal delegate void TOProxyMemberDeletedEventHandler(object sender, TOProxyMemberDeletedEventArgs e);

	internal interface IInterfaceEditorChanges
	{
		event TOProxyNameChangedEventHandler TOProxyNameChanged;
		event TOProxyMemberDeletedEventHandler TOProxyMemberDeleted;
	}
}
