using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// Run all of the passed <see cref="IPropertyAnimation">a</see>nimations in a sequence. 
    /// </summary>
    /// <remarks>
    /// This animation works like a queue. One animation after another is started.
    /// <para>
    /// This animation finishes when the last animation is finished.
    /// </para>
    /// </remarks>
    internal class PropertyAnimationSequence : IPropertyAnimation
    {
        private int m_CurrentAnimationIndex;
        private IPropertyAnimation[] m_Animations;
        private IPropertyAnimation m_CurrentAnimation;

        public float Duration { get; private set; }

        public PropertyAnimationSequence(params IPropertyAnimation[] animations)
        {
            if (animations == null)
            {
                throw new ArgumentNullException("animations");
            }

            if (animations.Length == 0)
            {
                throw new ArgumentException("At least one animation must be passed!");
            }

            m_Animations = animations;
            m_CurrentAnimationIndex = 0;
            m_CurrentAnimation = m_Animations[m_CurrentAnimationIndex];
            // Only the first child is hooked here; each following child is hooked when its
            // predecessor finishes.
            m_CurrentAnimation.AnimationFinished += CurrentAnimation_AnimationFinished;
        }

        /// <summary>
        /// Starts the next animation or if there is no animation left it will run out the the sequence.
        /// </summary>
        /// <remarks>
        /// The internal animation counter <see cref="m_CurrentAnimationIndex"/> will be incremented after the current animation finished.
        /// </remarks>
        private void CurrentAnimation_AnimationFinished(Object sender, EventArgs eventArgs)
        {
            // unregister event handler
            m_CurrentAnimation.AnimationFinished -= CurrentAnimation_AnimationFinished;
            // With three children, the third one finishing moves the index to 3, which equals
            // Length and ends the sequence.
            m_CurrentAnimationIndex++;

            if (m_CurrentAnimationIndex == m_Animations.Length)
            {
                // m_CurrentAnimation keeps pointing to the last child, so Update still forwards to
                // it afterwards.
                this.Finished = true;
                this.OnAnimationFinished();
            }
            else
            {
                m_CurrentAnimation = m_Animations[m_CurrentAnimationIndex];
                m_CurrentAnimation.AnimationFinished += CurrentAnimation_AnimationFinished;
            }
        }

        private void OnAnimationFinished()
        {
            if (this.AnimationFinished != null)
            {
                this.AnimationFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Only the current child receives time. Time that overruns the end of one child is not
        /// passed to the next.
        /// </summary>
        public bool Update(float secondsElapsed)
        {
            return m_CurrentAnimation != null && m_CurrentAnimation.Update(secondsElapsed);
        }

        public void StopCurrentAnimation()
        {
            if (m_CurrentAnimation != null)
            {
                // Raising the child's finish event runs the handler above, which moves the
                // sequence on to the next child.
                m_CurrentAnimation.Stop(true);
            }
        }

        public void Stop(bool invokeFinishEvent)
        {
            // Marks the whole sequence finished without stopping the current child.
            this.Finished = true;

            if (invokeFinishEvent)
            {
                this.OnAnimationFinished();
            }
        }

        public event EventHandler AnimationFinished;

        public bool Finished { get; private set; }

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
                foreach (var animation in m_Animations)
                {
                    // Detaches from every child because only the current one is hooked, and
                    // removing a handler that is not attached has no effect.
                    animation.AnimationFinished -= CurrentAnimation_AnimationFinished;
                    animation.Dispose();
                }
                m_Animations = null;
            }
        }

        #endregion
    }
}
