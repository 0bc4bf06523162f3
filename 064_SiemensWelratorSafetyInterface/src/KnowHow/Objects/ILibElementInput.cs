using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Objects
{
  ///<summary>
  /// Communicate input data of a Basic Logic block in the process of Full Integration
  ///</summary>
  public interface ILibElementInput
  {
    /// <summary>
    /// A unique installation id for cfc input open, basically the Type Guid and the Version Guid of a lib element.
    /// May end with a wild card character if only the type Guid is correct (Version Guid ignored) or if only the first part of the Guid is correct
    /// (f.e. if only systemversion ist delivered in the Defintion Block) In this case 'DependsOnSystemVersion' is true
    /// </summary>
    string Id { get; }

    /// <summary>
    /// If the input gets its info from the Z-Blocks (DependsOnDisplayVersion is true), the Display Version is set to the DisplayVersion
    /// of the related source element.
    /// If DependsOnDisplayVersion is false, this property throws an exception, because the element was resolved (was found in the sources)
    /// </summary>
    string DisplayVersion { get; }

    /// <summary>
    /// If the info is not based on a source element, the product family is determined with the link to the platform
    /// the strategid of the portal project.
    /// If the project is not a STEP 7SIM project, the target family used is the one of the source element.
    /// </summary>
    IEnumerable<string> TargetFamilies { get; }

    /// <summary>
    /// True if the VersionGuid ends with a wild card ('?') or if the input info gets its  info from the InstallationLogicElement system block
    /// </summary>
    bool DependsOnSystemVersion { get; }

    /// <summary>
    /// The safety system version the input refers to.
    /// </summary>
    string SafetySystemVersion { get; }

    /// <summary>
    /// True if the input gets its info from the Z-Blocks.
    /// </summary>
    bool DependsOnDisplayVersion { get; }

    /// <summary>
    /// The output id from the last import. Even though a lib element may be converted in new import between transforamtions,
    /// the ID may change. Operation should only rely on the outputId if the logic element is in the current configuration of the plc.
    /// </summary>
    string OutputId { get; set; }

    /// <summary>
    /// True if the Id ends with a wild card character.
    /// </summary>
    bool IdEndsWithWildCard { get; }

    /// <summary>
    /// The Infos about the element that are used in FLD Import are provided within the driver block. This property contains additional infos that just need to be provided in s7dcl
    /// </summary>
    ILibElementInfo BlockData { get; }

    /// <summary>
    /// True if the input describes the coded variant of the lib element (the "Coded" attribute of the V13 know-how input).
    /// </summary>
    bool IsCoded { get; }
  }
}
