/*
 * Callback signature taking a source object and its link change, returning a bool.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    public delegate bool HandleLinkChange(ICoreObject sourceObject, ILinkChange linkChange);
}
