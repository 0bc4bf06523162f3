/*
 * Checks GRAPH compile units, reading the mode once and choosing a path by the unit's own
 * language. A unit whose language equals GRAPH has its element comments checked through the model
 * helper; any other unit goes through CheckGraphCompileUnit. That method runs only under the Check
 * bit and skips empty units. It reports unreadable XML as ErrorFound and warns about bad text in
 * Token elements and bad names in ParaExpression elements, changing neither.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System;
   using System.Xml;
   using PlcLanguages.BlockLogic;
   // The GRAPH language as the compile unit names its languages.
   using IecProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

   internal partial class GraphCompileUnitCheck : ICompileUnitCheck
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

      public GraphCompileUnitCheck(IServices services)
      {
         if(services == null)
            throw new ArgumentNullException(nameof(services));

         m_Services = services;
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// GRAPH, whose compile units and element comments this check reads.
      /// </summary>
      public System.Collections.Generic.IEnumerable<Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage> Languages
      {
         get { return new[] { Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.GRAPH }; }
      }

      public CheckResult CheckCompileUnit(ICompileUnit compileUnit)
      {
         var result = CheckResult.None;
         Mode mode = m_Services.Mode;

         // Both sides are cast to int, so the match rests only on the numeric value of GRAPH.
         if((int)compileUnit.ProgrammingLanguage == (int)IecProgrammingLanguage.GRAPH)
            result |= CheckGraphAddInfos(compileUnit, mode);
         else
            result |= CheckGraphCompileUnit(compileUnit, mode);

         return result;
      }

      public CheckResult CheckGraphAddInfos(ICompileUnit compileUnit, Mode mode)
      {
         // The mode is passed unchanged, so whether element comments are repaired is decided by
         // the model helper.
         return m_Services.ModelHelper.CheckElementComments(compileUnit, mode, "graph element comment");
      }

      public CheckResult CheckGraphCompileUnit(ICompileUnit compileUnit, Mode mode)
      {
         var result = CheckResult.None;

         // Without the Check bit, nothing below runs and the result is None.
         if ((mode & Mode.Check) == 0)
            return result;

         if (!compileUnit.IsEmpty)
         {
            XmlDocument data;
            try
            {
               // Reading the XML can throw XmlException; catching it turns a malformed unit into
               // one logged error instead of an aborted run.
               data = compileUnit.XmlDocument;
            }
            catch (XmlException ex)
            {
               int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
               m_Services.Logger.LogXmlError(string.Format(
                  "Loading xml of compile unit #{0} (RefId: {1}) threw exception: \"{2}\"",
                  compileUnitNumber, compileUnit.RefID, ex.Message));

               return CheckResult.ErrorFound;
            }

            //// Check f:TextParaToken
            XmlNodeList textNodes = data.GetElementsByTagName("Token");
            // The Text attributes of Token elements are held to the multi-line rule set; each
            // failing node logs a "user text" warning and adds ErrorFound.
            result |= m_Services.XmlHelper.CheckNodes(textNodes, "Text",
               s => StringSanitizer.Check(s, RuleSet.MultiLineText),
               (node, value, ixError) =>
               {
                  int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                  m_Services.Logger.LogWarning(value, ixError, "user text",
                     string.Format("compile unit #{0}(Graph) (RefId: {1})",
                        compileUnitNumber, compileUnit.RefID));

                  return CheckResult.ErrorFound;
               });

            //// Check f:ParaExpression
            XmlNodeList nameNodes = data.GetElementsByTagName("ParaExpression");
            // ParaExpression display names are checked with the Name rule set, with
            // StringHelper.RemoveDoubleQuotes handed to CheckNodes as an extra argument. Both node
            // sets are always checked, because their results are ORed rather than returned early.
            result |= m_Services.XmlHelper.CheckNodes(nameNodes, "DisplayName",
               s => StringSanitizer.Check(s, RuleSet.Name),
               (node, value, ixError) =>
               {
                  int compileUnitNumber = m_Services.ModelHelper.GetCompileUnitNumber(compileUnit.CoreObject);
                  m_Services.Logger.LogWarning(value, ixError, "formal parameter name",
                     string.Format("compile unit #{0}(Graph) (RefId: {1})",
                        compileUnitNumber, compileUnit.RefID));

                  return CheckResult.ErrorFound;
               }, StringHelper.RemoveDoubleQuotes);
         }

         return result;
      }

      #endregion Public methods

      #region Private Fields

      private readonly IServices m_Services;

      #endregion
   }
}
