/*
 * Adds a type reference, a default value with its source text and an access qualifier to operand
 * data.
 */
using Siemens.Welrator.Lang.IdentManager.DAC;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.DomainObjects;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.DomainModel;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal class TempNamedValueTypeIdentData : TempOperandData
  {
    #region fields
    /// <summary>
    /// DefaultValue and SourceDefaultValue are set independently, and nothing here keeps them in
    /// step.
    /// </summary>
    public IInitInfo DefaultValue { get; set; }
    public string SourceDefaultValue { get; set; }
    public uint TypeRId { get; set; }
    public UnitElementAccess AccessQualifier { get; set; }

    #endregion // end of fields

    #region constructors

    /// <summary>
    /// Uses the protected copy constructor of TempOperandData, which takes the type, data type
    /// reference, bit size and all ident values, StorageId included, from the source.
    /// </summary>
    internal TempNamedValueTypeIdentData(uint typeRId, IInitInfo defaultValue, string sourceDefaultValue, UnitElementAccess accessQualifier, 
      TempOperandData tempOperandData)
      :base(tempOperandData)
    {
      TypeRId = typeRId;
      DefaultValue = defaultValue;
      SourceDefaultValue = sourceDefaultValue;
      AccessQualifier = accessQualifier;
    }
    #endregion // end of constructors
  }
}
