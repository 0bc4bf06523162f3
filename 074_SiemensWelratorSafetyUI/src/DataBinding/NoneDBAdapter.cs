/*
 * Read-only adapter whose cell value is one image resource, built once in the constructor from the
 * ICO_InstanceDBNone icon. It reports the property name InstanceDBNone with the ImageResource
 * type, and any write throws.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.UI.Resources;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    class NoneDBAdapter : BaseAdapter
    {
        private readonly ImageResource m_ImageResource;
        public NoneDBAdapter()
        {
            // Built once per adapter and returned by every read.
            m_ImageResource = new ImageResource(Global.ICO_InstanceDBNone);
        }

        protected override string PropertyName
        {
            get
            {
                return "InstanceDBNone";
            }
        }

        protected override Type PropertyType
        {
            get
            {
                return typeof(ImageResource);
            }
        }

        protected override object PropertyValue
        {
            get
            {
                return m_ImageResource;
                }
            set
            {
                // Writes are rejected with an exception, matching ReadOnly returning true.
                throw new ReadOnlyException("The property adapter is a read only adapter.");
            }
        }

        protected override bool ReadOnly
        {
            get
            {
                return true;
            }
        }
    }
}
