using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef.Helpers;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{ 
    #region IMakeConsistencyInfo

    /// <summary>
    /// This interface is used to return me information about a block that is used in a 
    /// single project make operation and the criteria for whether this block should be compiled. 
    /// </summary>
    [PublicUse]
    [SuppressMessage("Microsoft.Design", "CA1040:AvoidEmptyInterfaces")]
    public interface IMakeConsistencyInfoItem
    {
        /// <summary>
        /// Name of block, if available, otherwise null.
        /// </summary>
        string BlockName { get; }

        /// <summary>
        /// This value provides the ability to refer to the code block that specified MakeAction and MakeReason.
        /// </summary>
        ICoreObject BlockObject { get; }

        /// <summary>
        /// This value indicates whether or not I should test the interface and possibly compile.
        /// </summary>
        MakeAction Action { get; }

        /// <summary>
        /// This value specifies the reason that the make action is needed as specified.
        /// </summary>
        MakeReason Reason { get; }
    }

    /// <summary>
    /// The IMakeConsistencyInfo interface is used to query and process the make consistency information for a code block. 
    /// The clients will come to me to get the information on what action should be done. Any client can come to me 
    /// to get information based on what criteria he checks internally. All the clients get the same answer from me. 
    /// The information returned must be in the same order host asked all controllers. When all clients are finished 
    /// with the action specified, they return a list of action that were “not completed” (for whatever reason Make can’t complete) 
    /// to me so this can be added to the make log for the group.
    /// </summary>
    [PublicUse]
    public interface IMakeConsistencyInfoService
    {
        /// <summary>
        /// Get the list of objects, with MakeAction flag to specify what needs to be done and a make reason, 
        /// which describes what reason and what action to do that any code block needs a make. 
        /// </summary>
        /// <param name="controllerTarget">controller target object</param>
        /// <returns>List of objects that need to be made.</returns>
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "APPROVED TIA V16, allow nesting of generic types parameters")]
        IList<IMakeConsistencyInfoItem> GetMandatoryCompileBlocks(ICoreObject controllerTarget);

        /// <summary>
        /// This method tells if the block needs to be compiled.
        /// </summary>
        /// <param name="coreIecplObject">The object to be asked.</param>
        /// <returns>Null if this doesn't need to be make , otherwise what should be done.</returns>
        IMakeConsistencyInfoItem GetIsConsistent(ICoreObject coreIecplObject);

        /// <summary>
        /// Reset transient objects used for efficient make algorithm.
        /// </summary>
        /// <param name="compiledIecplObjects">Objects that were compiled.</param>
        void ResetMakeArtifacts(IEnumerable<IIECPLObject> compiledIecplObjects);
    }
    #endregion
}
