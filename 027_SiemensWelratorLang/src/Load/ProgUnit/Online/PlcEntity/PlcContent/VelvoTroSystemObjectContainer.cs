using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system object container, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemObjectContainer
    {
        /// <summary>The system blocks by name.</summary>
        public Dictionary<string, VelvoTroSystemBlock> SystemBlockList { get; set; } = new Dictionary<string, VelvoTroSystemBlock>();

        /// <summary>The system named value types by name.</summary>
        public Dictionary<string, VelvoTroSystemNamedValueType> SystemNamedValueTypeList { get; set; } = new Dictionary<string, VelvoTroSystemNamedValueType>();

        /// <summary>The system blocks that the unit of the name uses.</summary>
        public IEnumerable<VelvoTroSystemBlock> GetSystemBlocksUsedInUnit(string unitName)
        {
            return (SystemBlockList ?? new Dictionary<string, VelvoTroSystemBlock>()).Values
                .Where(block => block?.Units != null && block.Units.Contains(unitName)).ToList();
        }

        /// <summary>The system named value types that the unit of the name uses.</summary>
        public IEnumerable<VelvoTroSystemNamedValueType> GetSystemNamedValueTypesUsedInUnit(string unitName)
        {
            return (SystemNamedValueTypeList ?? new Dictionary<string, VelvoTroSystemNamedValueType>()).Values
                .Where(type => type?.Units != null && type.Units.Contains(unitName)).ToList();
        }
    }
}
