/*
 * Finds at most one DB register definition for an FLD statement, in the Undefined state, when a
 * connection of the box is wired to a fully qualified global access. Boxes of the ProductFamily
 * family type are not inspected. The connections are searched from the last back to the first. The
 * first connection whose wire refers to a global access decides, and
 * GetFullQualifiedDefinitionFromConnection does the per-connection test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    internal class FldPlusDBRegisterDefintionsProvider : IDefinitionProvider<PlusDBRegisterDefinition>
    {
        /// <inheritdoc />
        public IEnumerable<PlusDBRegisterDefinition> GetDefinitions(IAnalyzerStatement analyzeStatement)
        {
            if (analyzeStatement == null)
            {
                throw new ArgumentNullException("analyzeStatement");
            }

            var fldPart = analyzeStatement.GetLanguageSpecificRepresentation<IFLDPart>();

            PlusDBRegisterDefinition definition = null;

            // Check access for ETH_STRING_READ_BIN-like functions as they write a value without reading
            FamilyType familyType = fldPart.GateFacade.FamilyFacade.FamilyType;
            // For ProductFamily boxes the definition stays null, so the result is empty.
            if (familyType != FamilyType.ProductFamily)
            {
                // Post order traversal, because we need last parameter of the function box
                for (int i = fldPart.AccessHelper.ConnectionsCount - 1; i >= 0; i--)
                {
                    IFLDPartConnection connection = fldPart.Connections.Values[i];
                    definition = GetFullQualifiedDefinitionFromConnection(analyzeStatement, connection);

                    // The highest-index match wins: if connections 1 and 3 both reach a global
                    // access, connection 3 produces the definition and the loop ends there.
                    if (definition != null)
                    {
                        break;
                    }
                }
            }

            if (definition != null)
            {
                return Enumerable.Repeat(definition, 1);
            }

            return Enumerable.Empty<PlusDBRegisterDefinition>();
        }

        /// <inheritdoc />
        public SectionLanguage Language { get { return SectionLanguage.Fld; } }

        private static PlusDBRegisterDefinition GetFullQualifiedDefinitionFromConnection(IAnalyzerStatement analyzeStatement, IFLDWireConnection connection)
        {
            PlusDBRegisterDefinition definition = null;

            // A null connection or one with no wire yields null, and the loop moves on to the next
            // lower index.
            if (connection != null && connection.Wire != null)
            {
                // Only the wire's first reference is checked; later references on the same wire
                // are ignored.
                IFLDReference reference = connection.Wire.AccessHelper.GetReferences().FirstOrDefault();

                if (reference != null && reference.Operand != null && reference.Operand is IGlobalAccess)
                {
                    definition = new PlusDBRegisterDefinition(analyzeStatement)
                    {
                        DefinitionState = PlusDBRegisterDefinition.DefinitionStates.Undefined,
                    };
                }
            }

            return definition;
        }
    }
}
