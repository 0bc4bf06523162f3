/*
 * Defines a node, folder or block, of a failsafe block list tree. Each node links to its parent
 * and children and carries a core object and a compare state. Children are added and removed by
 * core object.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    ///     A node (folder or block) within the tree of a failsafe block list.
    /// </summary>
    public interface IFailsafeBlockListNode
    {
        IFailsafeBlockListNode Parent { get; }

        List<IFailsafeBlockListNode> Children { get; }

        bool IsFolder { get; }

        string UniqueID { get; }

        ICoreObject CoreObject { get; }

        IPropertyContainer PropertyContainer { get; set; }

        FailsafeCompareState CompareState { get; }

        List<IFailsafeBlockListNode> ActualChildren { get; }

        IFailsafeBlockListNode AddChild(ICoreObject coreObject);

        void Sort();

        bool RemoveChild(ICoreObject coreObject);

        void ResetCache();

        /// <summary>
        /// The flag selects whether the cache reset also goes up to Parent.
        /// </summary>
        void ResetCache(bool propagateToParent);

        bool IsFolderOfType(FailsafeProgramFolderType failsafeProgramFolderType);

        int GetIndexOfNode(IFailsafeBlockListNode node);
    }
}
