/*
 * Extends the structured-type count with UDTs that are used by contact nodes in the KOP/FUP
 * content. Only nodes that are not fail-safe and whose ident has a UDT are included. Each distinct
 * pairing of UDT and node path number is counted once, worth one plus the number of STRUCT members
 * in that UDT.
 */
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    internal class CheckMaximumStructuredTypesCountCodeBlockExtension : CheckMaximumStructuredTypesCount
    {
        /// <summary>
        /// Dictionary key that pairs a UDT with a path number, so that the same UDT on two
        /// different paths counts twice.
        /// </summary>
        private class UdtHolder
        {
            public UdtHolder(IUdt udt, int vkeIdentifier)
            {
                Udt = udt;
                VkeIdentifier = vkeIdentifier;
            }

            private IUdt Udt { get; }
            private int VkeIdentifier { get; }

            public override bool Equals(object obj)
            {
                var udtHolder = obj as UdtHolder;
                if (udtHolder != null)
                {
                    // The path numbers are compared first, and the UDTs are compared only when
                    // those are equal.
                    if (udtHolder.VkeIdentifier.Equals(VkeIdentifier))
                    {
                        return udtHolder.Udt.Equals(Udt);
                    }
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Multiplication binds tighter than XOR, so the hash is (UDT hash × 3) XOR (path
                // hash × 7). Equal holders always produce equal hashes, because Equals requires
                // both parts to match.
                return Udt.GetHashCode() * 3 ^ VkeIdentifier.GetHashCode() * 7;
            }
        }


        protected override int StructuredTypeCountExtension(ISemanticContext context)
        {
            // The content is read through the context's parameterless overload rather than for an
            // explicitly given block.
            var codeBlockContent = context.GetKopFupContent();
            var structuredTypes = new Dictionary<UdtHolder, int>();
            foreach (var structNode in codeBlockContent.Nodes.Where(IsStandardStructureNode))
            {
                var ident = structNode.Ident;
                var udtHolder = new UdtHolder(ident.Udt, GetVkeIdentifier(structNode));
                // A repeat of an existing pair is skipped. Its value would be the same anyway,
                // since it depends only on the UDT.
                if (!structuredTypes.ContainsKey(udtHolder))
                {
                    // Example: a UDT whose AllMembers include two STRUCT members is worth 1 + 2 =
                    // 3.
                    var totalStructureValue = 1 + ident.Udt.UdtCompileInterface.AllMembers.Count(t => t.AreYouA(DataMemberContext.STRUCT));
                    structuredTypes.Add(udtHolder, totalStructureValue);
                }
            }
            // Example: UDT A, with one STRUCT member, used on path 1 twice and on path 2 once
            // gives two keys worth 2 each, so the extension adds 4.
            return structuredTypes.Values.Sum();
        }

        private static bool IsStandardStructureNode(IFNode t)
        {
            // HasIdent is checked before Ident is read, and HasUdt ensures that Udt is present for
            // the holder and for its hash.
            return t.IsContact && t.HasIdent && !t.Ident.IsFailSafe && t.Ident.HasUdt;
        }

        private int GetVkeIdentifier(IFNode node)
        {
            // The node's path number serves as the second part of the key.
            return node.PathNumber;
        }
    }
}
