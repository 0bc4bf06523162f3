using System;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// Abstract base class for a property interval animation which is animated by the <see cref="Animator"/>.
    /// </summary>
    /// <typeparam name="T">The animated value type.</typeparam>
    public abstract class AbstractPropertyAnimationInterval<T> : AbstractPropertyAnimation<T>
    {        
        #region Fields

        /// <summary>
        /// Start value of the animation.
        /// </summary>
        private readonly T m_FromValue;

        /// <summary>
        /// End value of the animation.
        /// </summary>
        private readonly T m_ToValue;

        /// <summary>
        /// The durance of the animation run in seconds.
        /// </summary>
        private readonly float m_Duration;

        /// <summary>
        /// Seconds for which the animation was running.
        /// </summary>
        private float m_SecondsElapsed;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the easing method for the animation. 
        /// No easing if method is null.
        /// </summary>
        public CalculateEaseDelegate EasingMethod { get; set; }
        
        /// <summary>
        /// Gets the ending value of the animation.
        /// </summary>
        public T ToValue
        {
            get { return m_ToValue; }
        }

        /// <summary>
        /// Gets the starting value of the animation.
        /// </summary>
        public T FromValue
        {
            get { return m_FromValue; }
        }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AbstractPropertyAnimationInterval{T}"/> class.
        /// </summary>
        /// <param name="valueDelegate">Method delegate for setting the animated values.</param>
        /// <param name="duration">Duration of the animation.</param>
        /// <param name="fromValue">Starting value of the animation</param>
        /// <param name="toValue">Ending value of the animation</param>
        protected AbstractPropertyAnimationInterval(SetValueDelegate<T> valueDelegate, float duration, T fromValue, T toValue)
            : base(valueDelegate)
        {
            m_FromValue = fromValue;
            m_ToValue = toValue;

            // Rejecting zero and negative durations protects the division in OnManagedUpdate and
            // in the easing functions.
            if (duration <= 0.0f)
            {
                throw new ArgumentException("duration must be > 0");
            }
            else
            {
                m_Duration = duration;
            }            
        }

        #endregion

        #region Methods
        
        /// <summary>
        /// Abstract calculation of the different values.
        /// </summary>
        /// <param name="startValue">Start value of animation.</param>
        /// <param name="endValue">End value of animation.</param>
        /// <param name="persentageDone">Percentage of the animation cycle passed.</param>
        /// <returns>The new value.</returns>
        protected abstract T CalculateCurrentValue(T startValue, T endValue, float persentageDone);

        /// <summary>
        /// Updates the property animation.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <returns>true if the animation continues otherwise false.</returns>
        public override bool Update(float secondsElapsed)
        {
            // Once finished, further updates are ignored and report false, so the driver can drop
            // the animation.
            if (Finished)
            {
                return false;
            }

            // The start value is pushed only while no time has accumulated. A first update with 0
            // seconds therefore calls initialize again on the next update.
            if (m_SecondsElapsed == 0)
            {
                this.OnManagedInitialize();
            }

            float newSecondsElapsed;
            // The step is clamped so the accumulated time never passes the duration. Example:
            // duration 1, elapsed 0.9, step 0.3 advances by 0.1.
            if (m_SecondsElapsed + secondsElapsed < m_Duration)
            {
                newSecondsElapsed = secondsElapsed;
            }
            else
            {
                newSecondsElapsed = m_Duration - m_SecondsElapsed;
            }

            m_SecondsElapsed += newSecondsElapsed;

            // The last update runs at exactly the duration, so without easing the end value is set
            // exactly.
            OnManagedUpdate(m_SecondsElapsed);

            // The duration is always above 0, so the -1 comparison is always true here.
            if (m_Duration != -1.0f && m_SecondsElapsed >= m_Duration)
            {
              m_SecondsElapsed = m_Duration;
              this.Finished = true;
              this.OnAnimationFinished();
            }
            
            // Returns true even on the update that finishes the animation. The next call returns
            // false.
            return true;
        }

        /// <summary>
        /// Method called after initializing the animation.
        /// </summary>
        protected virtual void OnManagedInitialize()
        {
            ValueDelegate(m_FromValue);
        }

        /// <summary>
        /// Called while the animation is updating.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        protected virtual void OnManagedUpdate(float secondsElapsed)
        {
            float persentageDone = 0.0f;
            if (this.EasingMethod == null)
            {
              persentageDone = secondsElapsed / m_Duration;
            }
            else
            {
              // The easing result is used unclamped, so back and elastic curves can take the value
              // outside the from/to range.
              persentageDone = EasingMethod(secondsElapsed, m_Duration);
            }

            T newValue = this.CalculateCurrentValue(m_FromValue, m_ToValue, persentageDone);
            ValueDelegate(newValue);
        }

        #endregion
    }

    /// <summary>
    /// A delay animation between other animations which do not change anything.
    /// </summary>
    public class PropertyAnimationDelay : AbstractPropertyAnimationInterval<object>
    {
        /// <summary>
        /// A dummy method which is not doing anything.
        /// </summary>
        /// <param name="value">Nor the value</param>
        private static void DummyDelegateMethod(object value)
        { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="duration">The duration of the delay animation.</param>
        public PropertyAnimationDelay(float duration)
            : base(DummyDelegateMethod, duration, null, null)
        { }

        protected override void OnManagedUpdate(float secondsElapsed)
        {
        }

        protected override void OnManagedInitialize()
        {
        }

        protected override object CalculateCurrentValue(object startValue, object endValue, float persentageDone)
        {
            return null;
        }
    }

    /// <summary>
    /// A void property animation class working within an interval of [0.0f; 1.0f].
    /// </summary>
    public class PropertyAnimationIntervalFloat : AbstractPropertyAnimationInterval<float>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnimationIntervalFloat"/> class.
        /// </summary>
        /// <param name="valueDelegate">Method delegate for setting the animated values.</param>
        /// <param name="duration">Duration of the animation.</param>
        /// <param name="fromValue">Starting value of the animation.</param>
        /// <param name="toValue">Ending value of the animation.</param>
        public PropertyAnimationIntervalFloat(SetValueDelegate<float> valueDelegate, float duration, float fromValue, float toValue)
          : base(valueDelegate, duration, fromValue, toValue)
        {            
        }

        /// <summary>
        /// Calculation of new value.
        /// </summary>
        /// <param name="startValue">Start value of animation.</param>
        /// <param name="endValue">End value of animation.</param>
        /// <param name="persentageDone">Percentage of the animation cycle passed.</param>
        /// <returns>The new value.</returns>
        protected override float CalculateCurrentValue(float startValue, float endValue, float persentageDone)
        {
            // Linear interpolation. Example: from 10 to 20 at 0.25 gives 12.5.
            return startValue + ((endValue - startValue) * persentageDone);
        }
    }

    /// <summary>
    /// A void property animation class working with points within an interval of [0.0f; 1.0f].
    /// </summary>
    public class PropertyAnimationIntervalPoint : AbstractPropertyAnimationInterval<Point>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnimationIntervalPoint"/> class.
        /// </summary>
        /// <param name="valueDelegate">Method delegate for setting the animated values.</param>
        /// <param name="duration">Duration of the animation.</param>
        /// <param name="fromValue">Starting value of the animation.</param>
        /// <param name="toValue">Ending value of the animation.</param>
        public PropertyAnimationIntervalPoint(SetValueDelegate<Point> valueDelegate, float duration, Point fromValue, Point toValue)
            : base(valueDelegate, duration, fromValue, toValue)
        {
        }

        /// <summary>
        /// Calculation of new value.
        /// </summary>
        /// <param name="startValue">Start value of animation.</param>
        /// <param name="endValue">End value of animation.</param>
        /// <param name="persentageDone">Percentage of the animation cycle passed.</param>
        /// <returns>The new value.</returns>
        protected override Point CalculateCurrentValue(Point startValue, Point endValue, float persentageDone)
        {
            // Rounded per axis, so small steps can leave the point unchanged across several
            // updates.
            return new Point((int)Math.Round(startValue.X + ((endValue.X - startValue.X) * persentageDone)),
                (int)Math.Round(startValue.Y + ((endValue.Y - startValue.Y) * persentageDone)));
        }
    }

    /// <summary>
    /// A void property animation class working with point Fs within an interval of [0.0f; 1.0f].
    /// </summary>
    public class PropertyAnimationIntervalPointF : AbstractPropertyAnimationInterval<PointF>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAnimationIntervalPointF"/> class.
        /// </summary>
        /// <param name="valueDelegate">Method delegate for setting the animated values.</param>
        /// <param name="duration">Duration of the animation.</param>
        /// <param name="fromValue">Starting value of the animation.</param>
        /// <param name="toValue">Ending value of the animation.</param>
        public PropertyAnimationIntervalPointF(SetValueDelegate<PointF> valueDelegate, float duration, PointF fromValue, PointF toValue)
            : base(valueDelegate, duration, fromValue, toValue)
        {
        }

        /// <summary>
        /// Calculation of new value.
        /// </summary>
        /// <param name="startValue">Start value of animation.</param>
        /// <param name="endValue">End value of animation.</param>
        /// <param name="persentageDone">Percentage of the animation cycle passed.</param>
        /// <returns>The new value.</returns>
        protected override PointF CalculateCurrentValue(PointF startValue, PointF endValue, float persentageDone)
        {
            return new PointF(startValue.X + ((endValue.X - startValue.X) * persentageDone),
                startValue.Y + ((endValue.Y - startValue.Y) * persentageDone));
        }
    }
}
