/*
 * Declares one Visualize overload per functional element, signature and container type. An object
 * implementing the visualizable interfaces passes itself, and the compiler picks the matching
 * method. Most overloads take a level for nesting depth. The reference, impact, DB state impact
 * and dedicated-reference overloads, and the whole-tree overload, take none.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization
{
    /// <summary>
    /// Builds the visual representation of the functional signature tree and its parts
    /// </summary>
    internal interface IVisualizer
    {
        void Visualize(IFProgramFETree tree);
        void Visualize(IRuntimegroupFETree runtimegroupFeTree, int level);
        void Visualize(IFobFunctionalElement visObject, int level);
        void Visualize(DataBlockFunctionalElement visObject, int level);
        void Visualize(CodeBlockFunctionalElement visObject, int level);
        void Visualize(LibraryCodeBlockFunctionalElement visObject, int level);
        void Visualize(ReferenceObjectFunctionalElement visObject);
        void Visualize(DBReferenceObjectFunctionalElement visObject);
        void Visualize(ImpactFunctionalElement visObject);
        void Visualize(DBStateImpactFunctionalElement visObject);
        /// <summary>
        /// Overload resolution uses the argument's static type. A call whose argument is typed as
        /// BaseFunctionalElement lands here rather than in a more specific overload.
        /// </summary>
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
        /// Receives children as a plain sequence of functional elements, the counterpart of
        /// IContainerVisualizable.VisualizeChildren.
        /// </summary>
        void VisualizeChildren(IEnumerable<IFunctionalElement> visObject, int level);
        void Visualize(IGlobalReferenceHandler visObject, int level);
        /// <summary>
        /// Interface references arrive as a string-keyed ordered dictionary, the counterpart of
        /// IInterfaceRefsVisualizable.VisualizeInterfaceRefs.
        /// </summary>
        void VisualizeInterfaceRefs(OrderedKeyDictionary<string, IFunctionalElement> visObject, int level);
    }
}
