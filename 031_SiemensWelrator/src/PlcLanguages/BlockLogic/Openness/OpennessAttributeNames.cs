namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The attribute and element names of the Openness XML views (each the name of its constant).
    /// </summary>
    public static class OpennessAttributeNames
    {
        public const string Height = "Height";
        public const string Number = "Number";
        public const string Start = "Start";
        public const string TransitionRef = "TransitionRef";
        public const string ViewInfo = "ViewInfo";
        public const string Width = "Width";
        public const string XPos = "XPos";
        public const string YPos = "YPos";
    }
}
