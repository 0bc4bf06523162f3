using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class BlockFactory
    {
        /// <summary>
        /// The blocks of the class under the parent's target whose number is the given one (an empty array when none
        /// has it).
        /// </summary>
        public ICoreObject[] FindBlockByAddress(ICoreObject parent, BlockClass type, int number)
        {
            return GetBlocksByTypeAndLanguage(parent, type, ProgrammingLanguage.Unknown).Cast<ICoreObject>()
                .Where(block => block.GetAttributeSet<IGeneralBlockSourceData>(false)?.Number == number).ToArray();
        }

        /// <summary>
        /// The objects of the given types linked to the PLC's controller target that bear the name (an empty array
        /// when none does); for a lookup type other than Invalid, only the blocks of that class (as
        /// FindLibraryBlockByNameOnlineLegacy compares it).
        /// </summary>
        private ICoreObject[] ExecuteNameLookup(VELVOTROInfo plc, ICoreObject parent, string name, IObjectTypeInfo[] types, BlockClass nameLookupType)
        {
            ICoreObject controllerTarget = plc?.ControllerTarget;
            if (controllerTarget == null)
            {
                return new ICoreObject[0];
            }

            using (ICoreObjectCollection linkedObjects = controllerTarget.GetLinkedObjects(CoreTarget.InverseTarget, types, GetLinkedObjectsFlags.UseSpecializations))
            {
                return linkedObjects.Where(block => block.GetName() == name
                    && (nameLookupType == BlockClass.Invalid || (int)block.GetAttributeSet<IGeneralBlockSourceData>().BlockType == (int)nameLookupType)).ToArray();
            }
        }
    }
}
