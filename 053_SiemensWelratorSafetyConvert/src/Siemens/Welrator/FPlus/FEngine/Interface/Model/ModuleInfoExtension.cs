namespace Siemens.Welrator.FPlus.FEngine.Interface.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The older version's object type of a module's extension information (IModuleInfoExtension its attributes): its
    /// relations to the module's function block and to the module information the convert moves its attributes to, in the
    /// manner of the object frame's generated model types.
    /// </summary>
    public static class ModuleInfoExtension
    {
        public static readonly RelationId ModuleFunctionBlock = GeneratedCodeHelper.CreateRelationId(9174021);
        public static readonly RelationId ModuleInfoExtensionToModuleInfo = GeneratedCodeHelper.CreateRelationId(9174022);
    }
}
