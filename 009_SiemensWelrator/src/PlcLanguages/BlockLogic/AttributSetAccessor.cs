/*
 * Wraps one attribute set of type T. The set is fetched from a core object when the accessor is
 * constructed and is then exposed read-only through AttributeSet.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Notifications;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal class AttributSetAccessor<T> where T : IAttributeSet
    {
        protected T m_AttributeSet;
        public T AttributeSet => m_AttributeSet;
        public AttributSetAccessor(ICoreObject coreObject)
        {
            // The set is fetched only here, and the field is never refreshed afterwards.
            m_AttributeSet = coreObject.GetAttributeSet<T>();
        }
    }
}
