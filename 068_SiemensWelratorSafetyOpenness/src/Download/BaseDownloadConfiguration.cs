/*
 * Browsable base for fail-safe download configurations built on one required load setting.
 * Property lookup goes through the indexer, which defers to the subclass's OnGetPropertyAdapter
 * and rejects unknown names. The property list and the change event are not supported and throw.
 * Deletion and the load handicap flag are both read live from the load setting.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Openness.OnlineServices.Download;
using Siemens.Automation.Openness.OnlineServices.Properties;
using Siemens.Welrator.Safety.Openness.Browsable;

namespace Siemens.Welrator.Safety.Openness.Download
{
    /// <summary>
    /// Base class for download configuration providers used by FAILSAFE.
    /// </summary>
    internal abstract class BaseDownloadConfiguration : 
        BaseOpennessBrowsable, IPropertyContainer, IDownloadConfiguration
    {
        #region properties

        /// <summary>
        /// Describes the associated load setting.
        /// </summary>
        protected ILoadSetting LoadSetting { get; }

        #endregion
        #region constructor

        /// <summary>
        /// Constructor of the provider for configurable downloads.
        /// </summary>
        /// <param name="loadSetting">The associated load setting.</param>
        /// <param name="workingContext">The related working context.</param>
        protected BaseDownloadConfiguration(ILoadSetting loadSetting, IWorkingContext workingContext) : base(workingContext)
        {
            // A null load setting throws here, so later members use LoadSetting without checks.
            LoadSetting = loadSetting ?? throw new ArgumentNullException(nameof(loadSetting));
        }

        #endregion
        #region override BaseOpennessBrowsable

        protected override bool OnIsDeleted()
        {
            // The base IsDeleted combines this with the parent's state; this class passes no
            // parent, so only disposal of the load setting counts.
            return LoadSetting.Disposed;
        }

        #endregion
        #region override BaseOpennessPropertyContainer

        protected abstract IPropertyAdapter OnGetPropertyAdapter(string name);

        #endregion
        #region interface IPropertyContainer

        IList<string> IPropertyContainer.Properties => throw new NotSupportedException();

        /// <summary>
        /// A null name throws ArgumentNullException and an empty name returns null. A name the
        /// subclass answers with null throws NotSupportedException, so "Engineering.Foo" throws
        /// while "" does not.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                if (name == null)
                {
                    throw new ArgumentNullException(nameof(name));
                }
                if (name.Length == 0)
                {
                    return null;
                }
                IPropertyAdapter propertyAdapter = OnGetPropertyAdapter(name);
                if (propertyAdapter == null)
                {
                    throw new NotSupportedException($"The property '{name}' is not supported.");
                }
                return propertyAdapter;
            }
        }

        event EventHandler IPropertyContainer.ObjectChanged
        {
            add => throw new NotSupportedException();
            remove => throw new NotSupportedException();
        }

        #endregion
        #region interface IDownloadConfiguration
        
        bool IDownloadConfiguration.IsLoadHandicap => LoadSetting.IsLoadHandicap;
        
        #endregion
    }
}
