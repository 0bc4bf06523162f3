/*
 * Declares the coded interface of a block. Its members get or create coded variables from plain
 * definitions and VKE variables from an appendix and operand type, and look up a coded variable by
 * qualifiers. It also inserts a plain interface or a multi-instance. Every change takes an edit
 * session, which CreateEditSession supplies.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface
{
    internal interface ICodedInterface
    {
        /// <summary>
        /// plainNode defaults to null, so callers without a plain tree node can still get or create
        /// the variable.
        /// </summary>
        ICompileInterfaceMember GetOrCreateCodedVariable(IVariableDefinition plainVariableDefinition,
            ICompileInterfaceEditSession interfaceEditSession, IFNode plainNode = null);

        /// <summary>
        /// The appendix string and plain operand type select the VKE variable. As above, plainNode
        /// is optional.
        /// </summary>
        ICompileInterfaceMember GetOrCreateVkeVariable(string vkeAppendix, TypeClass plainOperandType,
            ICompileInterfaceEditSession interfaceEditSession, IFNode plainNode = null);

        /// <summary>
        /// Unlike the other members, this one takes no edit session and only receives the qualifier
        /// sequence.
        /// </summary>
        ICompileInterfaceMember GetCodedVariableFor(IEnumerable<string> qualifiers);

        void InsertPlainInterface(IEnumerable<ICompileInterfaceMember> plainInterface,
            ICompileInterfaceEditSession interfaceEditSession);

        void InsertMultiInstanceFor(IFPlainBlock fPlainBlock, ICompileInterfaceEditSession interfaceEditSession);

        ICompileInterfaceEditSession CreateEditSession();
    }
}
