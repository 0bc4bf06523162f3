/*
 * Translates between the model's RelationIdentifier values and the ObjectFrame RelationIds of
 * IdentContainerData. The forward direction picks the outgoing relation for each of four
 * identifiers. The reverse direction also accepts the matching inverse relation from InRelations,
 * so both ends of a link resolve to the same identifier. Either direction throws
 * InvalidOperationException for a value outside these four pairs.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Idents;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal static class Model2OF
    {
        /// <summary>
        /// For the four supported identifiers a round trip holds:
        /// RelationId2RelationIdentifier(RelationIdentifier2RelationId(Tags)) returns Tags.
        /// </summary>
        internal static RelationId RelationIdentifier2RelationId(RelationIdentifier ri)
        {
            if (ri == RelationIdentifier.LibraryBlocks)
            {
                return IdentContainerData.InstructionToInstrProxy;
            }

            if (ri == RelationIdentifier.Tags)
            {
                return IdentContainerData.SimpleAccessDataToTagData;
            }

            if (ri == RelationIdentifier.UserConstants)
            {
                return IdentContainerData.GlobalConstDataToTagData;
            }

            if (ri == RelationIdentifier.UserObjects)
            {
                return IdentContainerData.TypeOperandToProgramObj;
            }

            throw new InvalidOperationException("unknown relation identifier: " + ri.ToString());
        }

        internal static RelationIdentifier RelationId2RelationIdentifier(RelationId relationId)
        {
            // Each test accepts the outgoing relation or its inverse. For example,
            // InRelations.TagData2GlobalConstIdentContainerData yields UserConstants, the same as
            // GlobalConstDataToTagData.
            if (relationId == IdentContainerData.TypeOperandToProgramObj ||
                relationId == IdentContainerData.InRelations.SWObjectData2TypeOperandIdentContainerData)
            {
                return RelationIdentifier.UserObjects;
            }

            if (relationId == IdentContainerData.GlobalConstDataToTagData ||
                relationId == IdentContainerData.InRelations.TagData2GlobalConstIdentContainerData)
            {
                return RelationIdentifier.UserConstants;
            }

            if (relationId == IdentContainerData.InstructionToInstrProxy ||
                relationId == IdentContainerData.InRelations.InstructionToInstrProxyInverse)
            {
                return RelationIdentifier.LibraryBlocks;
            }

            if (relationId == IdentContainerData.SimpleAccessDataToTagData ||
                relationId == IdentContainerData.InRelations.TagData2SimpleAccessIdentContainerData)
            {
                return RelationIdentifier.Tags;
            }

            throw new InvalidOperationException($"failed to get RelationIdentifier for RelationId={relationId}");
        }
    }
}
