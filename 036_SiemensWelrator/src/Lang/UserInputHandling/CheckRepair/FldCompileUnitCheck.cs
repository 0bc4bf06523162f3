/*
 * Checks LAD and FBD compile units in two ways: literal-constant display names inside the unit's
 * XML, and the unit's floating comments. CheckCompileUnit runs both and ORs their flags. The XML
 * check runs only under the Check bit and skips empty units. It reports an XML load failure as
 * ErrorFound and only warns about bad names, never rewriting them. Floating comments are handed to
 * the model helper with the mode unchanged.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System;
   using System.Xml;
   using PlcLanguages.BlockLogic;

   internal partial class FldCompileUnitCheck : ICompileUnitCheck
   {
      #region Interfaces

      internal interface IServices
      {
         IInvalidCharsLogger Logger { get; }
         Mode Mode { get; }
         IModelHelper ModelHelper { get; }
         IXmlHelper XmlHelper { get; }
      }

      #endregion
      #region Construction and Destruction

      public FldCompileUnitCheck(IServices services)
      {
         if(services == null)
            throw new ArgumentNullException("services");

         m_Services = services;
      }

      #endregion
      #region Public Methods

      /// <summary>
      /// The function-diagram languages (LAD and FBD), whose literal constants and floating comments this check reads.
      /// </summary>
      public System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage> Languages
      {
         get { return new[] { Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.LAD, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.FBD }; }
      }

      public CheckResult CheckCompileUnit(ICompileUnit compileUnit)
      {
         // The | operator evaluates both checks, so floating comments are checked even when the
         // XML check found errors.
         var result =
            CheckCompileUnitData(compileUnit, m_Services.Mode) |
            CheckFloatingComments(compileUnit, m_Services.Mode);
         return result;
      }
      #endregion Public methods

      #region Non Public Methods

      /// <summary>
      /// Checks the data of a compile unit for inconsistencies.
      /// </summary>
      /// <param name="compileUnit">The CompileUnit which data shall be checked.</param>
      private CheckResult CheckCompileUnitData(ICompileUnit compileUnit, Mode mode)
      {
         CheckResult result = CheckResult.None;

         // Without the Check bit, this returns None at once; the floating-comment check decides
         // for itself under the same mode.
         if ((mode & Mode.Check) == 0)
            return result;

         if(!compileUnit.IsEmpty)
         {
            XmlDocument data;
            try
            {
               // Reading the XmlDocument property can throw XmlException; catching it turns a
               // malformed unit into one logged error instead of an aborted run.
               data = compileUnit.XmlDocument;
            }
            catch(XmlException ex)
            {
               int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
               m_Services.Logger.LogXmlError(string.Format(
                  "Loading xml of compile unit #{0} (RefId: {1}) threw exception: \"{2}\"",
                  compileUnitNumber, compileUnit.RefID, ex.Message));

               // A unit whose XML cannot be loaded counts as ErrorFound, and no names are checked
               // for it.
               return CheckResult.ErrorFound;
            }

            // Every node with a DisplayName attribute is checked with the single-line rule set.
            // For each failing node, the callback logs one warning and returns ErrorFound without
            // changing the node, even in Repair mode.
            XmlNodeList nodes = m_Services.XmlHelper.GetNodesWithAttribute(data, "DisplayName");
            result = m_Services.XmlHelper.CheckNodes(nodes, "DisplayName",
               s => StringSanitizer.Check(s, RuleSet.SingleLineText),
               (node, value, ixError) =>
               {
                  int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                  m_Services.Logger.LogWarning(value, ixError, "literal constant",
                     string.Format("literal constant in compile unit #{0} (RefId: {1})",
                        compileUnitNumber, compileUnit.RefID));

                  return CheckResult.ErrorFound;
               });
         }

         return result;
      }

      /// <summary>
      /// Checks the floating comments of a compile unit for inconsistencies.
      /// </summary>
      /// <param name="compileUnit">The CompileUnit which floating comments shall be checked.</param>
      private CheckResult CheckFloatingComments(ICompileUnit compileUnit, Mode mode)
      {
         return m_Services.ModelHelper.CheckElementComments(compileUnit, mode, "floating comment");
      }

      #endregion
      #region Private Fields

      private readonly IServices m_Services;

      #endregion
   }
}
