namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping.Library
{
    /// <summary>
    /// Kind of IF-related identifier; Unknown is returned when no pattern matches.
    /// </summary>
    public enum IfElementType
    {
        Unknown,
        IfConstant1,
        IfConstant2,
        IfConstant3,
        IfConstant4,
        IfConstant5,
        BeginIf,
        EndIf,
        IfTracerTrue, IfTracerThen, IfTracerElse,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ActualElseTracer = 11,
        ActualThenTracer = 12,
        Comment = 13,
        EndTracerElse = 14,
        EndTracerThen = 15,
        FirstElseTracer = 16,
        FirstThenTracer = 17,
        If1 = 18,
        If2 = 19,
        If3 = 20,
        If4 = 21,
        If5 = 22,
        If6 = 23,
        If7 = 24,
        If8 = 25,
        IfContentTracer = 26,
        StartTracer = 27,
        endif = EndIf,
        @if = 28,
        // The if tracers 060's IfTracerStrategy maps to the tracer expectations Tracer_R, Tracer_E and Tracer_Akt (values after the highest).
        If_TracerR = 29,
        If_TracerE = 30,
        If_TracerAkt = 31,
    }

  /// <summary>
  /// Name rules for library blocks, on top of the general identifier rules.
  /// </summary>
  internal interface ILibraryIdentifierMappingNameConventions : IIdentifierMappingNameConventions {
    IfElementType GetIfElementType(string identifier);

    string GetIfName(string identifier);
    string GetVkeName(string identifier);

  }
}
