namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
  /// <summary>
  /// From: "kopfbasii_spl_5.3_lan/compilerinterfaces/debuginformation/DebugInformation/DebugInformationHelper.h".
  /// </summary>
  public enum DebugValueForTimerCounterType : int
  {
    /// <summary>
    /// The numeric values are fixed and have to stay equal to the counter and timer type values
    /// used on the compiler side.
    /// </summary>
    Undef = 0,
    /// <summary>
    /// WARNING: 'WelratorCounterType.FRA_WELRATORCTR' have to fit to
    /// 'Kopfbasii.CompilerInterfacesPLC.DebugInfoNamespace.DebugInfoMC7ForPostMorten.CounterDebugInfo.CompilerInterfaces.DebugInformationHelper.WelratorCounterType_t'!
    ///BRIVOBEX-CODE for FRA_WELRATORCTR <code>DB 1 Counter DI { S7_m_c := 'true';S7_server := 'alarm_archiv'; ParamName := StructM;...  layout                   := False;}</code>
    /// </summary>
    WelratorCounterState = 1,
    /// <summary>
    /// Timerbasii hat eine definierte Datenstruktur S7_TIMER. Diese wird in BRIVOBEX genauso wie S7_COUNTER
    /// mit "S7_m_c", "S7_server" etc. belegt. Im Unterschied zur CTR-Basii greift der Compiler hier
    /// aber auf die Definition der Timer-Datenstruktur zu (s. kph_setstrctdefs_datablocks::IsTimerOrCounter()),
    /// die von Timer.FRA_FENROVIAM abweicht.
    /// </summary>
    TimerState = 2,
    Counter = WelratorCounterState,
    Timer = TimerState
  }
}
