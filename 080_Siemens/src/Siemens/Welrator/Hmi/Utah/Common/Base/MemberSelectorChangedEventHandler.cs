/*
 * Delegate for listeners told that a member selector's filters or sort order changed.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	public delegate void MemberSelectorChangedEventHandler(object sender, MemberSelectorChangedEventArgs args);
}
