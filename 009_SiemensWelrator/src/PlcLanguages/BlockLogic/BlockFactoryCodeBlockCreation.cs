using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Blocks.DAC;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using ProgrammingLanguage = Siemens.Welrator.Lang.Model.Blocks.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal partial class BlockFactory
    {
        /// <summary>
        /// A new code block under the program blocks folder, made by the block builder as CreateCodeblock makes one;
        /// its interface and compile units are left to the caller.
        /// </summary>
        private ICoreObject CreateCodeblockImplementation(ICoreObject parent, string name, BlockClass type, int number, bool autoNumber, ProgrammingLanguage language, NameObjectCollection initialValues)
        {
            using (var builder = new BlockBuilder<ICodeBlockInternal>(GetSwTarget(parent), name, type, number, initialValues, language))
            {
                builder.AddInitializer<ICodeBlockData>(CreateCodeBlockDataValues());
                builder.InitValue<IGeneralBlockSourceData>("AutoNumber", autoNumber);
                builder.CreateInstance(CodeBlockData.TypeId, parent, blockInterface => { });
                return ((IBusinessLogicObject)builder.CreationDone()).CoreObject;
            }
        }
    }
}
