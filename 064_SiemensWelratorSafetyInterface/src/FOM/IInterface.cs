using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Interface for managing failsafe block interfaces.<br/>
    /// <b>NOTE: This interface has to be used for accessing/manipulating safety data interfaces.</b><br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    public interface IInterface : IContainedMembers
    {
        /// <summary>
        /// Check if input section is present
        /// </summary>
        bool HasInputs { get; }

        /// <summary>
        /// Check if output section is present
        /// </summary>
        bool HasOutputs { get; }

        /// <summary>
        /// Check if inout section is present
        /// </summary>
        bool HasInOuts { get; }

        /// <summary>
        /// Check if temp section is present
        /// </summary>
        bool HasTemps { get; }

        /// <summary>
        /// Check if stat section is present
        /// </summary>
        bool HasStatics { get; }

        /// <summary>
        /// Check if return section is present
        /// </summary>
        bool HasReturns { get; }

        /// <summary>
        /// Access the input section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection Inputs { get; }

        /// <summary>
        /// Access the output section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection Outputs { get; }

        /// <summary>
        /// Access the in/out section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection InOuts { get; }

        /// <summary>
        /// Access the temp section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection Temps { get; }

        /// <summary>
        /// Access the static section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection Statics { get; }

        /// <summary>
        /// Access the return section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection Returns { get; }

        /// <summary>
        /// Access the constant section
        /// </summary>
        [UsedImplicitly]
        IInterfaceSection Constants { get; }

        /// <summary>
        /// Get an section object by the DOL section enum type
        /// </summary>
        /// <param name="section">The section</param>
        /// <returns></returns>
        IInterfaceSection GetInterfaceSection(Section section);

        /// <summary>
        /// Check if a variable with the specific variable name is present in any interface section.
        /// </summary>
        /// <param name="variableName">The name to find.</param>
        /// <returns>True if the variable is present, otherwise false.</returns>
        /// <remarks>
        /// UDT members can not be checked this way. Please use <see cref="IInterfaceSection.GetVariableByName"/> and a loop instruction
        /// to access UDT members.
        /// </remarks>
        bool HasVariable(string variableName);

        /// <summary>
        /// Check if a specific section is present.
        /// </summary>
        /// <param name="section">The section to check.</param>
        /// <returns>True if the section is present, otherwise false.</returns>
        /// <remarks>
        /// By Failsafe-Setup the return section and constant section are not defined.
        /// </remarks>
        bool HasSection(Section section);

        /// <summary>
        /// Find a variable with the specified name.
        /// </summary>
        /// <param name="variableName">The variables name.</param>
        /// <remarks>
        /// UDT members can not be searched for this way. Please use <see cref="IInterfaceSection.GetVariableByName"/> and a loop instruction
        /// to access UDT members.
        /// </remarks>
        /// <returns>Reference to a variable of type <see cref="IFDataMember"/>. Null if no variable could be found.</returns>
        IFDataMember GetVariableByName(string variableName);

        /// <summary>
        /// Adds a variable definition to the default section (defined by <see cref="IVariableDefinition"/>). Default section is <see cref="IInReference.InSection" />.
        /// </summary>
        /// <param name="variableDefinition">The variable definition to add to this section. Section must not be DOL Section.Return.</param>
        /// <returns></returns>
        /// <remarks>
        /// The variable is added as last element in the variable list
        /// Section.Return is not supported by failsafe projects
        /// </remarks>
        IFDataMember AddVariable(IVariableDefinition variableDefinition);

        /// <summary>
        /// Add variable by VariableDefinition and index. The returned <see cref="IFDataMember"/> contains the position of the inserted variable
        /// </summary>
        /// <param name="variableDefinition">The variable definition to add to this section. Section must not be DOL Section.Return.</param>
        /// <param name="index">The index</param>
        /// <returns></returns>
        IFDataMember InsertVaribleAt(IVariableDefinition variableDefinition, int index);

        /// <summary>Deletes all variables of the entire interface.</summary>
        void DeleteAllVariables();

        /// <summary>Gets a value indicating whether the interface is in "bulk mode". Delayed inbulk operation is in progress.</summary>
        /// <value><c>true</c> if this instance is in bulk mode.; otherwise in "immediate mode", <c>false</c>.</value>
        /// <remarks>Use <see cref="BeginInit" /> to toggle into bulk mode, <see cref="EndInit" /> to toggle into immediate mode.
        /// </remarks>
        bool InBulkMode { get; }

        /// <summary>
        /// Puts this instance into bulk move. Every operation which changes the interface
        /// will not tell the block's code rebuilder that recreation is necessary.
        /// <para>After done call <see cref="EndInit" /> to tell the failsafe
        /// framework to build all necessary code of this instance.
        /// </para>
        /// </summary>
        void BeginInit();

        /// <summary>
        /// Tell the failsafe framework to rebuild all the code (e.g., Statement list) of this and all referencing instances.
        /// </summary>
        void EndInit();

        /// <summary>
        /// Gets the length of the i/o part of the calculated byte length in bytes.
        /// </summary>
        /// <value>
        /// The length of the i/o part in bytes.
        /// </value>
        int ByteLength { get; }

        /// <summary>
        /// Try to create a fingerprint based on the parameter from the argument options
        /// </summary>
        /// <param name="options">Define differents parameter for the fingerprint</param>
        /// <returns>"null" if the fingerprint for a new instance.db likely cant be created and the block is inherited from an Udt type. Means the calculation of the udtid hash is missed</returns>
        [CanBeNull]
        string GetFingerPrint(InterfaceFingerPrintOptions options);
    }
}
