using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// Run all of the passed <see cref="IPropertyAnimation">a</see>nimations in parallel. 
    /// </summary>
    /// <remarks>
    /// This animation finishes when all animations are finished.
    /// <para>
    /// This animation is initially sorted by length.
    /// The issue with this sorting approach is that the animations have to be immutable.
    /// This could be solved by implementing <see cref="IPropertyAnimation">the IPropertyAnimation interface</see> as readonly struct.
    /// </para>
    /// </remarks>
    public class PropertyAnimationParallel : IPropertyAnimation
    {
        private IPropertyAnimation[] m_Animations;
        private float m_Duration;

        /// <summary>
        /// Null throws ArgumentNullException and an empty array throws ArgumentException. The
        /// passed array is kept and sorted in place.
        /// </summary>
        public PropertyAnimationParallel(params IPropertyAnimation[] animations)
        {
            if (animations == null)
            {
                throw new ArgumentNullException("animations");
            }

            if (animations.Length == 0)
            {
                throw new ArgumentException("animations must not be empty!");
            }

            // Longest first. For durations 1.5, 0.5 and 3 the order becomes 3, 1.5, 0.5.
            // Array.Sort is unstable, so equal durations may swap.
            Array.Sort(animations, AnimationDurationComparatorDescending.Instance);

            m_Animations = animations;

            // the first animation is the longest animation because the array was previously sorted
            var longestAnimation = m_Animations[0];
            // Fixed at construction. With 3, 1.5 and 0.5 the group reports 3.
            m_Duration = longestAnimation.Duration;
            // Only the longest child is observed. When durations tie, the child that sorts first
            // decides when the group finishes.
            longestAnimation.AnimationFinished += LongestAnimationFinished;
        }

        private Boolean m_Finished;

        private void LongestAnimationFinished(Object sender, EventArgs eventArgs)
        {
            m_Finished = true;
            this.OnAnimationFinished();
        }

        public event EventHandler AnimationFinished;

        public float Duration
        {
            get
            {
                return m_Duration;
            }
        }

        /// <summary>
        /// Each unfinished child gets the same elapsed time. The result is true if any child was
        /// still unfinished when it was checked.
        /// </summary>
        public bool Update(float secondsElapsed)
        {
            var hasStillRunningAnimations = false;

            for (int i = 0; i < m_Animations.Length; i++)
            {
                var animation = m_Animations[i];
                if (!animation.Finished)
                {
                    animation.Update(secondsElapsed);
                    hasStillRunningAnimations = true;
                }
            }
            return hasStillRunningAnimations;
        }

        /// <summary>
        /// Only marks the group finished; the children keep their own state.
        /// </summary>
        public void Stop(bool invokeFinishEvent)
        {
            m_Finished = true;

            if (invokeFinishEvent)
            {
                this.OnAnimationFinished();
            }
        }

        public bool Finished
        {
            get { return m_Finished; }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Still the element subscribed in the constructor, because the array is not sorted
                // again.
                var longestAnimation = m_Animations[0];
                longestAnimation.AnimationFinished -= LongestAnimationFinished;

                foreach (var animation in m_Animations)
                {
                    // The group owns its children and disposes every one of them.
                    animation.Dispose();
                }
                m_Animations = null;
            }
        }

        #endregion

        private void OnAnimationFinished()
        {
            if (this.AnimationFinished != null)
            {
                this.AnimationFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Sort animations by their durations in descending order.
        /// </summary>
        /// <remarks>As all animations must run in parallel, they will be sorted in descending order.</remarks>
        private class AnimationDurationComparatorDescending : IComparer<IPropertyAnimation>
        {
            public static AnimationDurationComparatorDescending Instance
            {
                get
                {
                    return s_Instance;
                }
            }

            private AnimationDurationComparatorDescending()
            {
            }

            /// <summary>
            /// Returns 1 when x is shorter, so longer durations sort first; equal durations compare
            /// as 0.
            /// </summary>
            public int Compare(IPropertyAnimation x, IPropertyAnimation y)
            {
                var durationX = x.Duration;
                var durationY = y.Duration;

                // descending -> duration X > duration Y --> comparison a > b must reverse to
                if (durationX < durationY)
                {
                    return 1;
                }
                else if (durationX > durationY)
                {
                    return -1;
                }
                return 0;
            }

            /// <summary>
            /// Stateless, so one shared instance serves every sort.
            /// </summary>
            private static AnimationDurationComparatorDescending s_Instance = new AnimationDurationComparatorDescending();
        }
    }
}
