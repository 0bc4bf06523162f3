using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// A block interface that exposes its members as IFDataMember and owns the block logic of the
    /// fail-safe block.
    /// </summary>
    public interface IBlockInterface : IInterface, IContainedMembers, IContainedMembersBase<IFDataMember>
    {
        /// <summary>
        /// The <see cref="IBlockInterface"/> actually acts as the owner of the <see cref="IOfflineBlockBase"/> block logic of the <see cref="IFBlock"/>
        /// </summary>
        IOfflineBlockBase Block { get; }

        /// <summary>
        /// Updates the interface base <see cref="IBlockInterface"/> from the encapsulated blocklogic
        /// </summary>
        /// <param name="validateErrors"></param>
        /// <returns></returns>
        bool UpdateBlockInterface(bool validateErrors = false);

        /// <summary>
        /// Signature is used for signature behavior when used as reference by an FBlock.
        /// </summary>
        uint Signature { get; set; }

        /// <summary>
        /// Indicates whether the block implementation provides the signature information 
        /// needed for block reference caching mechanism.
        /// </summary>
        /// <returns></returns>
        bool ProvidesSignature { get; }

        /// <summary>
        /// Resets all start values and variable values to the datatype specific default values as defined in T-24-12.
        /// All OPN information of data members are excluded from that rule.
        /// <returns> <c>true</c> if operation was successful, otherwise <c>false</c></returns>
        /// </summary>
        bool ResetAllValuesToDefault();

        /// <summary>
        /// Calculates offsets for variables
        /// </summary>
        /// <param name="errorMessage">calculation error message</param>
        /// <returns>calculation status</returns>
        bool TryCalculateOffsets(out Siemens.Automation.Basics.MultiLanguageString errorMessage);

        /// <summary>
        /// Sets the assignment for a parameter (mode) that is used as HideShowParameter on System or Standard FB
        /// </summary>
        /// <param name="variableName">The variable name (parameter).</param>
        /// <param name="assignment">The assignment.</param>
        void SetHideShowParameterProperty(string variableName, string assignment);

        /// <summary>
        /// Sets the predefined assignment parameter property.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="assignment">The assignment.</param>
        void SetPredefineAssignmentParameterProperty(string variableName, string assignment);

        /// <summary>
        /// Returns the plain blocks used as multi-instances in this interface.
        /// </summary>
        IEnumerable<IFPlainBlock> GetMultiInstances();
    }
}
