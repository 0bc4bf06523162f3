/*
 * Supplies the streams that the internal part library is built from: data files taken from a
 * package on disk, and two schema files embedded as assembly resources. Package entries are
 * filtered down to the .xml extension through SelectXMLFiles. Both producers are lazy iterators,
 * so no package or resource is opened until the caller starts enumerating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.PackagingService;
using Siemens.Welrator.Lang.FLDiagram.RessouceAccess;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element
{
  internal class PackageAccess
  {
    static private bool SelectFilenamesByFileExtension(string fileName,
                                                       string extensionToSelect)
    {
      // A null, empty or whitespace name gives false. Otherwise only the extension is compared,
      // ignoring case: "Gates.XML" yields ".XML" and matches ".xml", while "a.xml.bak" yields
      // ".bak" and does not.
      bool fileNameIsToSelect = false;
      if (string.IsNullOrWhiteSpace(fileName) == false)
        fileNameIsToSelect = string.Equals(
                                    Path.GetExtension(fileName),
                                    extensionToSelect,
                                    StringComparison.InvariantCultureIgnoreCase);
      return fileNameIsToSelect;
    }

    public static IEnumerable<Stream> GetDataStreamsForPartLibProxy()
    {
      string libToOpenPath = Path.Combine("Data", "IECPL", "BlockLogic", "FLD");

      // The package stays open for the whole enumeration and is disposed when it ends or when the
      // enumerator is disposed. A null package yields no streams at all.
      using (var package = PackagingAccess.Open(libToOpenPath))
      {
        if (package != null)
        {
          string[] fileNames = package.GetFiles();

          foreach (var fileName in fileNames)
          {
            if (SelectXMLFiles(fileName))
            {
              // We SHOULD only have XML files in this location!
              using (Stream metaStream = package.OpenStream(fileName))
              {
                // Each stream is disposed as soon as the caller asks for the next item, so it must
                // be read completely before then and must not be kept.
                yield return metaStream;
              }
            }
          }
        }
      }
    }

    public IEnumerable<Stream> GetSchemaStreamsForPartLibProxy()
    {
      string[] schemaRessouces = { RessourceNameResolver.GetFullRessourceNameForXSD("FLDInternalFamilyLib"),
                                   RessourceNameResolver.GetFullRessourceNameForXSD("FLDInternalGateLib"
                                   ) };

      if (schemaRessouces != null)
      {
        foreach (var schemaRessouce in schemaRessouces)
        {
          // The streams come from the assembly of the runtime type. The caller owns each stream
          // and must dispose it.
          yield return GetType().Assembly.GetManifestResourceStream(schemaRessouce);
        }
      }
      else
      {
        throw new NetException("The ressources for the 'internal part lib' schemas are not defined.");
      }
    }

    public static bool SelectXMLFiles(string fileName)
    {
      return SelectFilenamesByFileExtension(fileName, ".xml");
    }
  }
}
