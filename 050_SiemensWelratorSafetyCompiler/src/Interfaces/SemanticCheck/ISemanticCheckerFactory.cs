/*
 * Builds semantic checkers for each checking level; six of the eight take the F-CPU, while the
 * data block and network checkers take nothing. It also builds a semantic analyzer from an F-CPU
 * and a set of plain trees.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck
{
    internal interface ISemanticCheckerFactory
    {
        ISemanticChecker CreateProgramChecker(IFCpu cpu);

        ISemanticChecker CreateRtgChecker(IFCpu cpu);

        ISemanticChecker CreateBlockChecker(IFCpu cpu);

        ISemanticChecker CreateDataBlockChecker();

        ISemanticChecker CreateNetworkChecker();

        ISemanticChecker CreatePostBlockChecker(IFCpu cpu);

        ISemanticChecker CreateInstructionChecker(IFCpu cpu);

        ISemanticAnalyzer CreateSemanticAnalyzer(IFCpu fCpu, IEnumerable<IPlainTree> rtgTrees);

        ISemanticChecker CreatePostChecker(IFCpu cpu);
    }
}
