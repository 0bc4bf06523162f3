/*
 * Flattens an ident dependency tree into a dictionary keyed by ident, where each entry gathers
 * every expected cross-reference location found for that ident anywhere in the tree. Create builds
 * the instance and fills the dictionary at once, so IdentListElements is complete when Create
 * returns. The compile unit id and UId given to Create are handed to every element, which uses
 * them to select its existing locations.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Impl.List
{
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.LocationDetailsCheck.Interface;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <inheritdoc />
    internal class IdentList : IIdentList
    {
        private readonly IIdentDependencyNode m_IdentDependencyTree;
        private readonly int m_CompileUnitRefId;
        private readonly int m_UId;

        /// <summary>
        /// Exposed by reference through IdentListElements, so callers read and can change this same
        /// dictionary.
        /// </summary>
        private IDictionary<IIdent, IIdentListElement> m_IdentList = new Dictionary<IIdent, IIdentListElement>();

        private IdentList(IIdentDependencyNode identDependencyTree, int compileUnitRefId, int uId)
        {
            m_IdentDependencyTree = identDependencyTree
                                        ?? throw new System.ArgumentNullException(nameof(identDependencyTree));
            m_CompileUnitRefId = compileUnitRefId;
            m_UId = uId;
        }

        public static IIdentList Create(IIdentDependencyNode identDependencyTree, int compileUnitRefId, int uId)
        {
            IdentList identList = new IdentList(identDependencyTree, compileUnitRefId, uId);
            identList.InitList();
            return identList;
        }

        /// <summary>
        /// init the list with all idents including all their expected xref locations.
        /// </summary>
        private void InitList()
        {
            IDictionary<IIdent, IIdentListElement> identList = m_IdentList;
            // Used as a first-in first-out queue: nodes are taken from the front and their
            // children are appended at the back, which gives a breadth-first walk.
            List<IIdentDependencyNode> todoList = new List<IIdentDependencyNode>();
            todoList.Add(m_IdentDependencyTree);

            while (todoList.Count > 0)
            {
                IIdentDependencyNode current = todoList[0];
                // Remove drops the first equal entry, which is the node just read from index 0.
                todoList.Remove(current);

                if (current.LocationsOfReferencedIdents?.Count > 0)
                {
                    todoList.AddRange(current.LocationsOfReferencedIdents);
                }

                // An ident reached through several nodes gets a single element; later nodes only
                // add their expected location to it.
                if (!identList.TryGetValue(current.Ident, out IIdentListElement identListElement))
                {
                    identListElement = IdentListElement.Create(current.Ident, m_CompileUnitRefId, m_UId);
                    identList.Add(current.Ident, identListElement);
                }

                // The element ignores null and duplicate expected locations, so repeated nodes do
                // not create duplicate entries.
                identListElement.AddExpectedLocation(current.ExpectedXRef);
            }
        }

        public IDictionary<IIdent, IIdentListElement> IdentListElements => m_IdentList;
    }
}
