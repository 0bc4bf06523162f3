/*
 * Carries only the name of a changed attribute behind the IObjectAttributeChange interface. No old
 * value is stored, so callers can read the name but never a previous value.
 */
using System;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockLogic.Notification;
using Siemens.Welrator.Lang.Common.Logging;
using Siemens.Welrator.Lang.Common.Notification.Objects;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;

namespace Siemens.Welrator.Lang.BlockLogic.Notification
{
    class AttributeChange : IObjectAttributeChange
    {
        public AttributeChange(string attributeName)
        {
            AttributeName = attributeName;
        }

        public string AttributeName { get;}

        /// <summary>
        /// Every call throws NotSupportedException, so code that handles this type must not ask for
        /// an old value.
        /// </summary>
        public object GetOldValue() => throw new NotSupportedException();
    }
}
