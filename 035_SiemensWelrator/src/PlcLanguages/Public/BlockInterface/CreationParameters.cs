namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using Siemens.Welrator.PlcLanguages.BlockInterface._MemberAccess;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>Provide the information for member creation</summary>
    [System.Diagnostics.DebuggerDisplay("create name={Name}  type={Type}")]
    [PublicUse]
    public class CreationParameters
    {
        #region Basic Interface

        /// <summary>Gets or sets the name to create.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the type to create.</summary>
        public string Type { get; set; }

        /// <summary>Gets or sets the location to create the new member.</summary>
        public ParameterArea Remanence { get; set; }

        /// <summary>Gets or sets the value to create.</summary>
        public string Value { get; set; }

        /// <summary>Gets or sets the member's accessibility.</summary>
        public Accessibility MemberAccessibility { get; set; }

        /// <summary>Gets or sets a value indicating whether this member should overlay a 'previous' member</summary>
        public bool IsOverlayMember { get; set; }

        /// <summary>Gets or sets the overlay member's parent member. This member will be used to resolve the overlay member.</summary>
        public IMember OverlayMember { get; set; }

        /// <summary>Gets or sets the comment string.</summary>
        public string CommentText { get; set; }

        /// <summary>Gets or sets the comment.</summary>
        public CoreTextAttribute Comment { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is user deletable.</summary>
        public bool IsUserDeletable { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is user visible in the programming environment.</summary>
        public bool IsUserVisible { get; set; }

        /// <summary>Gets or sets a value indicating whether this instance is user readonly in the programming environment.</summary>
        public bool IsUserReadOnly { get; set; }

        /// <summary>Gets or sets a value indicating whether the comment is readonly.</summary>
        public bool IsCommentUserReadOnly { get; set; }

        /// <summary>Gets or sets a value indicating whether the member is accessible via HMI.
        /// This property only effects accessibility if <see cref="IMemberDataView.TypeData"/> is not symbolic</summary>
        public bool IsHMIRelevant { get; set; }

        /// <summary>Gets or sets a value indicating whether the member is visible in HMI.
        /// This property only effects accessibility if <see cref="IMemberDataView.TypeData"/> is not symbolic</summary>
        public bool IsHMIVisible { get; set; }

        /// <summary>Gets or sets a value indicating whether the member is readonly in HMI.
        /// This property only effects accessibility if <see cref="IMemberDataView.TypeData"/> is not symbolic</summary>
        public bool IsHMIReadOnly { get; set; }

        /// <summary>Gets or sets a value indicating whether the member is a setpoint.</summary>
        public bool SetPoint { get; set; }

        /// <summary>Gets or sets the library compiler switch. Default to null.</summary>
        public string PlcLibElementSelector { get; set; }

        /// <summary>
        /// Forwards to PlcLibElementSelector; both names read and write the same value.
        /// </summary>
        [System.Obsolete("Will be dropped in V16. Please use property PlcLibElementSelector instead.")]
        public string LibraryCompilerSwitch
        {
            get { return PlcLibElementSelector; }
            set { PlcLibElementSelector = value; }
        }

        /// <summary>Gets or sets an dom form business logic data.</summary>
        public object Tag { get; set; }

        /// <summary>Gets or sets the member creation counter.</summary>
        public int MemberCreationCounter { get; set; }

        /// <summary>
        /// Gets or sets a value whether the block interface extensions that are connected to the block communication layer
        /// should be used to verify member creation parameters.
        /// </summary>
        public bool VerifyWithExtensions { get; set; }

        public ICompileMessage CreationError { get; set; }

        /// <summary> Gets or sets the paste data during creation of member </summary>
        public PasteData PasteData { get; set; }

        #endregion

        /// <summary>Initializes a new instance of the <see cref="CreationParameters"/> class.</summary>
        /// <param name="type">The type.</param>
        public CreationParameters(string type)
        {
            // Defaults for every constructor: public, remanence NotSet, user deletable and
            // visible, HMI relevant and visible.
            Type = type;
            MemberAccessibility = Accessibility.Public;
            // NotSet means no area is chosen by these parameters.
            Remanence = ParameterArea.NotSet;
            IsUserDeletable = true;
            IsUserVisible = true;
            IsHMIVisible = true;
            IsHMIRelevant = true;
            // Flags not set here stay false, e.g. IsUserReadOnly, IsHMIReadOnly,
            // IsCommentUserReadOnly, IsOverlayMember and VerifyWithExtensions.
            // MemberCreationCounter stays 0, and Name, Value, Comment, CommentText and
            // PlcLibElementSelector stay null.
            SetPoint = false;
        }

        /// <summary>Initializes a new instance of the <see cref="CreationParameters"/> class.</summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        public CreationParameters(string name, string type)
            : this(type)
        {
            // Each wider constructor chains to the narrower one, so the defaults above are always
            // applied first and a later argument never overrides them.
            Name = name;
        }

        /// <summary>Initializes a new instance of the <see cref="CreationParameters"/> class.</summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="value">Initial value.</param>
        public CreationParameters(string name, string type, string value)
            : this(name, type)
        {
            // Stored as given; null is kept.
            Value = value;
        }

        /// <summary>Initializes a new instance of the <see cref="CreationParameters"/> class.</summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="value">Initial value.</param>
        /// <param name="comment">comment for the created member</param>
        public CreationParameters(string name, string type, string value, CoreTextAttribute comment)
            : this(name, type, value)
        {
            // Only Comment is set here. CommentText is a separate property and no constructor sets
            // it.
            Comment = comment;
        }
    }
}
