/*
 * Factory for library coded protection: it creates stack data for a code block, determiners for
 * tracer ids and B-signatures, tracer B-signature descriptions, if elements, task objects and the
 * coded protection object itself.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks.CompilerSystem;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.FPlugin.Library.Factory
{
    internal interface ILibraryCodedProtectionFactory
    {
        /// <summary>
        /// Create the stack data first, because both determiner factories take an IStackData, and
        /// IStackData also exposes an IBasicBlockIdAssigner of the same kind that is passed here
        /// separately.
        /// </summary>
        ITracerIdDeterminer CreateTracerIdDeterminer(ITracerDescription tracerDescription, IBasicBlockIdAssigner basicBlockIdAssigner, IStackData stackData, TracerExpectationType tracerExpectationType);
        IBSignatureDeterminer CreateBSignatureDeterminer(IStackData stackData);
        ILibraryTracerBSignatureDescription CreateLibraryTracerBSignatureDescription(string ifCommentName, TracerExpectationType tracerExpectationType);
        IIfElement CreateIfElement(string name);
        IStackData CreateStackData(IFCodeBlock codeBlock);

        string GetSyntacticalText(IOfflineBlockBase block);

        ILibraryPrepareTasks CreateLibraryPreCompileTasks();
        ILibraryCommonTasks CreateLibraryCommonTasks();

        ILibraryCodedProtection CreateLibraryCodedProtection();
    }
}
