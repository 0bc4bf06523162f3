/*
 * Builds the online operands of the F-blocks, each for a block number and an S7 connection. Every
 * Create method constructs a new operand and returns it without keeping a reference. Each operand
 * therefore owns its own OperandDefinitions and Results lists, and it reaches the device only when
 * Read runs or when the Lazy from BeginRead is evaluated. Nothing is shared between two operands
 * made by the same factory, so two calls with the same block read the device twice.
 */
using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Safety.Interface;
using ServiceContainer = global::Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Creates the operands of the F-blocks; each call gives a new operand, so nothing read is cached.
    /// </summary>
    internal class OnlineOperandFactory : AbstractFactory, IOnlineOperandFactory
    {
        /// <summary>
        /// Passes the service container on to AbstractFactory; the factory itself holds no further
        /// state.
        /// </summary>
        public OnlineOperandFactory(ServiceContainer.IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        /// <summary>
        /// Overridden empty, so this factory puts no services into the container.
        /// </summary>
        protected override void RegisterServices()
        {
        }

        public TestModeOnlineOperand CreateTestModeOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new TestModeOnlineOperand(blockNr, s7Connection);
        }

        /// <summary>
        /// The returned operand answers 0 wherever the device did not deliver the word.
        /// </summary>
        public QTestModeOnlineOperand CreateQTestModeOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new QTestModeOnlineOperand(blockNr, s7Connection);
        }

        public DeactivateSafetyModeOnlineOperands CreateDeactivateSafetyModeOnlineOperands(int blockNr, ISPS7Connection s7Connection)
        {
            return new DeactivateSafetyModeOnlineOperands(blockNr, s7Connection);
        }

        public FastestCtrl1IdbOnlineOperand CreateFastestCtrl1IdbOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new FastestCtrl1IdbOnlineOperand(blockNr, s7Connection);
        }

        public FDiffOnlineOperand CreateFDiffOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new FDiffOnlineOperand(blockNr, s7Connection);
        }

        public MaxCyclicTimeOnlineOperand CreateMaxCyclicTimeOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new MaxCyclicTimeOnlineOperand(blockNr, s7Connection);
        }

        public MaxTimSfcOnlineOperand CreateMaxTimSfcOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new MaxTimSfcOnlineOperand(blockNr, s7Connection);
        }

        /// <summary>
        /// The version is passed through unread. The operand reads it only on its first read, when
        /// it fixes the layout: a version of 0x0B00 or more gives 30 DWORD values (120 bytes), a
        /// lower version 30 WORD values (60 bytes). A null version counts as below V11.
        /// </summary>
        public PasswordOnlineOperand CreatePasswordOnlineOperand(int blockNr, ISPS7Connection s7Connection, Lazy<int> version)
        {
            return new PasswordOnlineOperand(blockNr, s7Connection, version);
        }

        /// <summary>
        /// The returned operand reads five values in one request and hands back its own Results
        /// list.
        /// </summary>
        public ProgramValidationOnlineOperands CreateProgramValidationOnlineOperands(int blockNr, ISPS7Connection s7Connection)
        {
            return new ProgramValidationOnlineOperands(blockNr, s7Connection);
        }

        /// <summary>
        /// The returned operand gives true only where the mask was read and its value-2 bit is
        /// clear. For example, a mask of 0x0005 gives true, and 0x0006 gives false.
        /// </summary>
        public SafetyModeDeactivationAllowedOperand CreateSafetyModeDeactivationAllowedOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new SafetyModeDeactivationAllowedOperand(blockNr, s7Connection);
        }

        public SignatureOnlineOperand CreateSignatureOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new SignatureOnlineOperand(blockNr, s7Connection);
        }

        public TestmConsistentOnlineOperands CreateTestmConsistentOnlineOperands(int blockNr, ISPS7Connection s7Connection)
        {
            return new TestmConsistentOnlineOperands(blockNr, s7Connection);
        }

        public TestmOnlineOperand CreateTestmOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new TestmOnlineOperand(blockNr, s7Connection);
        }

        public TimestampOnlineOperand CreateTimestampOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new TimestampOnlineOperand(blockNr, s7Connection);
        }

        public VersionOnlineOperand CreateVersionOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new VersionOnlineOperand(blockNr, s7Connection);
        }

        public BgInfoAnzOnlineOperand CreateBgInfoAnzOnlineOperand(int blockNr, ISPS7Connection s7Connection)
        {
            return new BgInfoAnzOnlineOperand(blockNr, s7Connection);
        }

        /// <summary>
        /// The module info number goes to the operand unchanged; the factory does not check its
        /// range.
        /// </summary>
        public ModuleInfoFirstPart CreateModuleInfoFirstPart(int blockNr, ISPS7Connection s7Connection, uint moduleInfoNumber)
        {
            return new ModuleInfoFirstPart(blockNr, s7Connection, moduleInfoNumber);
        }

        public ModuleInfoSecondPart CreateModuleInfoSecondPart(int blockNr, ISPS7Connection s7Connection, uint moduleInfoNumber)
        {
            return new ModuleInfoSecondPart(blockNr, s7Connection, moduleInfoNumber);
        }
    }
}
