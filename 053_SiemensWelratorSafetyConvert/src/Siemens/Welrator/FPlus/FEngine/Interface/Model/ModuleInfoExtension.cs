namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    public enum ModuleInfoExtension
    {
        ModuleFunctionBlock,
        ModuleInfoExtensionToModuleInfo
    }
}
