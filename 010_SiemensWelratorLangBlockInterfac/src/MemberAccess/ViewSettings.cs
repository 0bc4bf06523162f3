namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
    using PlcLanguages.Public.BlockInterface;

    /// <summary>
    /// View restriction for member views
    /// </summary>
    sealed class  ViewSettings
    {
        /// <summary>
        /// Can view display the base member
        /// </summary>
        public bool CanShowBaseMember { get; }

        /// <summary>
        /// Can view display the members contained in external types
        /// </summary>
        public bool CanShowMembersOfExternalType { get; }

        /// <summary>
        /// Can view used hidden members
        /// </summary>
        public bool CanShowHiddenMembers { get; }

        /// <summary>
        /// Can view display overlay members
        /// </summary>
        public bool CanShowOverlayMembers { get; }

        /// <summary>
        /// Can view display the string chars
        /// </summary>
        public bool CanShowStringChars { get; }

        /// <summary>
        /// Can show children with experimental EditorViewFilter
        /// </summary>
        public bool CanShowChildrenWithEditorViewFilter { get; }

        /// <summary>
        /// Can view show all valid base members
        /// </summary>
        public bool CanShowAllBaseMembers { get; }

        /// <summary>
        /// Can view show all sections
        /// </summary>
        public bool CanShowAllSections { get; }

        /// <summary>
        /// Can view show members from DB
        /// </summary>
        public bool CanShowSectionMembers { get; }

        /// <summary>
        /// view cannot display any interface member
        /// </summary>
        public bool CanShowNoneElement { get; }

        /// <summary>
        /// View can display the call parameters (view all always show call params)
        /// </summary>
        public bool CanShowCallParameterElements { get; }

        /// <summary>
        /// View can display the static section
        /// </summary>
        public bool CanShowStaticSection { get; }

        /// <summary>
        /// View can display the temp section
        /// </summary>
        public bool CanShowTempSection { get; }

        /// <summary>
        /// View can display the constant section
        /// </summary>
        public bool CanShowConstantSection { get; }

        /// <summary>
        /// View can show (some) parameter section(s)
        /// </summary>
        public bool CanShowParameterSections { get; }

        /// <summary>
        /// Creates an Instance of <see cref="ViewSettings"/>.
        /// </summary>
        /// <param name="view">The view to be restricted by the new instance.</param>
        public ViewSettings ( IMemberViewPrivate  view)
        {
            // Each switch below is true only when every bit of its flag is set in the view's
            // elements.
            ViewElements    elements                     = view.ViewElements;

            // True only when no flag at all is set.
            CanShowNoneElement                           = elements == 0;
            CanShowBaseMember                            = (elements & ViewElements.Parent                           ) == ViewElements.Parent;
            CanShowMembersOfExternalType                 = (elements & ViewElements.ExternalChildren                 ) == ViewElements.ExternalChildren;
            CanShowHiddenMembers                         = (elements & ViewElements.Hidden                           ) == ViewElements.Hidden;
            CanShowOverlayMembers                        = (elements & ViewElements.Overlay                          ) == ViewElements.Overlay;
            CanShowStringChars                           = (elements & ViewElements.StringChars                      ) == ViewElements.StringChars;
            // Same test as the other flags: every bit of ChildrenWithEditorViewFilter must be set
            // in the view's elements.
            CanShowChildrenWithEditorViewFilter         = (elements & ViewElements.ChildrenWithEditorViewFilter     ) == ViewElements.ChildrenWithEditorViewFilter;
            CanShowAllBaseMembers                        = (elements & ViewElements.BaseSections                     ) == ViewElements.BaseSections      ;
            CanShowAllSections                           = (elements & ViewElements.AllSections                      ) == ViewElements.AllSections       ;
            CanShowSectionMembers                        = (elements & ViewElements.SectionMembers                   ) == ViewElements.SectionMembers    ;
            CanShowCallParameterElements                 = (elements & ViewElements.CallParameterElements            ) == ViewElements.CallParameterElements;
            CanShowStaticSection                         = (elements & ViewElements.StaticSection                    ) == ViewElements.StaticSection     ;
            CanShowTempSection                           = (elements & ViewElements.TempSection                      ) == ViewElements.TempSection       ;
            CanShowConstantSection                       = (elements & ViewElements.ConstantSection                  ) == ViewElements.ConstantSection   ;
            // ParameterSections may combine several bits; all of them must be set for this switch
            // to be true.
            CanShowParameterSections                     = (elements & ViewElements.ParameterSections                ) == ViewElements.ParameterSections ;
        }
    }
}
