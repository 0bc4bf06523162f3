namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// The names of the user attributes that set how a block icon shows its parameter fields (the same names as
    /// <see cref="UserAttribute"/> gives them).
    /// </summary>
    public static class UserAttributeDefines
    {
        public const string HiddenAssignment = UserAttribute.S7_HiddenAssignment;

        public const string PredefinedAssignment = UserAttribute.S7_PredefinedAssignment;

        public const string ShowAssignmentIfParamsNotIdentical = UserAttribute.S7_ShowAssignmentIfParamsNotIdentical;
    }
}
