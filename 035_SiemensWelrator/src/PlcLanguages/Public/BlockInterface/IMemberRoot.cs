using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;



namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>The root item of a logic block interface. Contains global properties and operations.</summary>
    [PublicUse]
    public interface IMemberRoot : IMemberContainer, IEventManagement
    {
        // ------ Other -------

        /// <summary>
        /// Generates the CoreBlock of this interface.
        /// This is not recommended for any new development and should only be used if absolutely necessary.
        /// For example, the core block is needed in parts of OMS to determine the supported features of that
        /// block. However, if it's possible to move a feature or property check into this interface and
        /// then get rid of the core block, you should definitely do so. One day, hopefully, the core block here
        /// can be completely removed.
        /// </summary>
        ICoreObject Block { get; }

        /// <summary>
        /// Gets the BL object needed to create the IECPLCommon.BlockLogicLibrary
        /// The BlockLogicLibrary is needed to create a BL model.
        /// </summary>
        IIECPLObject BlockBL { get; }

        /// <summary>Gets the flag whether the current block is an instance DB.</summary>
        bool IsInstanceDB { get; }

        /// <summary>Find the member with a given id.</summary>
        IMember Find(MemberID memberID);

        /// <summary>Enumerable call parameters.</summary>
        IEnumerable<IMember> CallParameters();

        /// <summary>Check if the call parameter flag of the root item is set.</summary>
        bool HasCallParameters();

        /// <summary>Check if the block supports the assign type to absolute (ATMember) operation.</summary>
        bool IsATMemberSupported();

        /// <summary>Sets the base instance.</summary>
        IMember SetBase(string baseInstance);

        /// <summary>Check if a certain base type is set.</summary>
        bool HasBase(string baseInstance);

        /// <summary>The list of the members that are direct children of the root member.</summary>
        IMemberList Children { get; }

        /// <summary>
        ///    Updates all internal dependencies.
        ///    This includes updating the symbol and dependencies the symbol has on external resources.
        ///    Return true in case the request was delivered successfully to the wait queue.
        ///    Method is not blocking. In case there is already an update or compile request pending in the queue,
        ///    the new request will be merged with the pending one.
        /// </summary>
        bool UpdateDependencies();

        /// <summary>
        /// This compiles the object, optionally updating the dependencies before.
        /// Only the Member content elements are compiled.
        /// </summary>
        CompileResult Compile(bool updateDependencies);

        /// <summary>
        /// Calculates the offsets for all members.
        /// Returns all detected errors.
        /// </summary>
        ICompileMessageCollection CalculateOffsets();

        /// <summary>Gets the flag whether or not the root item has offsets.</summary>
        bool HasOffsets { get; }

        /// <summary>Gets the event that is triggered when the flag 'HasOffsets' changes.</summary>
        event EventHandler<EventArgs> HasOffsetsChanged;

        /// <summary>Gets a reference to the memory layout of the block.</summary>
        IBlockMemoryLayout BlockMemoryLayout { get; }

        /// <summary>Determines whether bulk mode is active.</summary>
        bool IsBulkModeActive { get; }

        /// <summary>Call this to enter bulk mode.</summary>
        IDisposable UseBulkMode();

        /// <summary>Reset all start values (and constants) to their type default value.</summary>
        bool ResetAllValuesToDefault();

        /// <summary>Checks if resetting the start values of all members is supported.</summary>
        bool CanResetAllValuesToDefault();

        /// <summary>Enable optional behavior of the member root.</summary>
        IDisposable UseOption(MemberRootOption mode);

        /// <summary>
        ///    This method returns a lock object which identifies all calls that change the "source code" of the instance.
        ///    BL and/or BI that is. This can be used by external executing environments (i.e. command processors) to better
        ///    know if and when commands intercations can take place during background processing.
        /// </summary>
        object GetStorageLocker();
    }
}
