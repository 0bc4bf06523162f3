/*
 * Scans a compile unit's title and comment in every culture for characters the sanitizer rejects.
 * Titles use the single-line rule set and comments use the multi-line one. CheckCompileUnit runs
 * the title pass and then the comment pass and ORs their flags. Each pass edits the unit's
 * dictionary in place when the injected mode has the Repair bit and the unit's parent is writable;
 * otherwise it only warns. Every finding is logged with the unit's number, RefID and culture name.
 * A pass assigns its dictionary back to the unit only after a repair.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.Linq;
   using PlcLanguages.Utilities.XmlExtensions;
   using BlockHandling.DOLExternal;
   using PlcLanguages.BlockLogic;

   internal class CommonCompileUnitCheck : ICompileUnitCheck
   {
      #region Interfaces

      /// <summary>
      /// Implemented by the DI container, which passes itself in, so Mode and Logger are read
      /// through it at each access.
      /// </summary>
      internal interface IServices
      {
         IInvalidCharsLogger Logger { get; }
         Mode Mode { get; }
         IModelHelper ModelHelper { get; }
         IXmlHelper XmlHelper { get; }
         string GetName(IIECPLObject iecplObject);
      }

      #endregion

      #region Construction and Destruction

      public CommonCompileUnitCheck(IServices services)
      {
         if (services == null)
            throw new ArgumentNullException(nameof(services));

         m_Services = services;
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Yields every ProgrammingLanguage value except Unknown, so the container registers this
      /// check under each known language, beside any language-specific checks.
      /// </summary>
      public IEnumerable<ProgrammingLanguage> Languages
      {
         get
         {
            return ((int[])Enum.GetValues(typeof(ProgrammingLanguage))).Where(
               i => i != (int)ProgrammingLanguage.Unknown).Cast<ProgrammingLanguage>();
         }
      }

      /// <summary>
      /// Checks a CompileUnit for inconsistencies.
      /// </summary>
      /// <param name="compileUnit">CompileUnit to check.</param>
      /// <returns>The result of the performed check(s).</returns>
      public CheckResult CheckCompileUnit(ICompileUnit compileUnit)
      {
         // The non-short-circuit | runs both passes whatever the title pass returns; in check-only
         // mode a bad title and a clean comment give ErrorFound from the title pass and None from
         // the comment pass.
         CheckResult result =
            CheckTitle(compileUnit, m_Services.Mode) |
            CheckComment(compileUnit, m_Services.Mode);
         return result;
      }
      #endregion
 
      #region Non Public Methods

      /// <summary>
      /// Checks the title of a compile unit for inconsistencies.
      /// </summary>
      /// <param name="compileUnit">
      /// The CompileUnit which title shall be checked.
      /// </param>
      private CheckResult CheckTitle(ICompileUnit compileUnit, Mode mode)
      {
         var result = CheckResult.None;

         IDictionary<CultureInfo, string> titleDictionary = compileUnit.TitleDictionary;
         // Keys are copied to an array first because, when repairing, the loop assigns into the
         // same dictionary it walks.
         foreach (CultureInfo culture in titleDictionary.Keys.ToArray())
         {
            string title = titleDictionary[culture];
            // Check returns the index of the first rejected character, or a negative value when
            // the title passes; that index goes to the logger unchanged.
            int ixError = StringSanitizer.Check(title, RuleSet.SingleLineText);
            if (ixError >= 0)
            {
               // The compile unit number is looked up only once a finding exists, and it is used
               // in both the repair and the warning message.
               int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
               // Repair needs both the Repair flag and a writable parent; in Repair mode with a
               // read-only parent, the finding falls to the warning branch and counts as
               // ErrorFound.
               if ((mode & Mode.Repair) != 0 && m_Services.ModelHelper.IsWritable(compileUnit.Parent))
               {
                  // Only this culture's entry is replaced. LogRepair still receives the original
                  // title and the parent's extended name.
                  titleDictionary[culture] = StringSanitizer.Sanitize(title, RuleSet.SingleLineText);
                  m_Services.Logger.LogRepair(title, ixError, "compile unit title",
                     String.Format("compile unit #{0} (RefId: {1}) in {2} culture",
                         compileUnitNumber, compileUnit.RefID, culture.EnglishName),
                         m_Services.GetName(compileUnit.Parent));

                  result |= CheckResult.ErrorRepaired;
               }
               else
               {
                  m_Services.Logger.LogWarning(title, ixError, "compile unit title",
                     String.Format("compile unit #{0} (RefId: {1}) in {2} culture",
                         compileUnitNumber, compileUnit.RefID, culture.EnglishName));

                  result |= CheckResult.ErrorFound;
               }
            }
         }
         // The dictionary goes back to the compile unit only when at least one entry was repaired,
         // so a check-only run never assigns the property.
         if ((result & CheckResult.ErrorRepaired) != 0)
            compileUnit.TitleDictionary = titleDictionary;

         return result;
      }

      /// <summary>
      /// Checks the comment of a compile unit for inconsistencies.
      /// </summary>
      /// <param name="compileUnit">The CompileUnit which comment shall be checked.</param>
      private CheckResult CheckComment(ICompileUnit compileUnit, Mode mode)
      {
         var result = CheckResult.None;

         IDictionary<CultureInfo, string> commentDictionary = compileUnit.CommentDictionary;
         foreach (CultureInfo culture in commentDictionary.Keys.ToArray())
         {
            string comment = commentDictionary[culture];
            // Comments are checked and sanitized with the multi-line rule set instead of the
            // single-line one; otherwise this pass follows CheckTitle step for step, including the
            // write-back rule.
            int ixError = StringSanitizer.Check(comment, RuleSet.MultiLineText);
            if (ixError >= 0)
            {
               int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
               if ((mode & Mode.Repair) != 0 && m_Services.ModelHelper.IsWritable(compileUnit.Parent))
               {
                  commentDictionary[culture] = StringSanitizer.Sanitize(comment, RuleSet.MultiLineText);
                  m_Services.Logger.LogRepair(comment, ixError, "compile unit comment",
                      String.Format("compile unit #{0} (RefId: {1}) in {2} culture",
                          compileUnitNumber, compileUnit.RefID, culture.EnglishName),
                          m_Services.GetName(compileUnit.Parent));

                  result |= CheckResult.ErrorRepaired;
               }
               else
               {
                  m_Services.Logger.LogWarning(comment, ixError, "compile unit comment",
                     String.Format("compile unit #{0} (RefId: {1}) in {2} culture",
                         compileUnitNumber, compileUnit.RefID, culture.EnglishName));

                  result |= CheckResult.ErrorFound;
               }
            }
         }
         if ((result & CheckResult.ErrorRepaired) != 0)
            compileUnit.CommentDictionary = commentDictionary;

         return result;
      }

      #endregion

      #region Private Fields

      /// <summary>
      /// Set once by the constructor, which rejects null, so both passes use it without a null
      /// test.
      /// </summary>
      private readonly IServices m_Services;

      #endregion
   }
}
