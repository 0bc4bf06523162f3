/*
 * Exposes a fixed set of named properties to the browsing framework through IPropertyContainer,
 * leaving adapter creation to derived classes. A name lookup first checks the supported-name list
 * given at construction and calls OnGetPropertyAdapter only for listed names. Change notification
 * is not offered: subscribing or unsubscribing to ObjectChanged throws.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness.Browsable
{
    abstract class BaseOpennessPropertyContainer : BaseOpennessBrowsable, IPropertyContainer
    {
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                // Unlisted names yield null rather than an exception, so callers can probe; a
                // listed name must produce an adapter or the getter throws.
                if (m_SupportedProperties.Contains(name))
                {
                    var ret = OnGetPropertyAdapter(name);
                    if (ret == null)
                    {
                        throw new InvalidOperationException("Unable to create supported Property.");
                    }
                    return ret;
                }
                else
                {
                    return null;
                }
            }
        }

        IList<string> IPropertyContainer.Properties
        {
            get
            {
                // ToList builds a new list on each call, so callers who modify it leave the
                // supported names unchanged.
                return m_SupportedProperties.ToList();
            }
        }

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
                throw new NotSupportedException("Not supported by EOM Object.");
            }
            remove
            {
                throw new NotSupportedException("Not supported by EOM Object.");
            }
        }

        /// <summary>
        /// The base returns null; derived classes may override it to supply a CPU.
        /// </summary>
        public virtual IFCpu GetFCpu()
        {
            return null;
        }

        /// <summary>
        /// Creates a corresponding IPropertyAdapter for a certain property.
        /// </summary>
        /// <param name="name">Name of the property to create an IPropertyAdapter for.</param>
        /// <returns>An IPropertyAdapter that adapts the requested property.</returns>
        protected abstract IPropertyAdapter OnGetPropertyAdapter(string name);

        protected BaseOpennessPropertyContainer(
            IBrowsable parent,
            IWorkingContext workingContext,
            IEnumerable<string> supportedProperties
            ) : base(parent, workingContext)
        {
            // A null name list is rejected here, so the indexer and Properties can enumerate it
            // without null checks.
            m_SupportedProperties = supportedProperties ?? throw new ArgumentNullException("supportedProperties");
        }

        /// <summary>
        /// The caller's sequence is stored as given and enumerated again on every lookup.
        /// </summary>
        private readonly IEnumerable<string> m_SupportedProperties;
    }
}
