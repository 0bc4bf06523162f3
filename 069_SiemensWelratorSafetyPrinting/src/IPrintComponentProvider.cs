/*
 * Supplies everything one print run draws on for a failsafe CPU. That includes the CPU and the
 * controller target, failsafe data and its internal view, print server and print data engine and
 * factory, block and UDT tables, collectors, runtime group association, the hardware print tree,
 * library know-how and release management. It also exposes status flags about the program, product
 * extensions, and a shared string-keyed table of extension data.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Data.Verify;
using Siemens.Welrator.Safety.Compiler.PrintData;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Safety.Printing
{
    /// <summary>
    /// Interface with components to print
    /// </summary>
    internal interface IPrintComponentProvider
    {
        IFCpu FCpuToPrint { get; }
        IGenericBrowser GenericBrowser { get; }

        IFailsafeData FailsafeData { get; }
        IFailsafePrintServer FailsafePrintServer { get; }
        ICoreObject ControllerTarget { get; }
        IFailsafeDataInternal FailsafeDataInternal { get; }

        ICoreObject FailsafeInfo { get;}

        IFailsafePrintDataEngine FailsafePrintDataEngine { get; }
        IFailsafePrintDataFactory FailsafePrintDataFactory { get; }
        
        IFailsafeBlockTable FailsafeBlockTable { get; }
        IFailsafeUdtTable FailsafeUdtList { get; }
        PrintingNvtCollector PrintingNvtCollector { get; }
        PrintingConstantsCollector PrintingConstantsCollector { get; }
        RuntimegroupAssociator RuntimegroupAssociator { get; }
        IPrintNode FailsafeHwcnPrintNode { get; }
        ILibraryKnowHow LibraryKnowHow { get; }
        IFailsafeReleaseManagementService ReleaseManagementService { get; }
        IFailsafeObjectFactory FailsafeObjectFactory { get; }

        /// <summary>
        /// Flags describing the compiled program that a print run can read, together with its
        /// safety version text.
        /// </summary>
        bool ProgramUsesUnreleasedLibraryBlocks { get; }
        bool CanGenerateClearanceDocument { get; }
        bool IsProgramCompiledWithSafetyPrototype { get; }
        string SafetyVersionOfProgramString { get; }
        bool HavePrototypeKhpBlock { get; }
        List<ISafetyPrintingExtension> PrintingProductExtensions { get; }
        /// <summary>
        /// Values are untyped objects, so readers must know the type stored under each key.
        /// </summary>
        Dictionary<string, object> ExtensionDataTable { get; }
        FailsafeConsistencyState GetRestrictiveConsistencyState();
    }
}
