using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Interfaces.BasicConcepts.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines methods to support structured OPNS classes, especially to write and read of the xml strings
    /// according of the OpnsBeforeMerge.
    /// These classes contains all important classes OpnsAttribute, Tokens and further classes of the StructuredItems-collection.
    /// The naming convention: [0..1] optional element, [0..unbounded] list of elements with 0..unbounded,
    /// [1..1] single unbounded
    /// </summary>
    public interface IOpnsStructuredClass : IOpnsClass
    {
        /// <summary>
        /// Get/Set the list of structured items.
        /// </summary>
        List<IOpnsClass> StructuredItems { get; set; }
    }
}
