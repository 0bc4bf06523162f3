/*
 * Supplies a fixed "Icon" property whose value is one image loaded from the global resources when
 * the adapter is built.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.UI.Resources;
using System;

namespace Siemens.Welrator.Safety.UI
{
    internal class SafetyIconAdapter : BaseAdapter
    {
        private readonly ImageResource m_Icon;

        public SafetyIconAdapter()
        {
            // The image is created once per adapter, and every read returns the same instance.
            m_Icon = new ImageResource(Global.ICO_SAE);
        }

        protected override string PropertyName
        {
            get { return "Icon"; }
        }

        protected override Type PropertyType
        {
            get { return typeof (ImageResource); }
        }

        protected override object PropertyValue
        {
            get { return m_Icon; }
            // Any write throws ReadOnlyException, matching ReadOnly returning true.
            set { throw new ReadOnlyException("This adapter is a read only adapter"); }
        }

        protected override bool ReadOnly
        {
            get { return true; }
        }
    }
}
