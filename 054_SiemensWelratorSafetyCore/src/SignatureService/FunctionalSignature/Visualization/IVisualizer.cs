/*
 * Declares a visualizer with one Visualize overload per kind of tree, functional element,
 * signature, impact and reference. C# picks an overload from the argument's static type at compile
 * time, so an object passed as BaseFunctionalElement reaches that overload and not a more specific
 * one. Most overloads take a level for nesting depth. The whole-tree overload, the reference and
 * impact overloads and the DedicatedReferences overload take none.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization
{
  internal interface IVisualizer
  {
    void Visualize(IFProgramFETree tree);
    void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level);
    void Visualize(IFobFunctionalElement visObject, int level);
    void Visualize(DataBlockFunctionalElement visObject, int level);
    void Visualize(CodeBlockFunctionalElement visObject, int level);
    void Visualize(CompileSignatureCodeBlockFunctionalElement visObject, int level);
    void Visualize(UserKnowHowProtectedBlockFunctionalElement visObject, int level);
    void Visualize(LibraryCodeBlockFunctionalElement visObject, int level);

    /// <summary>
    /// These four reference and impact overloads take no level argument.
    /// </summary>
    void Visualize(ReferenceObjectFunctionalElement visObject);
    void Visualize(DBReferenceObjectFunctionalElement visObject);
    void Visualize(ImpactFunctionalElement visObject);
    void Visualize(DBStateImpactFunctionalElement visObject);

    void Visualize(BaseFunctionalElement visObject, int level);
    void Visualize(FSignaturePartReferenceResolution visObject, int level);

    void Visualize(SignatureList visObject, int level);
    void Visualize(FSignatureProxy visObject, int level);
    void Visualize(ImpactList visObject, int level);
    void Visualize(IFSignature visObject, int level);
    void Visualize(IFSignaturePart visObject, int level);
    void Visualize(FSignatureContainer visObject, int level);

    void Visualize(DedicatedReferences visObject);

    void Visualize(GroupFunctionalElement visObject, int level);

    /// <summary>
    /// Takes a whole sequence of child elements and a single level that applies to all of them.
    /// </summary>
    void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level);

    void Visualize(IGlobalReferenceHandler visObject, int level);
    /// <summary>
    /// Takes interface references keyed by string in an OrderedKeyDictionary.
    /// </summary>
    void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level);
    void Visualize(IExtensionBasedFunctionalElement extensionBasedElement, int level);
  }
}
