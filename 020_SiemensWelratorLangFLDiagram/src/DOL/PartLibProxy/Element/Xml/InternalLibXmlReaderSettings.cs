/*
 * Builds XmlReaderSettings that validate part library XML against the two schemas embedded in the
 * assembly. GetNewFamilyLibXmlReaderSettings starts from SecureXmlReaderSettings and turns on
 * schema validation with warnings. AddSchemas then loads the schema streams from PackageAccess
 * into the settings' schema set and compiles it.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Siemens.Automation.Basics.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml
{
  internal static class InternalLibXmlReaderSettings
  {
    static private void AddSchemas(XmlSchemaSet schemas)
    {
      // The handler is attached before any schema is added, so problems found while adding or
      // compiling the schemas reach it.
      schemas.ValidationEventHandler +=
        new ValidationEventHandler(schemas_ValidationEventHandler);

      var packageAccess = new PackageAccess();
      foreach (var schemaStream in packageAccess.GetSchemaStreamsForPartLibProxy())
      {
        // The stream and its reader are both disposed once the schema is added. The null namespace
        // argument takes the target namespace from the schema itself.
        using (schemaStream)
        using (var xmlReader = XmlReader.Create(schemaStream))
        if (xmlReader != null)
        {
          schemas.Add(null, xmlReader);
        }
      }

      if (schemas.IsCompiled == false) schemas.Compile();
    }

    static void schemas_ValidationEventHandler(object sender,
                                               ValidationEventArgs e)
    {
      if (e == null) throw new ArgumentNullException("e");

      // Handle any exceptions (errors or otherwise):
      switch (e.Severity)
      {
        // Errors rethrow the original exception. Any other severity, such as a warning, falls
        // through to a NetException, so every event ends the load.
        case XmlSeverityType.Error: throw e.Exception;
      }

      throw new NetException(e.Message);
    }

    //---------------------------------------------------------------

    static public XmlReaderSettings GetNewFamilyLibXmlReaderSettings()
    {
      XmlReaderSettings xmlReaderSettingsFamilyLib = SecureXmlReaderSettings.CreateXmlReaderSettings();

      // A reader created from these settings leaves the caller's stream open when it is closed.
      xmlReaderSettingsFamilyLib.CloseInput = false;
      // Enable XML validation against the schema.
      xmlReaderSettingsFamilyLib.ValidationType = ValidationType.Schema;

      // Report validation warnings too by the ValidationEventHandler.
      xmlReaderSettingsFamilyLib.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;

      // Add the schemas to validate the family lib stream.
      AddSchemas(xmlReaderSettingsFamilyLib.Schemas);

      return xmlReaderSettingsFamilyLib;
    }
  }
}
