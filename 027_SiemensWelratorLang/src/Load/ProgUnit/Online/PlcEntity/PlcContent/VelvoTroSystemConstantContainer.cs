using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent
{
    /// <summary>
    /// The velvo tro system constant container, as its users build and read it.
    /// </summary>
    public class VelvoTroSystemConstantContainer
    {
        /// <summary>The system constants by name.</summary>
        public Dictionary<string, VelvoTroSystemConstant> SystemConstantList { get; set; } = new Dictionary<string, VelvoTroSystemConstant>();

        /// <summary>The system constants that the unit of the name uses.</summary>
        public IEnumerable<VelvoTroSystemConstant> GetSystemConstantsUsedInUnit(string unitName)
        {
            return (SystemConstantList ?? new Dictionary<string, VelvoTroSystemConstant>()).Values
                .Where(constant => constant?.Units != null && constant.Units.Contains(unitName)).ToList();
        }
    }
}
