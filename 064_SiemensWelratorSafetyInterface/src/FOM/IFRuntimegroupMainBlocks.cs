using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Runtimegroup main blocks interface.<br/>
    /// <b>NOTE: Do not implement this interface in code outside the failsafe API</b>
    /// </summary>
    [SuppressMessage("ReSharper", "NotAccessedVariable")]
    public interface IFRuntimegroupMainBlocks : IEnumerable<IFBlock>
    {
        /// <summary>
        /// Try to find the safety main IDB block object.
        /// </summary>
        /// <param name="mainSafetyIdb">The found safety main IDB block</param>
        /// <returns>true if safety main IDB block was found, otherwise false.</returns>
        bool TryGetMainSafetyIDBBlock(out IFInstanceDataBlock mainSafetyIdb);

        /// <summary>
        /// Gets or sets the safety main block object.
        /// </summary>
        /// <remarks>
        /// We make use of the <see cref="IOfflineBlockBase"/> type for each safety main block, since we also have to support
        /// <see cref="ISubroutineBlock"/>s as safety main blocks.
        /// </remarks>
        IFBlock MainSafetyBlock { get; set; }

        /// <summary>
        /// Gets or sets the safety main IDB block object.
        /// </summary>
        /// <remarks>
        /// We make use of the <see cref="IOfflineBlockBase"/> type for each safety main block, since we also have to support
        /// <see cref="ISubroutineBlock"/>s as safety main blocks.
        /// </remarks>
        IFInstanceDataBlock MainSafetyIDB { get; set; }

        /// <summary>
        /// Gets or sets the safety call block object.
        /// </summary>
        /// <remarks>
        /// We make use of the <see cref="IOfflineBlockBase"/> type for each safety main block, since we also have to support
        /// <see cref="ISubroutineBlock"/>s as safety main blocks.
        /// </remarks>
        IOfflineBlockBase SafetyMainCaller { get; set; }

        /// <summary>
        /// Gets the coded failsafe main IDB block
        /// </summary>
        /// <remarks>
        /// By setup this block is represented by a failsafe "FMCBI" block
        /// </remarks>
        IFInstanceDataBlock CodedMainSafetyInstance { get; }

        /// <summary>
        /// Determines if the safety main block is present
        /// </summary>
        bool HasMainSafetyBlock { get; }

        /// <summary>
        /// Determines if the safety main IDB block is present
        /// </summary>
        bool HasMainSafetyIDB { get; }

        /// <summary>
        /// Determines if the safety main caller block is present
        /// </summary>
        bool HasSafetyMainCaller { get; }

        /// <summary>
        /// Gets or sets the type a programblock callable in safety system.
        /// </summary>
        /// <value>One of the enumical <see cref="FailsafeProgramBlockType"/> values: 0 (FB) or 1 (DB).</value>
        int ProgramblockType { get; set; }

        /// <summary>
        /// Gets or sets the number of the programblock.
        /// </summary>
        /// <value>The programblock number.</value>
        int ProgramBlockNumber { get; set; }

        /// <summary>
        /// Gets or sets the number of the programblock idb.
        /// </summary>
        /// <value>The programblock idb number.</value>
        int ProgramBlockIdbNumber { get; set; }

        /// <summary>
        /// Gets or sets the number of the classic call block.
        /// </summary>
        int ClassicCallBlockNumber { get; }

        /// <summary>
        /// Gets or sets the maximum cycle time
        /// </summary>
        /// <value>The maximum cycle time.</value>
        int MaxCycleTime { get; set; }

        /// <summary>
        /// Gets a value indicating whether preprocessor is set.
        /// This method may throw an exception. In V17 there is no update step to make this setting compatible, because if wo do NOT have compatibilty with former projects.
        /// So it makes no sense to have an update step to set this flag. Means inside the framework if this invalid exception is thrown, so you have a project with AML version smaller than V17
        /// and becausse if NOT have a compatibilty to this projects we had thrown an exception
        /// When you got this exception so there is a chance to regenerate the project inside the new AML. Removing the project and upload the plc st new again.
        /// </summary>
        bool HasPreProcessor { get; }

        /// <summary>
        /// Gets a value indicating whether postprocessor is set
        /// This method may throw an exception. See also <see cref="HasPreProcessor"/>
        /// </summary>
        bool HasPostProcessor { get; }

        /// <summary>
        /// Gets or sets the pre processor.
        /// </summary>
        /// <value>The pre processor.</value>
        ICodeBlockBase PreProcessor { get; set; }

        /// <summary>
        /// Gets or sets the post processor.
        /// </summary>
        /// <value>The post processor.</value>
        ICodeBlockBase PostProcessor { get; set; }
    }
}
