namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    /// The view elements that mark the members of a view as read-only, by the name editors test them.
    /// </summary>
    public static class ETElements
    {
        /// <summary>The members of the view are read-only.</summary>
        public const ViewElements MemberSpecialIsReadOnly = ViewElements.ReadOnly;

        /// <summary>The members of the view, writable otherwise, are read-only.</summary>
        public const ViewElements WritableMemberSpecialIsReadOnly = ViewElements.ReadOnly;
    }
}
