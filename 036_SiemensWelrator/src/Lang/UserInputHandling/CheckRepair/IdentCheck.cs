/*
 * Examines the interface idents of code blocks, stored as XML payloads, for names and constant
 * string values the sanitizer rejects. CheckObject maps the block to its IECPL object and skips
 * missing or filtered ones; it runs only under the Check bit. It then walks each linked ident
 * container. For each one, CheckIdentParts loads every part's payload and hands each top-level
 * ident node to CheckIdentName and CheckConstantData. Findings are logged as warnings with the
 * ident's RID and count as ErrorFound; nothing is repaired.
 */
namespace Siemens.Welrator.Lang.UserInputHandling.CheckRepair
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using System.Xml;
   using Automation.ObjectFrame;
   using Automation.ObjectFrame.Meta;
   using Automation.ObjectFrame.Extensions;
   using PlcLanguages.BlockLogic;
   using Model.Idents;
   using Model.Blocks;
   using Automation.Basics.Xml;
   using Automation.Basics.Extensions;

   internal class IdentCheck : IObjectCheck
   {
      #region Interfaces

      /// <summary>
      /// Besides logger and mode, the check needs to map a core object to its IECPL object and to
      /// ask whether that object's block class is excluded.
      /// </summary>
      internal interface IServices
      {
         IInvalidCharsLogger Logger { get; }
         Mode Mode { get; }

         IIECPLObject GetIecplObject(ICoreObject coreObject);
         bool IgnoreIecplObject(IIECPLObject iecplObject);
      }

      #endregion
      
      #region Construction and Destruction

      public IdentCheck(IServices services)
      {
         if(services == null)
            throw new ArgumentNullException(nameof(services));

         m_Services = services;
      }

      #endregion

      #region Public Methods

      /// <summary>
      /// Registered under the code block type only, so the container runs it for code blocks
      /// alongside any other checks for that type.
      /// </summary>
      public IEnumerable<TypeId> Responsibilities => new[] { CodeBlockData.TypeId };

      public CheckResult CheckObject(ICoreObject objectToCheck)
      {
         var result = CheckResult.None;

         var iecplObject = m_Services.GetIecplObject(objectToCheck);
         // Objects with no IECPL counterpart, and those IecplObjectFilter excludes by block class,
         // return None before the mode is read.
         if (iecplObject == null || m_Services.IgnoreIecplObject(iecplObject))
            return result;

         if ((m_Services.Mode & Mode.Check) == 0)
            return result;

         // The linked-object collection is disposable, hence the using block; null containers are
         // skipped.
         using (var identContainerCollection = objectToCheck.GetLinkedObjects(IdentContainerData.CoreObject2IdentContainer))
         {
            // parts for input, output, in/out and temp idents
            foreach (ICoreObject identContainer in identContainerCollection)
               if (identContainer != null)
                  result |= CheckIdentParts(identContainer);
         }

         return result;
      }
      #endregion

      #region Non Public Methods
      
      private CheckResult CheckIdentParts(ICoreObject identContainer)
      {
         var result = CheckResult.None;

         using (var identPartCollection = identContainer.GetLinkedObjects(IdentContainerData.IdentParts))
         {
            // loop input, output, in/out and temp idents parts
            foreach (ICoreObject identPartData in identPartCollection.ToArray().Where(identPartData => identPartData != null))
            {
               // Parts are copied to an array and null entries are filtered before each part's
               // attribute set and payload are read.
               IIdentPartData identPart = identPartData.GetAttributeSet<IIdentPartData>();
               SecureXmlDocument identXml;
               try
               {
                  identXml = new SecureXmlDocument();
                  // Loading a payload that is not well-formed XML throws XmlException.
                  identXml.Load(identPart.PayLoad.GetStream());
               }
               catch (XmlException ex)
               {
                  m_Services.Logger.LogXmlError(string.Format(
                     "Loading IIdentPartData.PayLoad of CoreObject with Id:{0} threw exception \"{1}\"",
                     identPartData.Id, ex.Message));

                  // A parse failure ends the scan of this container with ErrorFound, and later
                  // parts of the same container are not read.
                  return CheckResult.ErrorFound;
               }

               // load checker data from idents
               XmlElement identDocElement = identXml.DocumentElement;
               if (identDocElement != null)
               {
                  // Binds the prefix ns to the document element's namespace, because .NET XPath
                  // matches unprefixed names only against elements in no namespace; without it,
                  // ./ns:ID and .//ns:CB would find nothing in a namespaced payload.
                  var obsNs = new XmlNamespaceManager(identXml.NameTable);
                  obsNs.AddNamespace("ns", identDocElement.NamespaceURI);

                  // Each direct child is treated as one ident; a child with no ID or CB elements
                  // yields None.
                  foreach (XmlNode identNode in identDocElement.ChildNodes)
                  {
                     result |= CheckIdentName(identNode, obsNs);
                     result |= CheckConstantData(identNode, obsNs);
                  }
               }
            }
         }

         return result;
      }

      private CheckResult CheckIdentName(XmlNode identNode, XmlNamespaceManager nsm)
      {
         var result = CheckResult.None;

         XmlNode identIdNode = identNode.SelectSingleNode("./ns:ID", nsm);
         // A missing ID element or N attribute gives the empty string, which skips the check.
         string identName = identIdNode?.Attributes?["N"]?.Value ?? string.Empty;
         if (!identName.IsNullOrEmpty())
         {
            // Double quotes are stripped before checking, so the logged name and error index refer
            // to the unquoted text.
            identName = StringHelper.RemoveDoubleQuotes(identName);
            int ixError = StringSanitizer.Check(identName, RuleSet.SingleLineText);
            if (ixError >= 0)
            {
               // If the RID attribute is missing, the log names the ident as Unknown.
               string identRid = identIdNode?.Attributes?["RID"]?.Value ?? "Unknown";
               m_Services.Logger.LogWarning(identName, ixError, "ident name", "ident with RefId: " + identRid);
               result = CheckResult.ErrorFound;
            }
         }

         return result;
      }

      private CheckResult CheckConstantData(XmlNode identNode, XmlNamespaceManager nsm)
      {
         var result = CheckResult.None;

         // The .// path searches all descendants, so CB elements at any depth under the ident are
         // checked, and each is logged on its own.
         XmlNodeList nodes = identNode.SelectNodes(".//ns:CB", nsm);
         if (nodes != null)
         {
            foreach (XmlNode node in nodes)
            {
               // A CB without an SV attribute is checked as the empty string.
               string sv = node.Attributes?["SV"]?.Value ?? string.Empty;
               int ixError = StringSanitizer.Check(sv, RuleSet.SingleLineText);
               if (ixError >= 0)
               {
                  // The RID is looked up again for each failing CB, which gives the same value for
                  // every constant of one ident.
                  string identRid = identNode.SelectSingleNode("./ns:ID", nsm)?.Attributes?["RID"]?.Value ?? "Unknown";
                  m_Services.Logger.LogWarning(sv, ixError, "ident string value", "ident with RefId: " + identRid);
                  result = CheckResult.ErrorFound;
               }
            }
         }

         return result;
      }

      #endregion

      #region Private Fields

      private readonly IServices m_Services;

      #endregion
   }
}
