/*
 * Renders plain-text reports about updates to cross-reference locations. GetDetailsForCUC keeps no
 * state: for each ident it compares the current locations with the expected ones and lists what
 * would be removed and added. Generate stores its inputs in fields, prints the analysed ident
 * trees with their expected locations, and then prints every planned update with its existing and
 * expected locations. The private print methods read those fields, so they only work within a
 * Generate call. AppendXRefLocation writes every location with the same fixed field order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal sealed class OverviewTextGenerator
    {
        private StringBuilder m_OutputString;
        /// <summary>
        /// Keyed by tree node. The node class defines no equality of its own, so a lookup succeeds
        /// only with the same instances that were passed in.
        /// </summary>
        private IDictionary<IdentTreeForAccessKindUpdate, IList<ExpectedXRefLocation>> m_ExpectedXRefsPerNode;
        private IDictionary<int, IReadOnlyCollection<CrossRefLocation>> m_ExistingXRefsPerIdent;
        private IList<IdentXRefUpdateInfo> m_XRefsToStore;

        public string GetDetailsForCUC(IList<IdentXRefUpdateInfo> identXRefUpdateInfos,
                                       IDictionary<int, IList<CrossRefLocation>> existingXRef)
        {
            /*  e.g.:
                Ident RefId: 123
                  XRefs to remove: (1)
                    AccessKind: Normal, LineNo: 0, Name: 'TestName2', NetId: 0, UId: 11538, Hidden: True
                  XRefs to add: (0)
            */

            var stringBuilder = new StringBuilder();
            // Null or empty input yields an empty string.
            if (identXRefUpdateInfos != null && identXRefUpdateInfos.Count > 0)
            {
                // A missing map is treated as empty, so every expected location is then listed as
                // an addition.
                if (existingXRef == null)
                {
                    existingXRef = new Dictionary<int, IList<CrossRefLocation>>(0);
                }

                foreach (IdentXRefUpdateInfo identXRefUpdateInfo in identXRefUpdateInfos)
                {
                    IList<CrossRefLocation> xRefOld;
                    IList<CrossRefLocation> xRefNew = identXRefUpdateInfo.ExpectedXRefLocations ?? new List<CrossRefLocation>(0);
                    // An ident that is absent from the map, or mapped to null, is treated as
                    // having no current locations.
                    if (!existingXRef.TryGetValue(identXRefUpdateInfo.RefId, out xRefOld) || xRefOld == null)
                    {
                        xRefOld = new List<CrossRefLocation>(0);
                    }

                    // Set difference through Contains, which uses CrossRefLocation equality. With
                    // current {A, B} and expected {B, C}, A is listed under remove and C under
                    // add, while B appears in neither. Duplicates within one list are kept.
                    IList<CrossRefLocation> xRefsToRemove = xRefOld.Where(a => !xRefNew.Contains(a)).ToList();
                    IList<CrossRefLocation> xRefsToAdd = xRefNew.Where(a => !xRefOld.Contains(a)).ToList();

                    stringBuilder.AppendLine(string.Format("Ident RefId: {0}", identXRefUpdateInfo.RefId));
                    stringBuilder.AppendLine(string.Format("  XRefs to remove: ({0})", xRefsToRemove.Count));
                    foreach (CrossRefLocation xRefLocation in xRefsToRemove)
                    {
                        stringBuilder.Append("    ");
                        AppendXRefLocation(stringBuilder, xRefLocation);
                        stringBuilder.AppendLine();
                    }

                    stringBuilder.AppendLine(string.Format("  XRefs to add: ({0})", xRefsToAdd.Count));
                    foreach (CrossRefLocation xRefLocation in xRefsToAdd)
                    {
                        stringBuilder.Append("    ");
                        AppendXRefLocation(stringBuilder, xRefLocation);
                        stringBuilder.AppendLine();
                    }
                }
            }

            return stringBuilder.ToString();
        }

        public string Generate(IList<IdentTreeForAccessKindUpdate> indexAccessTrees,
            IDictionary<IdentTreeForAccessKindUpdate, IList<ExpectedXRefLocation>> expectedXRefsPerNode,
            IDictionary<int, IReadOnlyCollection<CrossRefLocation>> existingXRefsPerIdent,
            IList<IdentXRefUpdateInfo> xRefsToStore)
        {
            // The fields are replaced on every call, so output from an earlier call does not carry
            // into the next.
            m_OutputString = new StringBuilder();
            m_ExpectedXRefsPerNode = expectedXRefsPerNode;
            m_ExistingXRefsPerIdent = existingXRefsPerIdent;
            m_XRefsToStore = xRefsToStore;

            PrintTrees(indexAccessTrees);
            // A blank line separates the tree section from the update section, even when either
            // one is empty.
            m_OutputString.AppendLine();
            PrintXRefUpdates();

            return m_OutputString.ToString();
        }

        private void PrintXRefUpdates()
        {
            if (m_XRefsToStore?.Count > 0)
            {
                m_OutputString.AppendLine(string.Format("XRefUpdates ({0}):", m_XRefsToStore.Count));
                foreach (IdentXRefUpdateInfo updateInfo in m_XRefsToStore)
                {
                    IReadOnlyCollection<CrossRefLocation> existingLocations;
                    // If the map has no entry, the out value is null and PrintXRefUpdate leaves
                    // out the existing section.
                    m_ExistingXRefsPerIdent.TryGetValue(updateInfo.RefId, out existingLocations);
                    PrintXRefUpdate(updateInfo, existingLocations);
                }
            }
        }

        private void PrintXRefUpdate(IdentXRefUpdateInfo updateInfo, IReadOnlyCollection<CrossRefLocation> existingLocations)
        {
            /*  e.g.:
                Ident:
                  RefId 123
                  Expected XRef (2):
                    AccessKind: Normal, LineNo: 0, Name: 'TestName1', NetId: 0, UId: 11538, Hidden: False
                    AccessKind: Normal, LineNo: 0, Name: 'TestName3', NetId: 0, UId: 11538, Hidden: False
            */

            if (updateInfo != null)
            {
                m_OutputString.AppendLine("Ident:");
                m_OutputString.AppendLine(string.Format("  RefId {0}", updateInfo.RefId));
                // Each section is printed only when it has entries; an update with neither still
                // prints its Ident and RefId lines.
                if (existingLocations != null && existingLocations.Count > 0)
                {
                    m_OutputString.AppendLine(string.Format("  Existing XRef ({0}):", existingLocations.Count));
                    foreach (CrossRefLocation location in existingLocations)
                    {
                        m_OutputString.Append("    ");
                        AppendXRefLocation(m_OutputString, location);
                        m_OutputString.AppendLine();
                    }
                }
                if (updateInfo.ExpectedXRefLocations?.Count > 0)
                {
                    m_OutputString.AppendLine(string.Format("  Expected XRef ({0}):", updateInfo.ExpectedXRefLocations.Count));
                    foreach (CrossRefLocation location in updateInfo.ExpectedXRefLocations)
                    {
                        m_OutputString.Append("    ");
                        AppendXRefLocation(m_OutputString, location);
                        m_OutputString.AppendLine();
                    }
                }
            }
        }

        private static void AppendXRefLocation(StringBuilder sb, CrossRefLocation xRef)
        {
            // The name is shown as the word null when it is null, as two quotes when it is empty,
            // and quoted otherwise; for example, TestName2 becomes 'TestName2'. This keeps a null
            // name and an empty one apart.
            string name = xRef.Name;
            if (name == null)
            {
                name = "null";
            }
            else if (string.IsNullOrEmpty(name))
            {
                name = "''";
            }
            else
            {
                name = "'" + name + "'";
            }

            // Use this rather than CrossRefLocation.ToString() as the latter may have changed.
            sb.Append(string.Format("{0}: {1}, {2}: {3}, {4}: {5}, {6}: {7}, {8}: {9}, {10}: {11}",
                "AccessKind", xRef.AccessKind,
                "LineNo", xRef.LineNo,
                "Name", name,
                "NetId", xRef.NetId,
                "UId", xRef.UId,
                "Hidden", xRef.Hidden));
        }

        private void PrintTrees(IList<IdentTreeForAccessKindUpdate> indexAccessTrees)
        {
            // The list itself must not be null; an empty list prints nothing.
            if (indexAccessTrees.Count > 0)
            {
                m_OutputString.AppendLine(string.Format("Trees ({0}):", indexAccessTrees.Count));
                foreach (IdentTreeForAccessKindUpdate tree in indexAccessTrees)
                {
                    m_OutputString.AppendLine("Tree:");
                    // Top-level nodes start at depth 1, so two spaces go before "Ident:".
                    PrintTree(1, tree);
                }
            }
        }

        private void PrintTree(int depth, IdentTreeForAccessKindUpdate tree)
        {
            if (tree == null)
            {
                return;
            }

            // The indent is two spaces per depth level, and the details use one level more. At
            // depth 1, "Ident:" gets two spaces and "RefId:" gets four.
            var indent = new StringBuilder();
            for (int level = 0; level < depth; level++)
            {
                indent.Append("  ");
            }

            m_OutputString.AppendLine(indent + "Ident:");
            indent.Append("  ");
            string innerIndent = indent.ToString();
            m_OutputString.AppendLine(innerIndent + string.Format("RefId: {0}", tree.RefId));

            IList<ExpectedXRefLocation> expectedLocations;
            // A node with no entry, or with a null or empty list, prints no expected section.
            if (m_ExpectedXRefsPerNode.TryGetValue(tree, out expectedLocations)
                && expectedLocations != null
                && expectedLocations.Count > 0)
            {
                m_OutputString.AppendLine(innerIndent + string.Format("Expected XRef ({0}):", expectedLocations.Count));
                foreach (ExpectedXRefLocation expectedLocation in expectedLocations)
                {
                    // Expected lines carry two extra spaces and the expected kind before the
                    // location fields.
                    m_OutputString.Append(innerIndent + string.Format("  Kind: {0}, ", expectedLocation.Kind));
                    AppendXRefLocation(m_OutputString, expectedLocation.XRef);
                    m_OutputString.AppendLine();
                }
            }

            if (tree.TypeOperandTrees?.Count > 0)
            {
                foreach (IdentTreeForAccessKindUpdate typeTree in tree.TypeOperandTrees)
                {
                    m_OutputString.AppendLine(innerIndent + "Type:");
                    // Children go two levels deeper: one level for the "Type:" or "Index:" label
                    // at the inner indent, and one more so that the child's "Ident:" sits below
                    // it. For example, at depth 1 the label has four spaces and the child's
                    // "Ident:" has six.
                    PrintTree(depth + 2, typeTree);
                }
            }

            if (tree.IndexIdentTrees?.Count > 0)
            {
                foreach (IdentTreeForAccessKindUpdate indexTree in tree.IndexIdentTrees)
                {
                    m_OutputString.AppendLine(innerIndent + "Index:");
                    PrintTree(depth + 2, indexTree);
                }
            }
        }
    }
}
