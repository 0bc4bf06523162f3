/*
 * Parses the group-structure XML into UnitDTO trees: each Unit element with a Name attribute
 * becomes a UnitDTO, and its ProgramBlocks, PlcDataTypes, PlcTagTables and TechnologicalObjects
 * children supply nested Group elements. Names and ids are decoded with the same XmlConvert helper
 * whose EncodeName Writer uses. Block-like ids are parsed as unsigned numbers, while tag table ids
 * stay text and are tied to the unit name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.XmlUtilities;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure.Xml
{
    internal class Reader
    {       
        internal IEnumerable<UnitDTO> CreateUnitDtoListFromXElement(XElement xElement)
        {
            foreach (var unitNode in xElement.Elements("Unit"))
            {
                var unitNameAttribute = unitNode.Attribute("Name");

                // Units without a Name are skipped entirely, including all of their groups.
                if (unitNameAttribute == null) { continue; }

                var unitDto = new UnitDTO(DecodeStringFromXml(unitNameAttribute.Value));
                var programBlocksNode = unitNode.Element("ProgramBlocks");
                var plcDataTypesNode = unitNode.Element("PlcDataTypes");
                var plcTagTablesNode = unitNode.Element("PlcTagTables");
                var technologicalObjectsNode = unitNode.Element("TechnologicalObjects");

                if (programBlocksNode != null)
                {
                    unitDto.ProgramBlocksGroups.AddRange(CreateGroupDtoListFromGroupElement(programBlocksNode,GetOnlineIdFromBlock,null));
                }
                if (plcDataTypesNode != null)
                {
                    unitDto.PlcDataTypesGroups.AddRange(CreateGroupDtoListFromGroupElement(plcDataTypesNode,GetOnlineIdFromBlock, null));
                }
                if (plcTagTablesNode != null)
                {
                    // Tag table ids need the unit name as well as the text id, so a lambda
                    // captures it for the shared group parser.
                    unitDto.PlcTagTablesGroups.AddRange(CreateGroupDtoListFromGroupElement(plcTagTablesNode, tt => GetOnlineIdFromTagTable(tt, unitNameAttribute.Value), null));
                }
                if (technologicalObjectsNode != null)
                {
                    unitDto.TechnologicalObjectsGroups.AddRange(CreateGroupDtoListFromGroupElement(technologicalObjectsNode, GetOnlineIdFromBlock, null));
                }
                yield return unitDto;
            }
        }

        private static OnlineID GetOnlineIdFromBlock(string value)
        {
            // uint.Parse throws FormatException for non-numeric text and OverflowException for
            // negative values or values above 4294967295.
            return new OnlineRid(uint.Parse(value));
        }

        private static OnlineID GetOnlineIdFromTagTable(string value, string unitName)
        {
            return new TagTableID(value, unitName);
        }

        /// <summary>
        /// Recursive and lazy; each level is enumerated by the caller's AddRange, and children
        /// receive the new DTO as their parent. A Group without Name is skipped along with all of
        /// its nested groups.
        /// </summary>
        private IEnumerable<GroupDTO> CreateGroupDtoListFromGroupElement(XElement groupElement, Func<string, OnlineID> getOnlineIdFunc, GroupDTO parent)
        {
            foreach (var groupNode in groupElement.Elements("Group"))
            {
                var ids = GetGroupElementIds(groupNode, getOnlineIdFunc);
                var groupNameAttribute = groupNode.Attribute("Name");

                if (groupNameAttribute == null) { continue; }

                var groupDto = new GroupDTO(DecodeStringFromXml(groupNameAttribute.Value), ids, parent);

                groupDto.GetChildGroups().AddRange(CreateGroupDtoListFromGroupElement(groupNode, getOnlineIdFunc, groupDto));

                yield return groupDto;
            }
        }
        
        private List<OnlineID> GetGroupElementIds(XElement group, Func<string, OnlineID> getOnlineIdFunc)
        {
            var ids = new List<OnlineID>();
            // Only direct OnlineId children are read; ids inside nested Group elements belong to
            // those groups.
            foreach (var onlineId in group.Elements("OnlineId"))
            {
                ids.Add(getOnlineIdFunc(DecodeStringFromXml(onlineId.Value)));
            }
            return ids;
        }

        private static string DecodeStringFromXml(string value)
        {
            return XmlConvert.Instance.DecodeName(value);
        }
    }
}
