using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Animation
{
    /// <summary>
    /// A few Easing functions for animations. Easing functions specify the rate of change
    /// of an animation. Easing gives an animation realistic acceleration and deceleration
    /// and combining multiple functions can be used to achieve bounce, spring or custom effects.
    /// </summary>
    public static class EasingFunctions
    {
        /// <summary>
        /// Linear easing.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseLinear(float secondsElapsed, float duration)
        {
            // All easing functions divide by duration, so a duration of 0 gives infinity or NaN.
            // Callers in the interval animation always pass a duration above 0.
            return (secondsElapsed / duration);
        }

        /// <summary>
        /// Quadratic easing - accelerating.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseQuadIn(float secondsElapsed, float duration)
        {
            float t = (secondsElapsed / duration);

            return t * t;
        }

        /// <summary>
        /// Quadratic easing - decelerating.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseQuadOut(float secondsElapsed, float duration)
        {
            float t = (secondsElapsed / duration);

            // The mirror of EaseQuadIn: at t 0.5 it gives 0.75 and at t 1 it gives 1.
            return (-t * (t - 2));
        }

        /// <summary>
        /// Quadratic easing - accelerating until halfway, then decelerating.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseQuadInQuadOut(float secondsElapsed, float duration)
        {
            float t = (secondsElapsed / duration);

            // Each half is rescaled to the full range of its easing, so the curve is continuous:
            // at t 0.5 it gives 0.5 from both sides.
            return (t < 0.5f) ? EaseQuadIn(secondsElapsed * 2, duration) / 2 : 0.5f + EaseQuadOut(secondsElapsed * 2 - duration, duration) / 2;
        }

        /// <summary>
        /// Bounce off of the current value until coming to a rest at the final value.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseBounceOut(float secondsElapsed, float duration)
        {
            return EaseBounce(secondsElapsed / duration);
        }

        /// <summary>
        /// Easing helper for EaseBounceOut().
        /// </summary>
        /// <param name="t">The current easing time.</param>
        /// <returns>The easing multipler.</returns>
        private static float EaseBounce(float t)
        {
            // Four parabolas with the same curvature, each ending at 1. Example: t 4/11 gives
            // 7.5625 × 16/121 = 1.0, the first impact.
            if (t < 4 / 11.0)
                return 7.5625f * t * t;
            if (t < 8 / 11.0)
            {
                t -= 6 / 11.0f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 10 / 11.0)
            {
                t -= 9 / 11.0f;
                return 7.5625f * t * t + 0.9375f;
            }

            t -= 21 / 22.0f;
            return 7.5625f * t * t + 0.984375f;
        }

        /// <summary>
        /// Bounce around the current value before coming to rest at the final value.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseElasticOut(float secondsElapsed, float duration)
        {
            float t = (secondsElapsed / duration);

            float p = 0;

            // The ends are fixed exactly. Without this, the formula would give 1 plus a tiny sine
            // term at t 1 instead of exactly 1.
            if (t == 0 || t == 1)
            {
                p = t;
            }
            else
            {
                float s = 0.075f;
                // Decaying oscillation around 1 with a period of 0.3 in t. The 0.075 shift is a
                // quarter period.
                p = (float)(Math.Pow(2, -10 * t) * Math.Sin((t - s) * (2 * Math.PI) / 0.3f) + 1);
            }

            return p;
        }

        /// <summary>
        /// Do the animation a little beyond the value accelerating, then left to come back to value.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseBackOut(float secondsElapsed, float duration)
        {
            float t = (secondsElapsed / duration);
            t--;

            // Shifts t to the range -1..0. At t 0 the result is 0 and at t 1 it is 1, with
            // overshoot above 1 in between.
            return (t * t * (2.70158f * t + 1.70158f) + 1);
        }

        /// <summary>
        /// Do the animation a little bit diferent at first then go beyond the animation.
        /// </summary>
        /// <param name="secondsElapsed">The number of seconds elapsed since the animation started.</param>
        /// <param name="duration">The time, in seconds, the animation should take to complete.</param>
        /// <returns>The percentage the animation has finished.</returns>
        public static float EaseBackIn(float secondsElapsed, float duration)
        {
            float t = (secondsElapsed / duration);

            // Goes slightly below 0 early on. It is 0 at t 0 and 2.70158 − 1.70158 = 1 at t 1.
            return t * t * (2.70158f * t - 1.70158f);
        }
    }
}
