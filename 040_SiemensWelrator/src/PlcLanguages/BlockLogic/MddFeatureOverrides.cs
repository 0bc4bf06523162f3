using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Manages the mdd feature overrides to be applied for a feature set context.
    /// </summary>
    internal sealed class MddFeatureOverrides
    {
        /// <summary>
        /// Overrides are kept in insertion order so the most recently added one for a feature wins.
        /// </summary>
        private readonly List<GlobalMddFeatureOverride> m_GlobalOverrides = new List<GlobalMddFeatureOverride>();
        private readonly List<TargetMddFeatureOverride> m_TargetOverrides = new List<TargetMddFeatureOverride>();

        public int CountOfActiveOverrides
        {
            get { return m_GlobalOverrides.Count + m_TargetOverrides.Count; }
        }

        /// <summary>
        /// Applies an active override to all controller targets.
        /// </summary>
        /// <param name="mddFeature">The mdd feature.</param>
        /// <param name="value">The value.</param>
        public IMddFeatureOverride SetGlobalOverride(MddFeature mddFeature, long value)
        {
            // Each override gets its list's Remove so disposing it takes it out again; adding the
            // same feature twice keeps both entries.
            var result = new GlobalMddFeatureOverride(m_GlobalOverrides.Remove, mddFeature, value);
            m_GlobalOverrides.Add(result);

            return result;
        }

        /// <summary>
        /// Applies an active override to a specific controller target.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="mddFeature">The mdd feature.</param>
        /// <param name="value">The value.</param>
        public IMddFeatureOverride SetTargetOverride(ICoreObject target, MddFeature mddFeature, long value)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            var result = new TargetMddFeatureOverride(m_TargetOverrides.Remove, target, mddFeature, value);
            m_TargetOverrides.Add(result);

            return result;
        }

        /// <summary>
        /// Tries to get override values for a target specific mdd feature.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="mddFeature">The mdd feature.</param>
        /// <param name="value">The override value.</param>
        /// <returns>Whether any override value could be resolved.</returns>
        public bool TryGetOverrideValue(ICoreObject target, MddFeature mddFeature, out long value)
        {
            // A target override takes precedence over any global override for the same feature;
            // the last matching entry wins.
            var targetOverride = m_TargetOverrides.LastOrDefault(x => Equals(x.Target, target) && x.MddFeature == mddFeature);
            if (targetOverride != null)
            {
                value = targetOverride.Value;
                return true;
            }

            var globalOverride = m_GlobalOverrides.LastOrDefault(x => x.MddFeature == mddFeature);
            if (globalOverride != null)
            {
                value = globalOverride.Value;
                return true;
            }

            // With no override, value is 0 and the caller must rely on the return value.
            value = 0;
            return false;
        }

        /// <summary>
        /// Clears any global or target specific overrides.
        /// </summary>
        public void Clear()
        {
            // Disposing an override removes it from its collection, so iterate over copies.
            foreach (var current in m_GlobalOverrides.ToArray())
            {
                current.Dispose();
            }
            // The lists should already be empty after disposing; clearing again drops any entry
            // the release did not remove.
            m_GlobalOverrides.Clear();

            foreach (var target in m_TargetOverrides.ToArray())
            {
                target.Dispose();
            }
            m_TargetOverrides.Clear();
        }

        #region --- Helper types ---

        /// <summary>
        /// Represents a mdd feature override to a specific target.
        /// </summary>
        private sealed class TargetMddFeatureOverride : IMddFeatureOverride
        {
            private readonly Func<TargetMddFeatureOverride, bool> m_Release;

            /// <summary>
            /// Release is called with this instance on Release or Dispose; disposing twice calls it
            /// again, and the second Remove just returns false.
            /// </summary>
            public TargetMddFeatureOverride(Func<TargetMddFeatureOverride, bool> release, ICoreObject target, MddFeature mddFeature, long value)
            {
                if (release == null)
                {
                    throw new ArgumentNullException("release");
                }

                if (target == null)
                {
                    throw new ArgumentNullException("target");
                }

                m_Release = release;

                Target = target;
                MddFeature = mddFeature;
                Value = value;
            }

            public void Release()
            {
                m_Release.Invoke(this);
            }

            /// <inheritdoc />
            public void Dispose()
            {
                Release();
            }

            public ICoreObject Target { get; private set; }

            public MddFeature MddFeature { get; private set; }

            public long Value { get; private set; }
        }

        /// <summary>
        /// Represents a global mdd feature override.
        /// </summary>
        private sealed class GlobalMddFeatureOverride : IMddFeatureOverride
        {
            private readonly Func<GlobalMddFeatureOverride, bool> m_Release;

            public GlobalMddFeatureOverride(Func<GlobalMddFeatureOverride, bool> release, MddFeature mddFeature, long value)
            {
                if (release == null)
                {
                    throw new ArgumentNullException("release");
                }

                m_Release = release;

                MddFeature = mddFeature;
                Value = value;
            }

            /// <inheritdoc />
            public void Release()
            {
                m_Release.Invoke(this);
            }

            /// <inheritdoc />
            public void Dispose()
            {
                Release();
            }

            public MddFeature MddFeature { get; private set; }

            public long Value { get; private set; }
        }
        #endregion
    }
}
