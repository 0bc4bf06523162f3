namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The feedback of the Openness import and export: its domain and the ids of its messages (each the name of its constant).
    /// </summary>
    public static class FeedBackOpenness
    {
        /// <summary>The feedback domain of the Openness messages.</summary>
        public const string LocalizationContext = "FeedbackOpenness";

        public const string Openness_FeedBack_InstructionNotFoundWithoutVersion = "Openness_FeedBack_InstructionNotFoundWithoutVersion";
        public const string Openness_FeedBack_MissingAttribute = "Openness_FeedBack_MissingAttribute";
        public const string Openness_FeedBack_MissingNode = "Openness_FeedBack_MissingNode";
        public const string Openness_Feedback_AttributeNotSupported = "Openness_Feedback_AttributeNotSupported";
        public const string Opns_Fbk_DuplicatedNode = "Opns_Fbk_DuplicatedNode";
        public const string Opns_Fbk_NotSupportedNodeCombination = "Opns_Fbk_NotSupportedNodeCombination";
        public const string Opns_Fbk_NotSupportedTagOrAttr = "Opns_Fbk_NotSupportedTagOrAttr";
        public const string Opns_Fbk_ShortFormDoesNotSupported = "Opns_Fbk_ShortFormDoesNotSupported";
        public const string Opns_Fbk_WrongScopeConstellation = "Opns_Fbk_WrongScopeConstellation";
    }
}
