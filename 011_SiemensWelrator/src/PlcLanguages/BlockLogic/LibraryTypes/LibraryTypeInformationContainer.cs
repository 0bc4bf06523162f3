/*
 * Parses the library-type information of a library object from XML and exposes it through
 * read-only properties. ReadLibraryTypeInformation scans the reader to the first
 * IsUserLibraryElement start element and validates its two GUIDs and its three-part
 * DisplayVersion. When they are valid, it reads the remaining attributes, then re-parses a copy of
 * the element to collect AdditionalParts entries and the IecplLibTypeDependencies fragment. When
 * validation fails, ResetLibraryTypeInformation clears the stored values, and the method returns
 * false.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   // Container for informations from the LibraryTypeInformation tag of a library object
   public class LibraryTypeInformationContainer
   {
      /// <summary>
      /// Before any successful read, VersionState reports Release and the other properties hold
      /// their type defaults.
      /// </summary>
      public LibraryTypeInformationContainer()
      {
         m_VersionState = CoreLibObjectState.Release;
      }

      public string TypeGuid
      {
         get { return m_TypeGuid; }
      }
      public string VersionGuid
      {
         get { return m_VersionGuid; }
      }
      public string DefaultVersionGuid
      {
         get { return m_DefaultVersionGuid; }
      }
      public string DisplayVersion
      {
         get { return m_DisplayVersion; }
      }
      public string TypeName
      {
         get { return m_TypeName; }
      }
      public string TypeNamespace
      {
         get { return m_TypeNamespace; }
      }
      public string TypeAuthor
      {
         get { return m_TypeAuthor; }
      }
      public string TypeEditingCulture
      {
         get { return m_TypeEditingCulture; }
      }
      public string VersionEditingCulture
      {
         get { return m_VersionEditingCulture; }
      }
      public string TypeComment
      {
         get { return m_TypeComment; }
      }
      public bool TypeIsWriteProtected
      {
         get { return m_TypeIsWriteProtected; }
      }
      public string VersionAuthor
      {
         get { return m_VersionAuthor; }
      }
      public string VersionComment
      {
         get { return m_VersionComment; }
      }
      public int MajorVersion
      {
         get { return m_MajorVersion; }
      }
      public int MinorVersion
      {
         get { return m_MinorVersion; }
      }
      public int SubminorVersion
      {
         get { return m_SubminorVersion; }
      }
      public CoreLibObjectState VersionState
      {
         get { return m_VersionState; }
      }
      public string PredecessorVersionGuid
      {
         get { return m_PredecessorVersionGuid; }
      }
      public string ReferenceName
      {
         get { return m_ReferenceName; }
      }
      public DateTime? VersionLastChange
      {
         get { return m_VersionLastChange; }
      }
      /// <summary>
      /// Null until a read meets an AdditionalParts element; keys are the Data attribute of each
      /// Part.
      /// </summary>
      public IDictionary<String, AdditionalPartDataContainer> AdditionalPartsData
      {
         get { return m_AdditionalPartsData; }
      }
      /// <summary>
      /// Outer XML of the IecplLibTypeDependencies element, kept verbatim; null when that element
      /// was not present.
      /// </summary>
      public String RawDependencyInformation
      {
         get { return m_RawDependencyInformation; }
      }
      public IDictionary<String, IDependencyInformationContainer> DependencyInformation
      {
         get { return m_DependencyInformation; }
      }

      // Read the library info and write it to the member variables.
      // Returns false if the xmlReader doesn't contain a valid lib info element
      public bool ReadLibraryTypeInformation(XmlReader xmlReader, String instanceName)
      {
         if (xmlReader == null)
         {
            throw new ArgumentNullException("xmlReader");
         }
         if (instanceName == null)
         {
            throw new ArgumentNullException("instanceName");
         }

         Boolean result = false;
         // Reading consumes the caller's reader; if no IsUserLibraryElement exists, the reader
         // ends at end of input and the result is false.
         while (xmlReader.Read())
         {
            if (xmlReader.IsStartElement() && xmlReader.Name == "IsUserLibraryElement")
            {
               result = true;
               break;
            }
         }

         if (result)
         {
            // Read the attributes of the IsUserLibraryElement tag
            m_TypeGuid = xmlReader.GetAttribute("TypeGuid");
            m_VersionGuid = xmlReader.GetAttribute("VersionGuid");
            m_DisplayVersion = xmlReader.GetAttribute("DisplayVersion");
            m_DefaultVersionGuid = xmlReader.GetAttribute("DefaultVersionGuid");

            // Rejects the element when either GUID is missing or equals the empty GUID text, or
            // DisplayVersion is missing; DefaultVersionGuid is optional and never checked.
            if (String.IsNullOrEmpty(m_TypeGuid) ||
                Guid.Empty.ToString().Equals(m_TypeGuid) ||
                String.IsNullOrEmpty(m_VersionGuid) ||
                Guid.Empty.ToString().Equals(m_VersionGuid) ||
                String.IsNullOrEmpty(m_DisplayVersion))
            {
               result = false;
            }
         }

         if (result)
         {
            // Example: "1.2.3" gives 1, 2, 3 and true; "1.2" or "1.x.3" gives false, which leads
            // to the reset below.
            result = TryParseDisplayVersion(m_DisplayVersion, out m_MajorVersion, out m_MinorVersion, out m_SubminorVersion);
         }

         if (result)
         {
            // Read the attributes of the IsUserLibraryElement tag
            m_TypeName = xmlReader.GetAttribute("Name") ?? instanceName;
            m_TypeNamespace = xmlReader.GetAttribute("Namespace") ?? "";
            m_TypeAuthor = xmlReader.GetAttribute("Author");
            m_TypeEditingCulture = xmlReader.GetAttribute("TypeEditingCulture");
            m_VersionEditingCulture = xmlReader.GetAttribute("VersionEditingCulture");
            m_TypeComment = xmlReader.GetAttribute("Comment");
            // A missing or unparsable WriteProtection leaves the flag false, since TryParse writes
            // false on failure; matching of "true" is case-insensitive.
            Boolean.TryParse(xmlReader.GetAttribute("WriteProtection"), out m_TypeIsWriteProtected);
            m_VersionAuthor = xmlReader.GetAttribute("VerAuthor");
            m_VersionComment = xmlReader.GetAttribute("VerComment");
            // VerComment wins; VersionComment is read only when VerComment is absent.
            if (m_VersionComment == null)
            {
               m_VersionComment = xmlReader.GetAttribute("VersionComment");
            }

            String versionState = xmlReader.GetAttribute("VerState");
            // Only "in-test" in any letter case selects IntestVersion; a missing VerState compares
            // unequal to it and yields Release.
            m_VersionState = String.Compare(versionState, "in-test", StringComparison.InvariantCultureIgnoreCase) == 0 ? CoreLibObjectState.IntestVersion : CoreLibObjectState.Release;
            m_PredecessorVersionGuid = xmlReader.GetAttribute("PreVerGuid");
            m_ReferenceName = xmlReader.GetAttribute("ReferenceName");
            // The last change time is read only for released versions, so it is null for in-test
            // versions.
            m_VersionLastChange = null;
            if (m_VersionState == CoreLibObjectState.Release)
            {
               String versionLastChangeString = xmlReader.GetAttribute("VerLastChange");
               if (!String.IsNullOrEmpty(versionLastChangeString))
               {
                  // Interpreted as UTC; a value XmlConvert cannot parse throws FormatException out
                  // of this method.
                  m_VersionLastChange = XmlConvert.ToDateTime(versionLastChangeString, XmlDateTimeSerializationMode.Utc);
               }
            }

            // Get the xml fragment within the lib info tag so we can search for childs of that tag
            String outerXml = xmlReader.ReadOuterXml();
            using (XmlReader childReader = XmlReader.Create(new StringReader(outerXml)))
            {
               Boolean readerAdvanced = false;
               // readerAdvanced skips the next Read once, because ReadOuterXml on the dependencies
               // element already leaves the reader on the following node and a Read would step
               // over it.
               while (readerAdvanced || childReader.Read())
               {
                  readerAdvanced = false;
                  if (childReader.IsStartElement() && childReader.Name == "AdditionalParts")
                  {
                     // Clear old information
                     m_AdditionalPartsData = new PEDictionary<String, AdditionalPartDataContainer>();

                     using (XmlReader partReader = XmlReader.Create(new StringReader(childReader.ReadOuterXml())))
                     {
                        while (partReader.Read())
                        {
                           if (partReader.IsStartElement() && partReader.Name == "Part")
                           {
                              // Get the type identifier (e.g. TypeIdentifier) and the reference name (e.g. Plc)
                              String typeIdentifier = partReader.GetAttribute("Data");
                              // When several parts share a Data value, the first one is kept and
                              // later ones are ignored.
                              if (!m_AdditionalPartsData.ContainsKey(typeIdentifier))
                              {
                                 AdditionalPartDataContainer additionalPartData = new AdditionalPartDataContainer();
                                 additionalPartData.ClientGuid = typeIdentifier;
                                 additionalPartData.ReferenceName = partReader.GetAttribute("ReferenceName");
                                 // For additional parts with identical types we keep only the first occurence
                                 m_AdditionalPartsData.Add(typeIdentifier, additionalPartData);
                              }
                           }
                        }
                     }
                  }

                  // This check runs in the same pass as the AdditionalParts check, so a
                  // dependencies element that the AdditionalParts read left as the current node is
                  // still handled.
                  if (childReader.IsStartElement() && childReader.Name == "IecplLibTypeDependencies")
                  {
                     // Get the raw fragment in case clients want to dump the raw data
                     m_RawDependencyInformation = childReader.ReadOuterXml();
                     readerAdvanced = true;
                     // Compute and fill the dependent libraries dictionary
                     m_DependencyInformation = new PEDictionary<String, IDependencyInformationContainer>();
                     using (XmlReader dependenciesReader = XmlReader.Create(new StringReader(m_RawDependencyInformation)))
                     {
                        // Parsing of the dependency entries is delegated to LibraryTypeHelper,
                        // which fills the new dictionary.
                        LibraryTypeHelper.FillDependencyInformationDictionaryFromXmlReader(
                           dependenciesReader, m_DependencyInformation);
                     }
                  }
               }
            }
         }
         else
         {
            // A failed read resets the stored values, so properties do not keep data from an
            // earlier successful call.
            ResetLibraryTypeInformation();
         }

         return result;
      }

      /// <summary>
      /// Expects exactly three dot-separated integers; the outputs start at 0, and a part that
      /// fails to parse is also set to 0, but parts that did parse keep their values even though
      /// false is returned.
      /// </summary>
      private Boolean TryParseDisplayVersion(String displayVersion, out int majorVersion, out int minorVersion, out int subminorVersion)
      {
         // Parse DisplayVersion e.g. 1.0.0
         Boolean parseSuccess = true;
         majorVersion = 0;
         minorVersion = 0;
         subminorVersion = 0;
         String[] versionParts = displayVersion.Split('.');
         if (versionParts.Length == 3)
         {
            if (!Int32.TryParse(versionParts[0], out majorVersion))
            {
               parseSuccess = false;
            }
            if (!Int32.TryParse(versionParts[1], out minorVersion))
            {
               parseSuccess = false;
            }
            if (!Int32.TryParse(versionParts[2], out subminorVersion))
            {
               parseSuccess = false;
            }
         }
         else
         {
            parseSuccess = false;
         }
         return parseSuccess;
      }

      /// <summary>
      /// Restores the constructor state, with VersionState back to Release and the numbers back to
      /// 0.
      /// </summary>
      private void ResetLibraryTypeInformation()
      {
         m_TypeGuid = null;
         m_VersionGuid = null;
         m_DisplayVersion = null;
         m_TypeName = null;
         m_TypeNamespace = null;
         m_TypeAuthor = null;
         m_TypeComment = null;
         m_TypeIsWriteProtected = false;
         m_MajorVersion = 0;
         m_MinorVersion = 0;
         m_SubminorVersion = 0;
         m_VersionAuthor = null;
         m_VersionComment = null;
         m_VersionState = CoreLibObjectState.Release;
         m_PredecessorVersionGuid = null;
         m_ReferenceName = null;
         m_VersionLastChange = null;
         m_AdditionalPartsData = null;
         m_RawDependencyInformation = null;
         m_DependencyInformation = null;
      }

      /// <summary>
      /// Backing fields, written only by ReadLibraryTypeInformation and the reset.
      /// </summary>
      private String m_TypeGuid;
      private String m_VersionGuid;
      private String m_DefaultVersionGuid;
      private String m_DisplayVersion;
      private String m_TypeName;
      private String m_TypeNamespace;
      private String m_TypeAuthor;
      private String m_TypeEditingCulture;
      private String m_VersionEditingCulture;
      private String m_TypeComment;
      private Boolean m_TypeIsWriteProtected;
      private String m_VersionAuthor;
      private String m_VersionComment;
      private int m_MajorVersion;
      private int m_MinorVersion;
      private int m_SubminorVersion;
      private CoreLibObjectState m_VersionState;
      private String m_PredecessorVersionGuid;
      private String m_ReferenceName;
      private DateTime? m_VersionLastChange;
      private IDictionary<String, AdditionalPartDataContainer> m_AdditionalPartsData;
      private String m_RawDependencyInformation;
      private IDictionary<String, IDependencyInformationContainer> m_DependencyInformation;
   }
}
