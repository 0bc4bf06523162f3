using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters.Interfaces;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Adapters
{
    /// <summary>
    /// The name of an object as a grid shows it: the names of its containers and its own, joined by the separator (e.g.
    /// "Module \ Port"); writing renames the last object (the one the row is about).
    /// </summary>
    public class NameAdapter : SimpleAdapterBase
    {
        private readonly string m_Separator;
        private readonly ICoreObject[] m_Objects;

        public NameAdapter(IHwcnBasicsFacade facade, ICoreObject nameHolder)
            : this(facade, string.Empty, new[] { nameHolder })
        {
        }

        public NameAdapter(IHwcnBasicsFacade facade, string separator, ICoreObject[] nameHolders)
            : base(facade, nameHolders?.LastOrDefault())
        {
            m_Separator = separator ?? string.Empty;
            m_Objects = nameHolders ?? new ICoreObject[0];
            PropertyType = typeof(string);
        }

        public override object PropertyValue
        {
            get { return string.Join(m_Separator, m_Objects.Where(o => o != null).Select(o => o.GetName())); }
            set { SetValueWithoutCommand(value); }
        }

        public override void SetValueWithoutCommand(object value)
        {
            ICoreObject holder = m_Objects.LastOrDefault();
            if (holder != null && !ReadOnly)
            {
                (holder.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet)?.SetAttribute("Name", value?.ToString());
                Refresh();
            }
        }
    }
}
