/*
 * Holds one unit's name and four independent lists of top-level group DTOs, one per content
 * category; the lists start empty and are filled by the code building the DTO, either from the
 * offline target or from XML.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Load.DOL.GroupStructure
{
    internal class UnitDTO
    {
        public string UnitName { get; }

        public IList<GroupDTO> ProgramBlocksGroups { get; }

        public IList<GroupDTO> PlcDataTypesGroups { get; }

        public IList<GroupDTO> PlcTagTablesGroups { get; }

        public IList<GroupDTO> TechnologicalObjectsGroups { get; }
                
        public UnitDTO(string unitName)
        {
            UnitName = unitName;
            ProgramBlocksGroups = new List<GroupDTO>();
            PlcDataTypesGroups = new List<GroupDTO>();
            PlcTagTablesGroups = new List<GroupDTO>();
            TechnologicalObjectsGroups = new List<GroupDTO>();
        }
    }
}
