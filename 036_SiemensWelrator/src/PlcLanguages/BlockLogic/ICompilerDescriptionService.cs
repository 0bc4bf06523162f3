namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
    using System.Collections.Generic;

    /// <summary>
    /// This interface gets information about Hooks and Editors from the
    /// product compilerdescription.xml. Default is: free outcome compilation.
    /// </summary>
    public interface ICompilerDescriptionService
    {
        /// <summary>
        /// This function checks if the tree root of a block/unit according to its programming language can be
        /// converted also in different programming language/family.
        /// </summary>
        bool CheckConvertHookSupport(ICoreObject controllerTarget, ProgrammingLanguage programmingLanguage, string blockSubtype);

        /// <summary>
        /// Online extension hook for the block, chosen by the compiler description.
        /// </summary>
        IIECPLOnlineExtensionHook GetOnlineExtensionHook(IBlockBase block);

        /// <summary>
        /// Quick compare hook for the block.
        /// </summary>
        IIECPLQuickCompareHook GetQuickCompareHook(IBlockBase block);

        /// <summary>
        /// This function checks if the target (block) is supported by the underlying hardware.
        /// </summary>
        /// <returns>
        /// Returns a list with the support level definitions starting with 'minimum' only.
        /// </returns>
        List<string> GetOnlineExtensionHookList(ICoreObject targetObject);

        /// <summary>
        /// Returns the name of the create hook of an IIECPLObject.
        /// </summary>
        /// <param name="block"></param>
        /// <returns>Name of the create hook of an IIECPLObject, or NULL if not found.</returns>
        string GetCreateHook(IBlockBase block, HookingContext context = HookingContext.Instance);

        /// <summary>
        /// Like GetCreateHook, but takes an IIECPLObject directly.
        /// </summary>
        string GetCreateHookForIecplObject(IIECPLObject iecplObject);

        /// <summary>
        /// The delete hook depends on both the block and its target.
        /// </summary>
        string GetDeleteHook(ICoreObject block, ICoreObject target);

        /// <summary>
        /// Get compare hook, only register value, actually the hook function is executed
        /// in concrete IECPLObject.
        /// </summary>
        /// <param name="block">the block</param>
        /// <returns>The name of the compare hook, only register value,
        /// actually the hook function is executed in concrete IECPLObject.</returns>
        string GetCompareHook(IBlockBase block);

        /// <summary>
        /// Name of the convert hook for the block.
        /// </summary>
        string GetConvertHook(IBlockBase block);

        /// <summary>
        /// Get Open mode hook, only register value, actually the hook
        /// function is executed in concrete IECPLObject.
        /// </summary>
        /// <param name="block">the block</param>
        /// <returns>The name of the open mode hook, only register value,
        /// actually the hook function is executed in concrete IECPLObject.</returns>
        string GetOpenModeHook(IBlockBase block);

        /// <summary>
        /// Get copy hook
        /// </summary>
        /// <param name="coreObject">the block</param>
        /// <returns>Return the name of the copy hook</returns>
        string GetCopyHook(ICoreObject coreObject);

        /// <summary>
        /// Get the block compiler key, for <paramref name="block"/>
        /// </summary>
        /// <param name="block">block to return the block compiler Key</param>
        /// <returns>the block compiler key for <paramref name="block"/></returns>
        string GetBlockCompiler(IBlockBase block);

        /// <summary>
        /// Get the unit compiler key, for <paramref name="compileUnit"/>.
        /// </summary>
        /// <param name="compileUnit">Compile unit to get the unit compiler key</param>
        /// <returns>the unit compiler key for <paramref name="compileUnit"/></returns>
        string GetUnitCompiler(ICompileUnit compileUnit);

        /// <summary>
        /// Returns the compile unit language service id depending on <paramref name="compileUnit"/>'s
        /// programming language and <paramref name="type"/>, where <paramref name="type"/> can
        /// be Optimize, Optimize(OptimizeImpl), etc.
        /// </summary>
        /// <param name="compileUnit">The unit we want the language service ID for.</param>
        /// <param name="type">What type of language service the caller wants to call for the unit.</param>
        string GetCompileUnitLanguageServiceId(ICompileUnit compileUnit, string type);


        /// <summary>
        /// singletonBlock reports whether the service is shared as one instance.
        /// </summary>
        string GetLanguageServiceId(IBlockBase block, string type, out bool singletonBlock);

        /// <summary>
        /// When this returns false, prohibitedActions and messageCell say what is blocked and why.
        /// </summary>
        bool GetIsIecplObjectSupported(IBlockBase block, out ProhibitedActions prohibitedActions,
            out IMessageCell messageCell);

        /// <summary>
        /// On false, messageId and parameters describe the reason.
        /// </summary>
        bool GetIsBlockSupported(IBlockBase block, out string messageId, out MessageCellParameters parameters);

        /// <summary>
        /// Checks whether the target supports the block language.
        /// </summary>
        bool GetIsSupportedLanguage(ICoreObject target, ICoreObject block, ProgrammingLanguage blockLanguage);

        /// <summary>
        /// At first tries to appoint the target key from the <paramref name="block"/> by
        /// universe or at least the families. Whereby the families can be an empty string and then
        /// it is set to the TIA Target.
        /// </summary>
        /// <param name="block">CoreObject which contains a reference to the target object</param>
        /// <param name="targetFamily">The name of the targets family</param>
        /// <returns>true, if the block can be compiled at the universe or families, false otherwise.</returns>
        bool IsBlockLanguageSupportedByPlc(ICoreObject block, string targetFamily = null);

        /// <summary>
        /// Converts the postfix id into the subtype string (as the subtype identifier does).
        /// </summary>
        string GetSubtypeString(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, int postfixId);

        /// <summary>
        /// Gets the block type postfix id of the subtype (as the subtype identifier does).
        /// </summary>
        int GetBlockTypePostfixId(string subType);
    }
}
