/*
 * Per-compilable operations: reading its make level, walking its dependent and generated
 * compilables, creating its core object, and generating its interface and body.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Make.DOL
{
    /// <summary>
    /// Functions allowing to handle the structure of compilables.
    /// </summary>
    public interface IGeneratedCompilableSupport
    {
        MakeLevel GetMakeLevel(Compilable compilable);
        IEnumerable<Compilable> GetDependent(Compilable compilable);
        IEnumerable<Compilable> GetGenerated(Compilable compilable);
        ICoreObject CreateCompilable(Compilable compilable);
        void GenerateInterface(Compilable compilable);
        /// <summary>
        /// Returns a nullable bool, so null is a third possible outcome besides true and false.
        /// </summary>
        bool? GenerateBody(Compilable compilable);
        void MarkBlocksAfterInterfaceChange(Compilable compilable);
    }
}
