/*
 * Walks analysis results one AnalysisResult at a time through the standard enumerator members, and
 * can also move by section.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework
{
    internal interface IAnalysisIterator<TValueSet> : IEnumerable<AnalysisResult<TValueSet>>, IEnumerator<AnalysisResult<TValueSet>>,
        System.Collections.IEnumerator, System.Collections.IEnumerable, IDisposable
    {
        /// <summary>
        /// Three ways to move by section: to the next one, to one given by an int id, or to the
        /// next one the predicate accepts; CurrentSection exposes the section reached.
        /// </summary>
        bool MoveNextSection();
        bool MoveNextSection(int sectionId);
        bool MoveNextSection(Predicate<StatementBasedSectionSolution<TValueSet>> predicate);
        StatementBasedSectionSolution<TValueSet> CurrentSection { get; }
    }
}
