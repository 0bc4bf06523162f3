using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

using Siemens.Welrator.Safety.UI.Controls;
using Siemens.Welrator.Safety.UI.DataBinding;
using Siemens.Welrator.Safety.UI.WebUsers;

namespace Siemens.Welrator.Safety.UI.DataBinding
{
    /// <summary>
    /// Property container for the WebUsers. Contains a list of properties relevant for the grid representation.
    /// </summary>
    internal class WebUserPropertyContainer : BasePropertyContainer
    {
        #region construction / destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="WebUserPropertyContainer" /> class.
        /// </summary>
        /// <param name="presentation">The web user presentation.</param>
        public WebUserPropertyContainer(IWebAdminPresentation presentation)
        {
            // The list fixes the column order. The map keys below must match these names exactly.
            PropertyList.Add("WebUserName");
            PropertyList.Add("OfflineAccessRight");
            PropertyList.Add("OnlineAccessRight");

            // The access-right texts are resolved once here, so later changes to the presentation
            // are not reflected.
            var webUserNameAdapter = new WebUserNameAdapter(presentation.UserName);
            var offlineAccessRightAdapter = new OfflineAccessRightAdapter(GetAccessRightMultiLanguageString(presentation.OfflineAccessRight));
            var onlineAccessRightAdapter = new OnlineAccessRightAdapter(GetAccessRightMultiLanguageString(presentation.OnlineAccessRight));

            AdapterMap.Add("WebUserName", webUserNameAdapter);
            AdapterMap.Add("OfflineAccessRight", offlineAccessRightAdapter);
            AdapterMap.Add("OnlineAccessRight", onlineAccessRightAdapter);
        }

        /// <summary>Gets the access right multi language string.</summary>
        /// <param name="accessRight">The access right.</param>
        /// <returns><see cref="MultiLanguageString"/> - Access Right as Multi/Language</returns>
        private MultiLanguageString GetAccessRightMultiLanguageString(WebAdminAccessRight accessRight)
        {
            MultiLanguageString returnValue;

            switch (accessRight)
            {
                // An FAdmin right is shown as a plain "X" mark, not as a localized text.
                case WebAdminAccessRight.FAdmin:
                    returnValue = new MultiLanguageString("X");
                    break;
                case WebAdminAccessRight.NoOnlineConnection:
                    returnValue = new MultiLanguageString("NoOnlineConnection", typeof(FailsafeWebUsersLeaf));
                    break;
                // Any other right shows as an empty cell.
                default:
                    returnValue = new MultiLanguageString(string.Empty);
                    break;
            }

            return returnValue;
        }
        #endregion construction & destruction
    }
}
