/*
 * Defines parameter attribute names as string constants. Six values differ from their identifiers,
 * for example CodeReadOnly and SymbolInfoReq, so the constants, not the identifiers, give the
 * actual text.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Definitions
{
  internal static class ParameterAttributes
  {
    public const string Visible = "S7_Visible";//must match value in BlockInterfaceAttributesValidationDefinition.xml
    public const string Mandatory = "Mandatory";
    public const string CodeReadOnly = "S7_ReadOnly";
    public const string CodeReadOnlyChildren = "S7_ReadOnlyChildren";
    public const string NoComplexAccess = "S7_NoComplexAccess";
    public const string GenericName = "GenericName";
    public const string DefaultValue = "DefaultValue";
    public const string SymbolInfoReq = "SymbInfoReq";
    public const string SymbolInfoPathReq = "SymbInfoPathReq";
  }
}
