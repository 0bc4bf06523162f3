/*
 * Declares internal queries over an IPinTypeCollection. Two return sequences of IFilterBehaviour,
 * one for tags and one for data blocks. One builds an IIntellisenseFilter from a semantic tree
 * factory and a member-search flag, and one tests for an inner type. A fifth maps a type name to a
 * sequence of base type names.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Parser;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Framework;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Platform.DOLInternal.IntellisenseProvider;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IFilterBehaviourProvider
    {
        IEnumerable<IFilterBehaviour> GetTagBehaviour(IPinTypeCollection pinTypes);
        IEnumerable<IFilterBehaviour> GetDatablockBehaviour(IPinTypeCollection pinTypes);
        IIntellisenseFilter CreateDataBlockFilter(IPinTypeCollection pinTypes, ISemanticTreeFactory semanticTreeFactory, bool searchForMembers);
        bool ContainsInnerType(IPinTypeCollection pinTypes);
        /// <summary>
        /// Unlike the other members, this one takes a plain type name rather than pin types.
        /// </summary>
        IEnumerable<string> GetFBTBaseTypeNames(string typeName);
    }
}
