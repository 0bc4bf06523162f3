/*
 * Reads the menu description XML from a package file and turns each method entry into a
 * MethodDescription keyed by its MenuDescription text. The file stream is opened through
 * PackagingAccess, and the entry named MenuDescriptionFileName is located and loaded as an
 * XDocument. Element names are resolved in the root element's default namespace. Submenu names are
 * collected in document order into the out list, and each method is tagged with the submenu that
 * encloses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Siemens.Automation.Basics.IO;
using Siemens.Automation.Basics.PackagingService;

namespace Siemens.Welrator.Safety.FPlugin.XmlGenerator.Types
{
  public static class XmlDescriptionReader
  {
    public const string MpkFileName = "Siemens.Welrator.Safety.FPlugin.mpk";
    public const string GenerationMpkFileName = "Siemens.Welrator.Safety.FPlugin.Generation.mpk";
    
    const string MenuDescriptionFileName = "Welrator-Safety-FPlugin-MenuDescription.xml";

    const string SubMenuItem = "SubMenuItem";
    const string MethodDescription = "MethodDescription";
    const string MenuDescription = "MenuDescription";
    const string DlcServiceId = "DlcServiceId";
    const string MethodName = "MethodName";
    const string UndoBehavior = "UndoBehavior";
    const string RequiresCommandObjects = "RequiresCommandObjects";
    
    public static Dictionary<string, MethodDescription> GetXmlMenuDescription( string mpkDataFile, out List<string> subMenuItems )
    {
      Dictionary<string, MethodDescription> xmlMenuDescription = new Dictionary<string, MethodDescription>();
      subMenuItems = new List<string>();

      using( var mpkStream = new System.IO.FileStream( mpkDataFile, System.IO.FileMode.Open, System.IO.FileAccess.Read ) )
      {
        using( IPackagingService packagingService = PackagingAccess.Open( mpkStream ) )
        {
          // Single throws unless exactly one packaged file has exactly this name.
          string xmlBasisPath = packagingService.GetFiles().Single( t => t.Equals( MenuDescriptionFileName ) );
          using( PlatformStream myStream = packagingService.OpenStream( xmlBasisPath ) )
          {
            XDocument doc = XDocument.Load( myStream );
            // Every element lookup must carry this namespace. Without it, names like SubMenuItem
            // would match nothing in a document that declares a default namespace.
            XNamespace ns = doc.Root.GetDefaultNamespace();

            foreach( XElement subMenuesRaw in doc.Descendants( ns + SubMenuItem ) )
            {
              subMenuItems.Add( subMenuesRaw.Attribute( "name" ).Value );

              foreach( XElement methodRaw in subMenuesRaw.Descendants( ns + XmlDescriptionReader.MethodDescription ) )
              {
                // subMenuItems.Last() is the submenu name added just above. A missing child
                // element makes .Value throw. bool.Parse accepts only "true" or "false", in any
                // case.
                MethodDescription menuDescription = new MethodDescription( subMenuItems.Last(),
                                                                           methodRaw.Element( ns + MethodName ).Value,
                                                                           methodRaw.Element( ns + DlcServiceId ).Value,
                                                                           methodRaw.Element( ns + UndoBehavior ).Value,
                                                                           bool.Parse( methodRaw.Element( ns + RequiresCommandObjects ).Value ) ); 
                // Dictionary.Add throws ArgumentException when two entries share the same
                // MenuDescription text.
                xmlMenuDescription.Add( methodRaw.Element( ns + MenuDescription ).Value, menuDescription );
              }
            }
          }
        }
      }

      return xmlMenuDescription;
    }
  }
}
