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
        IfTracerTrue, IfTracerThen, IfTracerElse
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
