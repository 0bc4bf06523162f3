namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.HelpService
{
    #region using directives

    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.FrameApplication.UserHelp;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;

    #endregion using directives

    /// <summary>
    /// Encapsulates methods of the framework for context help.
    /// </summary>
    public sealed class UserHelpConnector : IUserHelpConnector
    {
        /// <summary>
        /// The user help presenter
        /// </summary>
        private readonly UserHelpPresenter m_UserHelpPresenter = new UserHelpPresenter();

        /// <summary>
        /// Initializes a new instance of the <see cref="UserHelpConnector"/> class.
        /// </summary>
        public UserHelpConnector()
        {
        }

        /// <summary>
        /// Tries to show the user help topic.
        /// </summary>
        /// <param name="browsable">The current veiw.</param>
        /// <returns>
        /// No help topic: false otherwise true
        /// </returns>
        public bool TryShowUserHelp(IBrowsable browsable)
        {
            // The name from the browsable type's name attribute selects which property must exist
            // for help to be shown.
            var name = browsable.GetBrowsableType().GetNameOfNameAttribute();
            IPropertyContainer childContainer = browsable.AccessService<IPropertyContainer>();
            // Without a property container the help is shown anyway; a container lacking the
            // property means there is no help topic.
            if (childContainer != null)
            {
                IPropertyAdapter propertyAdapter = childContainer[name];
                if (propertyAdapter == null)
                {
                    return false;
                }
            }

            // Reaching here returns true whether or not the presenter found a topic.
            m_UserHelpPresenter.ShowUserHelp(browsable);
            return true;
        }
    }
}
