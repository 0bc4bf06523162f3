using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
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
    }
}
