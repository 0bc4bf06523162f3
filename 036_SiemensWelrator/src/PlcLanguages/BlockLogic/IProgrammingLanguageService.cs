using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic.PLC.Blocklogic;
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface to provide the programming languages shown in the "programming language" combo box in the FD.
    /// </summary>
    public interface IProgrammingLanguageService
    {
        /// <summary>
        /// Get the block groups for the specified controllerTarget and type.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="type">The type of the blocks.</param>
        /// <returns>The names of the blockgroups.</returns>
        string[] GetProgrammingLanguageGroupNames(ICoreObject controllerTarget, BlockClass type);

        /// <summary>
        /// Determines whether the group  is visible.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>
        /// 	<c>true</c> if group is visible otherwise  <c>false</c>
        /// </returns>
        bool IsGroupVisible(ICoreObject controllerTarget, BlockClass blockType, string groupName);

        /// <summary>
        /// Get the list of all groupnames with corresponding create button labelsof block subtypes for the specified type.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="blockType">The type of the blocks.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>A list of all group names and button labels.</returns>
        GroupInfoData GetGroupInfos(ICoreObject controllerTarget, BlockClass blockType, string groupName);

        /// <summary>
        /// Gets the programming languages by group.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="type">The type.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="onlyCreateableUI">if set to <c>true</c> [only createable UI].</param>
        MultiLanguageString[] GetProgrammingLanguagesByGroup(ICoreObject controllerTarget, BlockClass type, string groupName, bool onlyCreateableUI);

        /// <summary>
        /// Gets the programming languages by group and sub type.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="type">The block class type.</param>
        /// <param name="subType">The block subtype, only relevant for PlcFunctions.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="onlyCreateableUI">if set to <c>true</c> [only createable UI].</param>
        MultiLanguageString[] GetProgrammingLanguagesByGroupAndSubType(ICoreObject controllerTarget, BlockClass type, string subType, string groupName, bool onlyCreateableUI);
     
        /// <summary>
        /// Gets the programming languages by block.
        /// </summary>
        /// <param name="blockData">The block data.</param>
        /// <param name="onlyCreateableUI">if set to <c>true</c> [only createable UI].</param>
        MultiLanguageString[] GetProgrammingLanguagesByBlock(ICoreObject blockData, bool onlyCreateableUI);

        /// <summary>
        /// Returns the internal ProgrammingLanguage, to the given combo-box entry and group name
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="subType">The block subtype, only relevant for PlcFunctions.</param>
        /// <param name="programmingLanguage">The display name token.</param>
        /// <returns>The programming language</returns>
        ProgrammingLanguage GetProgrammingLanguage(ICoreObject controllerTarget, string subType, MultiLanguageString programmingLanguage);

        /// <summary>
        /// Gets the programming language.
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="programmingLanguage">The display name token.</param>
        /// <param name="groupName">Name of the group.</param>
        ProgrammingLanguage GetProgrammingLanguage(ICoreObject controllerTarget, MultiLanguageString programmingLanguage, string groupName);

        /// <summary>
        /// Returns the translated string to a given ProgrammingLanguage
        /// </summary>
        /// <param name="programmingLanguage">The programming language</param>
        /// <param name="blockSubtype">The block subtype, only relevant for PlcFunctions.</param>
        /// <returns>The translated string (Language specific) or null</returns>
        MultiLanguageString GetProgrammingLanguageString(ProgrammingLanguage programmingLanguage, string blockSubtype);

        /// <summary>
        /// Returns the translated string to a given ProgrammingLanguage
        /// </summary>
        /// <param name="controllerTarget">The controller target.</param>
        /// <param name="programmingLanguage">The programming language</param>
        /// <param name="groupName">Name of the group.</param>
        /// <returns>The translated string (Language specific) or null</returns>
        MultiLanguageString GetProgrammingLanguageString(ICoreObject controllerTarget, ProgrammingLanguage programmingLanguage, string groupName);

        /// <summary>
        /// Returns the STX type post fix 
        /// </summary>
        ///<param name="controllerTarget">The controller target.</param>
        /// <param name="programmingLanguage">The programming language</param>
        /// <param name="groupName">Name of the group</param>
        /// <returns>string</returns>
        string GetBlockTypePostfix(ICoreObject controllerTarget, BlockClass blockType, MultiLanguageString programmingLanguage, string groupName);

        /// <summary>
        /// Maps the chosen display entry to the language a changed block should use.
        /// </summary>
        ProgrammingLanguage GetNewProgrammingLanguage(ICoreObject blockData, MultiLanguageString newProgrammingLanguage);

        /// <summary>
        /// This method returns the compile unit's language in the corresponding conditions.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        ProgrammingLanguage GetCompileUnitBasedOnLanguage(ICompileUnit compileUnit);
    }
}
