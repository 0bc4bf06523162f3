namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    public enum MessageBandType
    {
        cMbtInvalid = -1,
        cMbtStd,
        cMbtKanal,
        cMbtStdBgNormSlave = 3,
        cMbtKanalBgNormSlave,
        cMbtDiagRepeaterDP2A,
        cMbtDiagRepeaterDP2B,
        cMbtDiagRepeaterDP2C,
        cMbtDiagRepeaterDP2D,
        cMbtDiagRepeaterDP3A,
        cMbtDiagRepeaterDP3B,
        cMbtDiagRepeaterDP3C,
        cMbtDiagRepeaterDP3D,
        cMbtDiagRepeaterDP1C,
        cMbtProfiNetKanaldiagnose,
        cMbtProfiNetKanaldiagnoseStandard,
        cMbtDiagRepeaterTSYNC,
        cMbtProfiNetKanaldiagnoseWartungsAnforderung,
        cMbtProfiNetKanaldiagnoseStandardWartungsAnforderung,
        cMbtProfiNetKanaldiagnoseWartungsBedarf,
        cMbtProfiNetKanaldiagnoseStandardWartungsBedarf,
        cMbtZentralWartungsAnforderung,
        cMbtZentralWartungsBedarf,
        cMbtInfo,
        cMbtProfiNetKanaldiagnose8000,
        cMbtMax
    }
}
