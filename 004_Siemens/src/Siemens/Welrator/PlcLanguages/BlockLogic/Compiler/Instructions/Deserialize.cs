/*
 * Builds the deserialize instruction by handing a source and a target reference to the shared
 * serialize/deserialize sequence from the base class, so all of the code it emits comes from that
 * base method. Parameter 0 is the source and parameter 2 is the target, and parameter 1 is not
 * read here. Both references are wrapped in new InstructionCompilerReference objects with the flag
 * false rather than passed as the raw actual values.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLInternal.ComparisonTable;
using Siemens.Welrator.Lang.DOL.Runtime;
using Siemens.Welrator.Lang.DOLExternal;
using Siemens.Welrator.Lang.ErrorHandling;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Util;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.IdentFactory;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Deserialize : SerializeDeserializeBase
    {
        internal Deserialize(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The actual at position 0 is the serialized input, wrapped in a new reference instead
            // of being passed directly.
            IReference source = new InstructionCompilerReference(ActualValues[0], false);
            // The actual at position 2 receives the result; the actual at position 1 is left to
            // other code.
            IReference target = new InstructionCompilerReference(ActualValues[2], false);
            // The base method takes the target before the source, so swapping these two arguments
            // would reverse the direction of the copy.
            GenerateSerializeDeserializeSequence(instructionCompilerStatementList, target, source,false);
        }
    }
}
