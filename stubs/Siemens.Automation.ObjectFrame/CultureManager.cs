// Stands in for the host framework's culture manager (Siemens.Automation.ObjectFrame.ICultureManager): the
// project's used cultures (its project languages), the first of them the editing culture; with its read events (a culture added).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Siemens.Automation.ObjectFrame
{
    public sealed class CultureManager : ICultureManager, ICultureManagerReadEvents
    {
        private readonly List<CultureInfo> m_UsedCultures;

        public CultureManager(IEnumerable<CultureInfo> usedCultures)
        {
            m_UsedCultures = usedCultures.ToList();
        }

        public CultureInfo EditingCulture => m_UsedCultures.FirstOrDefault();

        public IList<CultureInfo> GetUsedCultures() => m_UsedCultures.ToList();

        public bool IsUsedCulture(CultureInfo culture) => m_UsedCultures.Contains(culture);

        public void AddUsedCulture(CultureInfo culture)
        {
            m_UsedCultures.Add(culture);
            CultureAddedEvent?.Invoke(this, new CultureEventArgs(culture));
        }

        /// <summary>The editing culture stays as it is made.</summary>
        public event EventHandler EditingCultureChangedEvent;

        /// <summary>The editing culture stays as it is made.</summary>
        event EventHandler<EventArgs> ICultureManagerReadEvents.EditingCultureChangedEvent
        {
            add { }
            remove { }
        }

        public event EventHandler<CultureEventArgs> CultureAddedEvent;

        /// <summary>No culture is removed: the manager has no member that removes one.</summary>
        public event EventHandler<CultureEventArgs> CultureRemovedEvent
        {
            add { }
            remove { }
        }

        /// <summary>The manager serves no further service.</summary>
        public object GetService(Type serviceType) => null;
    }
}
