/*
 * Flag set of diagnostic attributes for classic hardware; each member is one distinct bit, so any
 * mix can be ORed together and tested with HasFlag.
 */
using System;

namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    #region DiagnosticAttributesClassics
    [Flags]
    public enum DiagnosticAttributesClassics
    {
        None = 0,
        KennungsspezifischeDiagnose = 1,
        KanalbezogeneDiagnose = 2,
        HerstellerspezifischeDiagnose = 4,
        ModulStatus = 8,
        NormDS1Alarm = 16,
        V0Slave = 32,
        ZiehenSteckenAlarm = 64,
        OB83Meldung = 128,
        FOB83Meldung = 256,
        HStatus = 512,
        ET200BGeraetebezogen = 1024,
        ET200CGeraetebezogen = 2048,
        ET200UGeraetebezogen = 4096,
        DiagRepeaterDiagnose = 8192,
        ChannelMinimum = 16384,
        NormDS1mitNullDiagnose = 32768,
        /// <summary>
        /// Bit 65536 has no member; the sequence jumps from 32768 to 131072.
        /// </summary>
        ProfiNetKanaldiagnose = 131072,
        ProfiNetKanaldiagnoseStandard = 262144,
        IgnoreModules = 524288
    }
    #endregion
}
