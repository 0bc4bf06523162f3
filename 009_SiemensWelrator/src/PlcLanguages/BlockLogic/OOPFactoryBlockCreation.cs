namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.BusinessLogic;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using Siemens.Welrator.Lang.Blocks.DAC;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.Model.OOP;
    using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
    using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

    internal sealed partial class OOPFactory
    {
        /// <summary>
        /// A new class block under the parent, made by the block builder with the standard initial values; its
        /// interface is left to the caller to initialize.
        /// </summary>
        private static ICoreObject CreateClassBlockImplementation(ICoreObject parent, string name, BlockClass type, int number, ProgrammingLanguage language, NameObjectCollection initialValues)
        {
            using (var builder = new BlockBuilder<IClassBlock>(IecplUtilities.GetTargetInfo(parent), name, type, number, initialValues, language.ToModelLanguage()))
            {
                builder.CreateInstance(ClassData.TypeId, parent, blockInterface => { });
                return ((IBusinessLogicObject)builder.CreationDone()).CoreObject;
            }
        }

        /// <summary>
        /// A new method block under the parent (its class), made as the class block is, numbered automatically where
        /// the caller chose the number.
        /// </summary>
        private static ICoreObject CreateMethodBlockImplementation(ICoreObject parent, string name, BlockClass type, int number, bool autoNumber, ProgrammingLanguage language, NameObjectCollection initialValues)
        {
            using (var builder = new BlockBuilder<IMethodBlock>(IecplUtilities.GetTargetInfo(parent), name, type, number, initialValues, language.ToModelLanguage()))
            {
                builder.InitValue<IGeneralBlockSourceData>("AutoNumber", autoNumber);
                builder.CreateInstance(MethodData.TypeId, parent, blockInterface => { });
                return ((IBusinessLogicObject)builder.CreationDone()).CoreObject;
            }
        }
    }
}
