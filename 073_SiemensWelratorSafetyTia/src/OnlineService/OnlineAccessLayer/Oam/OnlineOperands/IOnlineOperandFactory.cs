/*
 * Creates one operand object per named value of a controller block. Each method binds its operand
 * to a block number and an ISPS7Connection; only the password and module info methods take a
 * further argument.
 */
using System;
using Siemens.Automation.OnlineAccess.OnlineInterface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    internal interface IOnlineOperandFactory
    {
        TestModeOnlineOperand CreateTestModeOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        QTestModeOnlineOperand CreateQTestModeOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        DeactivateSafetyModeOnlineOperands CreateDeactivateSafetyModeOnlineOperands(int blockNr, ISPS7Connection s7Connection);

        FastestCtrl1IdbOnlineOperand CreateFastestCtrl1IdbOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        FDiffOnlineOperand CreateFDiffOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        MaxCyclicTimeOnlineOperand CreateMaxCyclicTimeOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        MaxTimSfcOnlineOperand CreateMaxTimSfcOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        /// <summary>
        /// The only method taking a version, as Lazy&lt;int&gt;, the same type as
        /// IFOnlineAccessProxy.LazyVersion, so that value can be passed straight through.
        /// </summary>
        PasswordOnlineOperand CreatePasswordOnlineOperand(int blockNr, ISPS7Connection s7Connection, Lazy<int> version);

        ProgramValidationOnlineOperands CreateProgramValidationOnlineOperands(int blockNr, ISPS7Connection s7Connection);

        SafetyModeDeactivationAllowedOperand CreateSafetyModeDeactivationAllowedOperand(int blockNr, ISPS7Connection s7Connection);

        SignatureOnlineOperand CreateSignatureOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        TestmConsistentOnlineOperands CreateTestmConsistentOnlineOperands(int blockNr, ISPS7Connection s7Connection);

        TestmOnlineOperand CreateTestmOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        TimestampOnlineOperand CreateTimestampOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        VersionOnlineOperand CreateVersionOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        BgInfoAnzOnlineOperand CreateBgInfoAnzOnlineOperand(int blockNr, ISPS7Connection s7Connection);

        /// <summary>
        /// Both module info parts take the same three arguments, including the uint
        /// moduleInfoNumber that the other methods lack.
        /// </summary>
        ModuleInfoFirstPart CreateModuleInfoFirstPart(int blockNr, ISPS7Connection s7Connection, uint moduleInfoNumber);

        ModuleInfoSecondPart CreateModuleInfoSecondPart(int blockNr, ISPS7Connection s7Connection, uint moduleInfoNumber);
    }
}
