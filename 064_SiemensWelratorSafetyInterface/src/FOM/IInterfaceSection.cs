using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Public API for a single block interface section element
    /// </summary>
    public interface IInterfaceSection : IContainedMembers
    {
        /// <summary>
        /// Gets a variable by name within this section
        /// </summary>
        /// <param name="variableName">Name of the variable. If a structure, array or parameter type is used the variable name has to be escaped with [" "]</param>
        /// <returns>A reference to the variable found or null if no variable cannot be found</returns>
        /// <remarks>
        /// </remarks>
        IFDataMember GetVariableByName(string variableName);

        /// <summary>
        /// Determines if the variable is present
        /// </summary>
        /// <param name="variableName">Name of the variable. If a structure, array or parameter type is used the variable name has to be escaped with [" "]</param>
        bool HasVariable(string variableName);

        /// <summary>
        /// Deletes all variables of this interface section.
        /// </summary>
        void DeleteAllVariables();

        /// <summary>
        /// Adds a variable definition to the default section (defined by <see cref="CreationParameters"/>)
        /// Default section: <see cref="IntoSection"/>
        /// </summary>
        /// <param name="creationParameters">the data interface entry element</param>
        /// <param name="settings">Not in use by F-System...</param>
        /// <param name="commentText">The comment text for the variable.</param>
        /// <returns></returns>
        /// <remarks>
        /// The variable is added as last element in the variable list
        /// Section.Return is not supported by failsafe projects
        /// Also, variable names has to be escaped with [""] if containing special characters
        /// </remarks>
        IFDataMember AddVariable(CreationParameters creationParameters, VariableSettings settings,
                                 MultiLanguageString commentText);

        /// <summary>
        /// Insert variable by name and Creationparameter
        /// </summary>
        /// <param name="creationParameters">Variable definition</param>
        /// <param name="index">index</param>
        /// <param name="settings">variable setting</param>
        /// <param name="commentText">comments from user</param>
        /// <returns>returns the inserted variable. Due to that the System has to insert hidden members via BLang or via Blockbuilder (flat and recursive explicit handling) it is not the best way to use member.Index</returns>
        /// <remarks>This function inserts a variable with name and creationparameter into the specified interface structure if index is smaller than the subelements <see cref="IInterfaceMember.Children"/> count.
        /// If index is larger or equals - the member is put as tail to the list. Behavior like <see cref="AddVariable(CreationParameters,VariableSettings,MultiLanguageString)"/>
        /// </remarks>
        IFDataMember InsertVariableAt(CreationParameters creationParameters, int index, VariableSettings settings,
                                      MultiLanguageString commentText);

        /// <summary>
        /// Determines if this section is readonly
        /// </summary>
        /// <returns>true if read only, otherwise false</returns>
        bool IsReadOnly();

        /// <summary>
        /// Gets the block reference of this instance.
        /// </summary>
        IOfflineBlockBase Block { get; }

        /// <summary>
        /// Gets the DOL section enum of this instance.
        /// </summary>
        Section Section { get; }

        /// <summary>
        /// Selects Child member (interface member) of a block interface section by name
        /// </summary>
        /// <param name="childName">Name of the interface member in the root of the interface section</param>
        /// <returns>returns an interface member</returns>
        /// <exception cref="System.ArgumentException"></exception>
        IMember GetChildMemberByName([SuppressMessage("ReSharper", "InconsistentNaming")] [NotNull] string childName);
    }
}
