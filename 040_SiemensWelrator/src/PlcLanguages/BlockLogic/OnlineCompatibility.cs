/*
 * Builds the user-facing feedback message for a version mismatch between an online PLC and the
 * offline project, and returns the actions that mismatch forbids. The public method picks a
 * message id and its parameters from the target environment and the online version. The private
 * overload creates the message cell through the feedback service. A helper formats versions
 * without their update part.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
/// <summary>
/// Helper methods around the compatibility check for LCS project when going online.
/// </summary>
internal static class OnlineCompatibility
{
    #region Constants

    /// <summary>
    /// Lower bound: in advanced environments, online versions whose raw enum value is below this
    /// get the "below V14" message.
    /// </summary>
    private const ProjectVersion ProjectVersionV14 = ProjectVersion.V14_00;
    /// <summary>
    /// Upper bound: in advanced environments, only a higher major version than this one's produces
    /// the "newer major" message; a V21 update or service pack does not.
    /// </summary>
    private const ProjectVersion ProjectVersionV21 = ProjectVersion.V21_00;

    #endregion

    #region Methods

        public static ProhibitedActions CreateInvalidVersionFeedbackMessageCell( VELVOTROInfo onlineTarget, ProjectVersion onlineVersion, ProjectVersion offlineVersion, out IMessageCell reason )
        {
            if ( onlineTarget == null )
            {
                throw new ArgumentNullException( nameof( onlineTarget ) );
            }

            // Relies on the enum order of target environments: Smart200 and every environment
            // ordered after it count as advanced.
            bool isAdvancedEnvironment = onlineTarget.Environment >= Welrator.Lang.Blocks.DOLExternal.TargetEnvironment.Smart200;
            string messageId;
            object[] messageParam;

            // The uint casts compare the raw enum values, so this works only because later project
            // versions have larger values.
            if ( isAdvancedEnvironment
                 && (uint)onlineVersion < (uint)ProjectVersionV14 )
            {
                // below V14
                messageId = "BL_BLOCK_INVALID_VERSION_2";
                messageParam = new object[] { "V" + BuildVersionStringWithoutUpdatePart( onlineVersion ) };
            }
            else if ( isAdvancedEnvironment && ProjectVersionUtil.Major( onlineVersion ) > ProjectVersionUtil.Major( ProjectVersionV21 ) )
            {               
                // newer major version than V21
                messageId = "BL_BLOCK_INVALID_VERSION";
                messageParam = new object[] { "V" + BuildVersionStringWithoutUpdatePart( onlineVersion ) };
            }
            else
            {
                // Fallback for non-advanced environments and for advanced ones within the
                // supported range. Both online and offline versions are passed, without the "V"
                // prefix the other two messages add.
                messageId = "BL_RELEASE_INVALID_VERSION";
                messageParam = new object[] { BuildVersionStringWithoutUpdatePart( onlineVersion ), BuildVersionStringWithoutUpdatePart( offlineVersion ) };
            }

            return CreateInvalidVersionFeedbackMessageCell( onlineTarget, out reason, messageId, messageParam );
        }

    /// <summary>
    /// Creates/Initializes the feedback message cell related attributes for invalid version error given version.
    /// </summary>
    private static ProhibitedActions CreateInvalidVersionFeedbackMessageCell( VELVOTROInfo onlineTarget, out IMessageCell reason, string messageId, object[] messageParam )
    {
      IFeedbackService feedbackService = onlineTarget.DlcLocater().GetCommonService<Automation.CommonServices.IFeedbackService>();
      
      // Saved and restored after creating the cell, so the default context keeps its title
      // whatever the cell creation does to it.
      MultiLanguageString defaultFeedbackTitle = feedbackService.DefaultContext.TitleMultiLanguageString;
      
      // Only the message parameters are supplied; the first argument is null.
      var mcParams = new MessageCellParameters( null, messageParam );
      reason = feedbackService.CreateMessageCell(
        "FeedbackBlocklogic",
        messageId,
        new MultiLanguageString( "BL_INVALID_VERSION_TITLE", "Siemens.Welrator.Lang.BlockLogic", "Siemens.Welrator.PlcLanguages.BlockLogic.FeedbackBlocklogic" ),
        mcParams );
      feedbackService.DefaultContext.TitleMultiLanguageString = defaultFeedbackTitle;
      // Every invalid version blocks backup and both program start modes.
      return ProhibitedActions.Backup | ProhibitedActions.StartProgDebug | ProhibitedActions.StartProgNormal;
    }

    private static string BuildVersionStringWithoutUpdatePart( ProjectVersion version )
    {
      // The update part is stripped before conversion, and the first character of the converted
      // string is dropped.
      string vstr = Siemens.Automation.DomainServices.VersionConverter.ConvertToFullVersionString( ProjectVersionUtil.ToVersion( ProjectVersionUtil.WithoutUpdate( version ) ) );
      vstr = vstr.Substring( 1 );

      // If the converter yields "V18 SP1", dropping the first character gives "18 SP1", which is
      // mapped to "18".
      if ( vstr.Equals( "18 SP1" ) )
      {
        // patch to remove the service pack part to be compatible with message definition
        vstr = "18";
      }

      return vstr;
    }

    #endregion
}
}
