/*
 * Scans an EAMTZ tag's comment in each culture the project uses and, under the Repair flag,
 * replaces texts holding rejected characters with sanitized ones. CheckObject derives the repair
 * switch from the mode. CheckRepairComment then checks each culture's text with the single-line
 * rule set and logs a repair or an error under the tag's name. It assigns the comment attribute
 * back to the tag only when something was repaired.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using Automation.ObjectFrame;
   using Automation.ObjectFrame.Meta;
   using Lang.Toolbox;
   using PlcLanguages.Utilities.XmlExtensions;
   using PlcLanguages.Utilities.Toolbox;
   using Automation.DomainModel;
   
   
   /// <summary>Checks EAMTZTag for inconsistencies.</summary>
   internal class EamtzTagCheck : IObjectCheck
   {
      /// <summary>Provides services to the EamtzTagCheck</summary>
      internal interface IServices
      {
         /// <summary>Gets the logger to use for logging found unwanted characters.</summary>
         IInvalidCharsLogger Logger { get; }
         /// <summary>Gets the current mode.</summary>
         Mode Mode { get; }
      }

      #region Construction and Destruction

      /// <summary>Creates a new instance of EamtzTagCheck.</summary>
      /// <param name="services">Services used by the EamtzTagCheck.</param>
      public EamtzTagCheck(IServices services)
      {
         if (services == null)
            throw new ArgumentNullException(nameof(services));

         m_Services = services;
      }

      #endregion

      #region Public Methods

      /// <summary>Gets the TypeId which the IObjectCheck takes responsibility for.</summary>
      public IEnumerable<TypeId> Responsibilities => EAMTZTagData.TypeId.ToEnumerable();

      /// <summary>Checks an ICoreObject for inconsistencies.</summary>
      /// <param name="objectToCheck">ICoreObject to check.</param>
      /// <returns>The result of the performed checks.</returns>
      public CheckResult CheckObject(ICoreObject objectToCheck)
      {
         // Repair depends only on the Repair bit; unlike the compile unit checks, there is no
         // writability test and no gate on the Check bit.
         var result =
            CheckRepairComment(objectToCheck, ((m_Services.Mode & Mode.Repair) > 0));
         return result;
      }
      #endregion

      #region Non Public Methods

      private CheckResult CheckRepairComment(ICoreObject tagObject, bool doRepair)
      {
         var result = CheckResult.None;

         CoreTextAttribute comment = tagObject.GetCoreAttributes().Comment;
         // Cultures come from the context's culture manager rather than from the comment itself,
         // so text in a culture not listed as used is not examined.
         IEnumerable<CultureInfo> cultures = CommentUtilities.GetCultureManager(tagObject.Context).GetUsedCultures();
         foreach (CultureInfo culture in cultures)
         {
            // A tag without a comment, or with no text in this culture, is skipped for that
            // culture.
            if (comment != null && comment[culture] != null)
            {
               string commentStr = comment[culture];
               int sanCom = StringSanitizer.Check(commentStr, RuleSet.SingleLineText);
               if (sanCom >= 0)
               {
                  string name = tagObject.GetCoreAttributes().Name;
                  if (doRepair)
                  {
                     comment[culture] = StringSanitizer.Sanitize(commentStr, RuleSet.SingleLineText);
                     // Only the text up to and including the first rejected character is logged;
                     // for example, a rejected character at index 4 logs the first five
                     // characters.
                     m_Services.Logger.LogRepair(commentStr.Substring(0, sanCom + 1), sanCom, "tag comment " + culture.EnglishName, name, "");
                     result |= CheckResult.ErrorRepaired;
                  }
                  else
                  {
                     // Without repair, the finding is logged as an error, not as a warning as in
                     // the compile unit checks.
                     m_Services.Logger.LogError(commentStr.Substring(0, sanCom + 1), sanCom, "tag comment " + culture.EnglishName, name);
                     result |= CheckResult.ErrorFound;
                  }
               }
            }
         }
         // Reassigned only after a repair, so check-only runs leave the tag's attribute untouched.
         if ((result & CheckResult.ErrorRepaired) != 0)
            tagObject.GetCoreAttributes().Comment = comment;

         return result;
      }

      #endregion

      #region Private Fields

      private readonly IServices m_Services;

      #endregion
   }
}
