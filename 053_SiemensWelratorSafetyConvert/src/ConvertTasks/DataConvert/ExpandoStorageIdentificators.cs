using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
  /// <summary> 
  /// This class contains the identificators of the expando storages, which are affected by the converting.
  /// From version V15.0.1, block expandos were changed from string to CoreXmlBlob to improve performance and support big sizes. 
  /// These changes are compatible as there is an implicit type conversion. The consequence is 
  /// that expandos, which were created with CS V14, can only be read into memory without issues
  /// in V15. You will get an exception by trying to open the project with a later safety version. Therefore migration code exists to convert 
  /// expandos storage identificators from string into an xmlblob. <para/>
  /// The object migration uses a list of <see cref="GenericAttribute"/>. It checks these attributes
  /// against storeXmlBlobNames, if the attributes are stored as xmlblob. Unfortunately the list of xmlblobs
  /// is not populated, hence no conversion happens. <para/>
  /// The following expandos are block related and need conversion:
  /// 1. GlobalTreeStorageId <para/>
  /// 2. OldBlockNameLookupTableExpando <para/>
  /// 3. OldOriginalBlockNameLookupTableExpando <para/>
  /// 4. CodedTreeStorageExpando <para/>
  /// 5. CompilerBlockVersionExpando <para/>
  /// 6. FunctionalSignatureStorageExpando <para/>
  /// 7. PlainTreeStorageExpando <para/>
  /// </summary>
  public class ExpandoStorageIdentificators
  {
    ///<summary>Identificator for the global access and call tree storage expando for F-Blocks</summary>
    public const string GlobalTreeStorageId = "GlobalEvtaLinndCallTreeStorage_F9D8F727-0C2F-4006-91CD-8C69BCE43359";

    /// <summary>Identifier for the expando for F-Blocks in which the block name lookup table is stored. This expando is not required
    /// for converting, but for saving blockname/id relation. Hence, this expando is saved in its own expando to have
    /// a backup for problems with, e.g., updating block names.</summary>
    public const string OldBlockNameLookupTableExpando =
      "Siemens.Simatic.Safety.Tia.FOM.FBlock.OldBlockNameLookupTable";

    ///<summary>Identifier for the expando for F-Blocks in which the original block name lookup table is stored.</summary>
    public const string OldOriginalBlockNameLookupTableExpando =
      "Siemens.Simatic.Safety.Tia.FOM.FBlock.OldOriginalBlockNameLookupTable";

    ///<summary>Identifier for the plain tree storage expando for F-Blocks.</summary>
    public const string PlainTreeStorageExpando = "PlainTreeStorage_DED849A1-C72A-4CE9-99BE-0A96CCD1AD3A";

    /// <summary>Identificator for safety block interface information within the FB block</summary>
    public const string FunctionalSignatureStorageExpando =
      "FunctionalSignatureStorage_A1B451AF_76F6_4C04_A3F7_4868C1E1C6BD";

    /// <summary>Identifier for the coded tree storage expando for F-Blocks.</summary>
    public const string CodedTreeStorageExpando = "CodedTreeStorage_3226530A_F116_4B19_B31B_3D7EFA35EAA9";

    /// <summary>
    /// Identificator for compiler block version in the expando information to every F-Block
    /// </summary>
    public const string CompilerBlockVersionExpando =
      "Siemens.Simatic.Safety.Tia.FOM.FBlock.CompilerBlockVersion";
  }

  /// <summary>
  /// Moves blob expandos from string to CoreXmlBlob
  /// </summary>
  public class BlockStringExpandoToCoreXmlBlobMover : IBlockStringExpandoToCoreXmlBlobMover
  {
    /// <summary>
    /// Read-only list of the seven block expandos that may still hold string data; it must match
    /// the names listed on ExpandoStorageIdentificators.
    /// </summary>
    private static readonly ICollection<string> s_AttributeNamesToConvert = new List<string>
    {
      ExpandoStorageIdentificators.CodedTreeStorageExpando,
      ExpandoStorageIdentificators.CompilerBlockVersionExpando,
      ExpandoStorageIdentificators.FunctionalSignatureStorageExpando,
      ExpandoStorageIdentificators.GlobalTreeStorageId,
      ExpandoStorageIdentificators.OldBlockNameLookupTableExpando,
      ExpandoStorageIdentificators.OldOriginalBlockNameLookupTableExpando,
      ExpandoStorageIdentificators.PlainTreeStorageExpando
    }.AsReadOnly();

    /// <summary>
    /// The attribute names to convert.
    /// </summary>
    public static IEnumerable<string> AttributeNamesToConvert { get { return s_AttributeNamesToConvert; } }

    /// <inheritdoc />
    public bool MoveExpandos(Interface.FOM.IFBlock fBlock)
    {
      if (fBlock == null)
      {
        throw new ArgumentNullException("fBlock");
      }

      // Stays true unless at least one non-empty string fails to parse as a blob.
      bool couldConvert = true;
      IGenericAttributeSet expandoAttributeSet = fBlock.ExpandoInformationData;

      // Only attributes currently stored as strings are handled; missing ones and ones already
      // converted give null here and are skipped. ToList materialises the selection before any
      // attribute is rewritten.
      foreach (var pair in s_AttributeNamesToConvert.Select(
        attributeName => new { attributeName, stringData = expandoAttributeSet.GetAttribute(attributeName) as string })
                                                    .Where(z => z.stringData != null)
                                                    .ToList())
      {
        object xmlValue;
        // An empty string is stored as null rather than as an empty blob.
        if (String.IsNullOrEmpty(pair.stringData))
        {
          xmlValue = null;
        }
        else
        {
          try
          {
            xmlValue = new CoreXmlBlob(pair.stringData);
          }
          catch (ArgumentException)
          {
            couldConvert = false;
            xmlValue = pair.stringData;
          }
        }

        expandoAttributeSet.SetAttribute(pair.attributeName, xmlValue);
      }

      return couldConvert;
    }
  }
}
