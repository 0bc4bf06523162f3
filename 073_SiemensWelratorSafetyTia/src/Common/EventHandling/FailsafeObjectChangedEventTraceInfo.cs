namespace Siemens.Welrator.Safety.Tia.Common.EventHandling
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter;

    /// <summary>
    /// FailsafeObjectChangedEventTraceInfo
    /// </summary>
    internal class FailsafeObjectChangedEventTraceInfo : IFailsafeObjectChangedEventTraceInfo
    {
        #region Members

        /// <summary>
        /// Lazy so events without filtered changes never allocate the dictionary.
        /// </summary>
        private readonly Lazy<IDictionary<string, IEnumerable<IChangeDescription>>> m_FilteredGenericChanges = new Lazy<IDictionary<string, IEnumerable<IChangeDescription>>>(() => new Dictionary<string, IEnumerable<IChangeDescription>>());

        /// <summary>
        /// Gets a list of relevant change description.
        /// </summary>
        public IDictionary<string, IEnumerable<IChangeDescription>> FilteredGenericChanges => m_FilteredGenericChanges.Value;

        /// <inheritdoc />
        public bool HasFilteredGenericChanges
        {
            get
            {
                // Without this check, reading Value would create the dictionary just to report
                // that it is empty.
                if (this.m_FilteredGenericChanges.IsValueCreated)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    return this.m_FilteredGenericChanges.Value.Any(t => t.Value.Any());
                }

                return false;
            }
        }

        #endregion Members

        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public FailsafeObjectChangedEventTraceInfo(EventManagerClientIdentificator eventManagerClientIdentificator)
        {
            this.EventSource = eventManagerClientIdentificator;
        }

        /// <summary>
        /// Identifier of firing guy.
        /// </summary>
        public EventManagerClientIdentificator EventSource { get; }

        /// <summary>
        /// If true, then a event will be fired from this object.
        /// </summary>
        public bool IsFiringEvent { get; private set; }

        /// <summary>
        /// Set this object as event firer.
        /// </summary>
        public void SetFiringEvent()
        {
            this.IsFiringEvent = true;
        }

        /// <summary>
        /// Set some filtered changes which should be provided in the event (affects <see cref="IFailsafeObjectChangedEvent"/>).
        /// </summary>
        /// <param name="additionalInfo">additional information like source plugin or condition</param>
        /// <param name="genericChanges">change descriptions</param>
        public void SetFilteredGenericChanges(string additionalInfo, IEnumerable<IChangeDescription> genericChanges)
        {
            // Empty change sets are dropped, so an entry never holds an empty list from this
            // method.
            if (genericChanges.Any())
            {
                if (this.FilteredGenericChanges.ContainsKey(additionalInfo))
                {
                    // Union removes duplicates, e.g. existing {a, b} plus new {b, c} gives {a, b,
                    // c}.
                    this.FilteredGenericChanges[additionalInfo] = this.FilteredGenericChanges[additionalInfo].Union(genericChanges).ToList();
                }
                else
                {
                    this.FilteredGenericChanges.Add(additionalInfo, genericChanges.ToList());
                }
            }
        }

        #endregion Construction
    }
}
