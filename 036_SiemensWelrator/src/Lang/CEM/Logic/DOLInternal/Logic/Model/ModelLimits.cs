namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Provides the limits of the model.
    /// </summary>
    public static class ModelLimits
    {
        /// <summary>
        /// The minimum number of groups.
        /// </summary>
        public const int Groups_Min = 1;
        /// <summary>
        /// The maximum number of groups.
        /// </summary>
        public const int Groups_Max = 250;
        /// <summary>
        /// The minimum number of causes or effects.
        /// </summary>
        public const int CauseOrEffect_Min = 0;
        /// <summary>
        /// The maximum number of causes or effects.
        /// </summary>
        public const int CauseOrEffect_Max = 250;
        /// <summary>
        /// The minimum number of intersection columns of an effect.
        /// </summary>
        public const int IntersectionColumnCount_Min = 1;
        /// <summary>
        /// The maximum number of intersection columns of an effect.
        /// </summary>
        public const int IntersectionColumnCount_Max = 5;
        /// <summary>
        /// The minimum "X-out-of-N" number of an intersection.
        /// </summary>
        public const int Intersection_XooN_Min = 1;
        /// <summary>
        /// The maximum "X-out-of-N" number of an intersection.
        /// </summary>
        public const int Intersection_XooN_Max = 99;
        /// <summary>
        /// The maximum number of pins.
        /// </summary>
        public const int Pins_Max = 100;
    }
}
