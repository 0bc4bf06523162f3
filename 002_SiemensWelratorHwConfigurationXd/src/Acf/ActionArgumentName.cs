namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf
{
    /// <summary>
    /// This class delivers constants which are used as action argument names.
    /// </summary>
    public class ActionArgumentName
    {
        /// <summary>
        /// The container argument we accept for the ADD action.
        /// </summary>
        public const string Container = "Container";

        /// <summary>
        /// The name argument we accept for the NEW action.
        /// </summary>
        public const string Name = "Name";

        /// <summary>
        /// The position number argument we accept for the ADD action.
        /// </summary>
        public const string PositionNumber = "PositionNumber";

        /// <summary>
        /// The IsContainer argument we accept for the ADD action.
        /// </summary>
        public const string IsContainer = "IsContainer";

        /// <summary>
        /// The fixed argument we accept for the ADD action.
        /// </summary>
        public const string Fixed = "Fixed";

        // hide default constructor
        private ActionArgumentName() { }
    }
}
