// Stands in for the host framework's Siemens.Automation.Basics.Goto class StandardLocationNavigator, as the PLC languages name it:
// the "go to" link made from where it leads; it can go when it has objects to go to, and hands the way and the
// link's text on to the navigator it goes on with.
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.Basics.Goto
{
    public class StandardLocationNavigator : ILocationNavigator
    {
        private readonly StandardLocationNavigatorData m_Data;

        private StandardLocationNavigator(StandardLocationNavigatorData data)
        {
            m_Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public static ILocationNavigator Create(StandardLocationNavigatorData data) => new StandardLocationNavigator(data);

        public event EventHandler Changed
        {
            add { if (m_Data.ForwardNavigator != null) m_Data.ForwardNavigator.Changed += value; }
            remove { if (m_Data.ForwardNavigator != null) m_Data.ForwardNavigator.Changed -= value; }
        }

        public MultiLanguageString LocationText => m_Data.ForwardNavigator?.LocationText;

        public bool CanGoto(IWorkingContext wc) => m_Data.CommandObjects != null && m_Data.CommandObjects.Count > 0;

        public void Goto(IWorkingContext wc, IMessageCell info)
        {
            if (CanGoto(wc))
                m_Data.ForwardNavigator?.Goto(wc, info);
        }
    }
}
