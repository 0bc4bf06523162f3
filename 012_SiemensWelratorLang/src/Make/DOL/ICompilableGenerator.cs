/*
 * Generator contract that adds StartProcessing, collection of compilables and PostProcessing to
 * the structural operations of IGeneratedCompilableSupport, and is identified by a
 * CompilableGenerator id.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.ProjectObject;
using Siemens.Welrator.Lang.Model.Interface;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using System.Collections.Generic;
using Siemens.Automation.DomainObject;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Interface for all generators.
    /// </summary>
    public interface ICompilableGenerator : IGeneratedCompilableSupport
    {
        CompilableGenerator GeneratorId { get; }
        void StartProcessing();
        /// <summary>
        /// Takes the generated blocks that already exist and returns a single sequence that holds
        /// both kinds of compilable.
        /// </summary>
        IEnumerable<Compilable> GetOwnCompilablesAndGeneratedBlocks(ICollection<Compilable> existingGeneratedBlocks);
        void PostProcessing();
    }
}
