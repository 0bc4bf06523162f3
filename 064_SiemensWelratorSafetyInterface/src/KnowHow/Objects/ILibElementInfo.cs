using System.Collections.Generic;
using Siemens.Welrator.Lang.Model.SysLib;
using Siemens.Welrator.Lang.Platform;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Platform.ApplicationArea;

namespace Siemens.Welrator.Safety.Interface.KnowHow.Objects
{
  /// <summary>
  /// The interface that describes the data of a basis logic element which is needed in the process of the integration of basic logic in FLD
  /// </summary>
  public interface ILibElementInfo
  {
    /// <summary>
    /// A unique output id for cfc output id, which is also the transformation artefact (TAR) id
    /// </summary>
    string OutputId { get; }

    /// <summary>
    /// The Guid of the type of the source element.
    /// </summary>
    string TypeGuid { get; set; }

    /// <summary>
    /// The Guid of the version of the source element.
    /// </summary>
    string VersionGuid { get; set; }

    /// <summary>
    /// The MemberInfos of the type of the source element.
    /// </summary>
    [System.Obsolete("Only use this for V13toV14 convert")]
    IMemberInfos MemberInfos { get;set; }

    /// <summary>
    /// All data necessary to communicate a text safe, ie to export texts in an infotext based on the signature properties of the lib element (see logic element signature)
    /// </summary>
    ISystemElreViatemSignatureInfo SystemElreViatemSignatureInfo { get; set; }

    /// <summary>
    /// True if the logic element provides SystemElreViatemSignatureInfos, aka MachineLanguageElementSignature
    /// </summary>
    bool HasSystemElreViatemSignatureInfo { get; }

    /// <summary>
    /// HasPropagations.IsTrue(), if the lib element information contains any propagation data.
    /// </summary>
    bool HasPropagations { get; }

    /// <summary>
    /// Returns and sets the propagations of the logic element. Works also if the source DoesNotContain any propagations. 
    /// </summary>
    IPropagations Propagations { get; set; }

    /// <summary>
    /// The coupling sub values of the logic element, i.e. the user sub values of the parameter coupling.
    /// </summary>
    IValueSupplyInfos ValueSupplyInfos { get; set; }

    /// <summary>
    /// The minor sub version of the logic element, if any.
    /// </summary>
    int? SubMinorVersion { get; set; }

    /// <summary>
    /// All selectors which exist at any parameter of the logic element. Returns an empty list, if no selectors exist. This is the only place where the selectors are stored in F-Blocks.
    /// The order is important, as it is the same as the order in the Driver Block.
    /// </summary>
    List<ISelector> Selectors { get; set; }

    /// <summary>
    /// Related gate data, if any. Are needed for gate logic changes to read relations that are not actually communicated by the gate, but are relevant semantics.
    /// </summary>
    List<IRelatedGate> RelatedGates { get; set; }

    /// <summary>
    /// Additional data that can be communicated with a logic element.
    /// </summary>
    ILibElementFunctionalSignatureInfo FunctionalSignatureInfo { get; set; }

    /// <summary>
    /// Tracer settings are required within the processing of plain and coded F-trees to move specific FBD/LAD elements and
    /// to generate correct instance datablocks. Therefore, this will be provided within the lib element info data.
    /// </summary>
    ITracerSettings TracerSettings { get; set; }

    /// <summary>
    /// Coded identification information.
    /// </summary>
    ICodedIdentificationInfo CodedIdentificationInfo { get; set; }

    /// <summary>
    /// True if the lib element is an F plain library source block (the BlockInfo of the V13 know-how output).
    /// </summary>
    bool IsFPlainLibrarySourceBlock { get; set; }
  }
}
