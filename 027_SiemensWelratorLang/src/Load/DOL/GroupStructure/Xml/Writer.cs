/*
 * Serialises UnitDTO trees under a caller-supplied element: each unit becomes a Unit element
 * holding category elements, and each GroupDTO becomes a Group element whose OnlineId children
 * come before its nested Group elements. Example: unit U1 with one program-block group G holding
 * one id gives Unit Name=U1 containing ProgramBlocks with Group Name=G and a single OnlineId
 * element, followed by empty PlcDataTypes and PlcTagTables. Names and id texts are encoded with
 * the helper whose DecodeName Reader uses.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.PlcLanguages.XmlUtilities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure.Xml
{
    internal class Writer
    {
        internal void WriteUnitDtoListToDestinationData(IEnumerable<UnitDTO> unitDtos, XElement destinationData)
        {
            foreach (var unitDto in unitDtos)
            {
                var unitNode = CreateUnitNode(unitDto);

                // The unit node is attached before its children are filled; XElement keeps the
                // reference, so later additions still appear in the output.
                destinationData.Add(unitNode);

                // These three category elements are written even when empty; the technological
                // objects element below appears only when the unit has such groups.
                var programBlocks = CreateProgramBlocksGroupNode();
                unitNode.Add(programBlocks);

                var plcDataTypes = CreatePLCDataTypesGroupNode();
                unitNode.Add(plcDataTypes);

                var plcTagTables = CreatePLCTagTablesGroupNode();
                unitNode.Add(plcTagTables);

                WriteGroupDtoListToDestinationData(unitDto.ProgramBlocksGroups, programBlocks);
                WriteGroupDtoListToDestinationData(unitDto.PlcDataTypesGroups, plcDataTypes);
                WriteGroupDtoListToDestinationData(unitDto.PlcTagTablesGroups, plcTagTables);

                if (unitDto.TechnologicalObjectsGroups.Count > 0)
                {
                    var technologicalObjects = CreateTechnologicalObjectsGroupNode();
                    unitNode.Add(technologicalObjects);
                    WriteGroupDtoListToDestinationData(unitDto.TechnologicalObjectsGroups, technologicalObjects);
                }
            }
        }

        private static void WriteGroupDtoListToDestinationData(IEnumerable<GroupDTO> groupDtos, XElement destinationData)
        {
            foreach (var groupDto in groupDtos)
            {
                // Depth first: a group's node is attached before its children are written into it,
                // preserving the DTO nesting.
                var groupNode = CreateGroupNode(groupDto);
                destinationData.Add(groupNode);
                WriteGroupDtoListToDestinationData(groupDto.GetChildGroups(), groupNode);
            }
        }

        private static XElement CreateUnitNode(UnitDTO unit)
        {
            return new XElement("Unit", new XAttribute("Name", EncodeStringForXml(unit.UnitName)));
        }

        private static XElement CreateProgramBlocksGroupNode()
        {
            return new XElement("ProgramBlocks");
        }

        private static XElement CreatePLCDataTypesGroupNode()
        {
            return new XElement("PlcDataTypes");
        }

        private static XElement CreatePLCTagTablesGroupNode()
        {
            return new XElement("PlcTagTables");
        }

        private static XElement CreateTechnologicalObjectsGroupNode()
        {
            return new XElement("TechnologicalObjects");
        }

        private static XElement CreateGroupNode(GroupDTO group)
        {
            var groupNode = new XElement("Group", new XAttribute("Name", EncodeStringForXml(group.GroupName)));
            foreach (var id in group.GetElementOnlineIds())
            {
                // Each id is written as its ToString text, encoded like names; Reader decodes it
                // and rebuilds the id according to its category.
                groupNode.Add(new XElement("OnlineId", EncodeStringForXml(id.ToString())));
            }
            return groupNode;
        }

        private static string EncodeStringForXml(string valueToEncode)
        {
            return XmlConvert.Instance.EncodeName(valueToEncode);
        }
    }
}
