using System;
using System.Collections.Generic;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.ProgUnit.DOLExternal
{
    /// <summary>
    /// Represents an object that contains elements belonging to a concrete Code Unit in a AldeDor document.
    /// This object has been introduced in order to control the depth of element processing into the underlying
    /// AldeDor document by leveraging the document processing tools like full span description of the multi-level
    /// structure and expansion of multi-level structure.
    /// </summary>
    [PublicUse]
    public interface ISwUnit : IUnit, IServiceProvider, ISwUnitChangeable, ISwUnitBase
    {
        /// <summary>
        /// Retrieves element that belong to the concrete Code Unit.
        /// </summary>
        /// <returns>A collection of elements that belong to the concrete Code Unit.</returns>
        IReadOnlyList<ISwUnitCodeElement> GetCodeElements();

        /// <summary>
        /// Identifier is used to control the order of Code Unit. Mandatory Code Units
        /// must have -1 and system Code Units (DefaultUnit, global variables, etc) must have 0.
        /// All user defined Code Units have positive integers.
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// Gets/Sets the name of the block.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The ISwUnitManager containing this Unit
        /// </summary>
        ISwUnitManager Manager { get; }

        /// <summary>
        /// At the code unit level, this control returns the first comment attached to the block declaration (before the tokenname)
        /// in the AldeDor block source. The signification of similar typed comments are included with the IDomainComment marker interface.
        /// </summary>
        CoreTextAttribute CommentObject { get; set; }

        /// <summary>
        /// Name of the author of the block.
        /// </summary>
        string Author { get; set; }

        /// <summary>
        /// client specific block identifier
        /// </summary>
        IEnumerable<string> ClientKey { get; set; }

        /// <summary>
        /// Manager for references of this Unit.
        /// </summary>
        ISwUnitReferenceManager ReferenceManager { get; }

        /// <summary>
        /// Default namespace of this unit.
        /// </summary>
        string DefaultNamespace { get; set; }
    }
}
