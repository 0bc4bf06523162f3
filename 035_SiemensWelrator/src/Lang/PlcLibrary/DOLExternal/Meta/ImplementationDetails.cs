namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Meta
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
  using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

  /// <summary>
  /// The ImplementationDetails implements IImplementationDetails and provides also internal method for external part description creation.
  /// </summary>
  [PublicUse]
  public sealed class ImplementationDetails : IImplementationDetails
  {
    /// <summary>
    /// Defines the constant for the compiler type IEC-PL.
    /// </summary>
    public const string TypeOfCompilerIECPL = "Siemens.Welrator.IECPL";

    /// <summary>
    /// Defines the constant for the compiler type Free-Engine.
    /// </summary>
    public const string TypeOfCompilerFEngine = "Siemens.Welrator.FPlus.FEngine";

    /// <summary>
    /// Defines the constant for the compiler type BRIVOBEX.
    /// </summary>
    public const string TypeOfCompilerBRIVOBEX = "Siemens.Welrator.Lang.BRIVOBEX";

    /// <summary>
    /// Defines the constant for the compiler type IEC-PL system internal.
    /// </summary>
    public const string TypeOfCompilerIECPLSysInternal = "Siemens.Welrator.IECPL_SysInternal";

    /// <summary>
    /// Only partName is null-checked; plcScopes and data are stored as given and may be null.
    /// </summary>
    internal ImplementationDetails(List<PlcFamily> plcScopes, string partName, string data, bool eneno, bool deactEno)
    {
      if (partName == null) { throw new ArgumentNullException("partName"); }
      PlcScopes = plcScopes;
      PartName = partName;
      Data = data;
      EnEno = eneno;
      EnoIsDeactivateable = deactEno;

      // The single cardinality defaults to 1 and the compiler type defaults to IEC-PL until they
      // are set otherwise.
      Cardinality = 1;
      m_Cardinalities = new Dictionary<string, byte>();
      TypeOfCompiler = TypeOfCompilerIECPL;
      m_SourceTypeNames = new List<string>();
      m_DestTypeNames = new List<string>();
    }

    internal void AddTemplateParameter(string typeSelector, string types)
    {
      if (typeSelector == null) { throw new ArgumentNullException("typeSelector"); }
      if (types == null) { throw new ArgumentNullException("types"); }

      // Types may be separated by spaces, commas or both. For example, "Int, Real" gives the
      // entries "Int", "" and "Real", so each piece, including the empty one, goes through
      // AsOperandType.
      var typeArray = types.Split(new[] { ' ', ',' }).Select(OperandTypeUtilites.AsOperandType).ToList();
      // Dictionary Add rejects a selector that is already present, so each selector can be
      // registered only once.
      TemplateParameter.Add(typeSelector, typeArray);
    }

    internal void AddTemplateParameter(string typeSelector, LibBlockRef libRef)
    {
      if (typeSelector == null) { throw new ArgumentNullException("typeSelector"); }
      if (libRef == null) { throw new ArgumentNullException("libRef"); }
      TemplateParameterUDT.Add(typeSelector, libRef);
    }

    internal void AddOperation(string operationName, string operations)
    {
      if (operationName == null) { throw new ArgumentNullException("operationName"); }
      if (operations == null) { throw new ArgumentNullException("operations"); }
      // Duplicate symbols are removed while their first-seen order is kept. For example, "+,-,+"
      // gives ["+","-"].
      var operArray = operations.Split(new[] { ',' }).Distinct().ToArray();
      Operation.Add(operationName, operArray);
    }

    internal void AddCondition(string typeName, string conditions)
    {
      if (typeName == null) { throw new ArgumentNullException("typeName"); }

      // A null condition list is allowed and leaves the block without conditions for this type.
      if (conditions == null)
      {
        // nothing to add
        return;
      }

      var conditionArray = conditions.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                                          .Select(condition => (DataTypeConditions)(Enum.Parse(typeof(DataTypeConditions), condition, true)))
                                          .Distinct()
                                          .ToArray();
      Conditions.Add(typeName, conditionArray);
    }

    internal void SetCardinality(byte cardinality)
    {
      Cardinality = cardinality;
    }

    internal void SetCardinality(string cardinalityName, byte cardinalityValue)
    {
      // The indexer overwrites, so setting the same name again keeps only the last value.
      m_Cardinalities[cardinalityName] = cardinalityValue;
    }

    internal void SetSourceTypeNames(IList<string> sourceTypeNames)
    {
      // The list is stored by reference, not copied, so later changes to the caller's list are
      // visible here.
      m_SourceTypeNames = sourceTypeNames;
    }

    internal void SetDestTypeNames(IList<string> destTypeNames)
    {
      m_DestTypeNames = destTypeNames;
    }

    /// <summary>
    /// Gets the plc scopes where this library block is supported.
    /// </summary>
    public List<PlcFamily> PlcScopes { get; private set; }

    /// <summary>
    /// Gets the part name containig the description of the library block.
    /// </summary>
    public string PartName { get; private set; }

    /// <summary>
    /// Gets the content of the data entry which is a sideentry containing additional informations of library block.
    /// </summary>
    public string Data { get; private set; }


    /// <summary>
    /// Gets the collection of cardinality names
    /// </summary>
    public IReadOnlyDictionary<string, byte> Cardinalities
    {
      // Each call wraps the live dictionary in a new read-only view. Later SetCardinality calls
      // show through views taken earlier.
      get { return new System.Collections.ObjectModel.ReadOnlyDictionary<string, byte>(m_Cardinalities); }
    }

    /// <summary>
    /// Gets the value of the cardinality.
    /// </summary>
    public byte Cardinality { get; private set; }

    /// <summary>
    /// Gets the compiler type.
    /// </summary>
    public string TypeOfCompiler { get; internal set;}

    /// <summary>
    /// Gets True if the library block has a flag EN and a flag ENO.
    /// </summary>
    public bool EnEno { get; private set; }

    /// <summary>
    /// Gets True if the library block has a ENO flag which can be selected in the user interface.
    /// </summary>
    public bool EnoIsDeactivateable { get; private set; }

    /// <summary>
    /// Gets the library block's dictionary of template parameters mapped on corresponding allowed types.
    /// </summary>
    public IDictionary<string, List<TypeClass>> TemplateParameter
    {
      // The dictionary is created lazily on first access and never replaced afterwards.
      get { return m_TemplateParameter ?? (m_TemplateParameter = new PEDictionary<string, List<TypeClass>>()); }
    }

    /// <summary>
    /// Gets the library block's dictionary of template parameters mapped on corresponding allowed UDTs.
    /// </summary>
    public IDictionary<string, LibBlockRef> TemplateParameterUDT
    {
      get { return m_TemplateParameterUDT ?? (m_TemplateParameterUDT = new PEDictionary<string, LibBlockRef>()); }
    }

    /// <summary>
    /// Gets the library block's dictionary of template parameters mapped on corresponding allowed conditions.
    /// </summary>
    public IDictionary<string, DataTypeConditions[]> Conditions
    {
      get { return m_Conditions ?? (m_Conditions = new PEDictionary<string, DataTypeConditions[]>()); }
    }

    /// <summary>
    /// Gets the operation dictionary, where the operation name is mapped on list of operationsymbols.
    /// </summary>
    public IDictionary<string, string[]> Operation
    {
      get { return m_Operation ?? (m_Operation = new PEDictionary<string, string[]>()); }
    }

    private PEDictionary<string, List<TypeClass>> m_TemplateParameter;

    private PEDictionary<string, LibBlockRef> m_TemplateParameterUDT;

    private PEDictionary<string, string[]> m_Operation;

    private PEDictionary<string, DataTypeConditions[]> m_Conditions;

    private IList<string> m_SourceTypeNames;

    private IList<string> m_DestTypeNames;

    private readonly IDictionary<string, byte> m_Cardinalities;

    /// <summary>
    /// Returns the source type of a library block. If nothing is specified, all types used in SOURCE parameters are returned,
    /// otherwise as defined in the XML description (&lt;ConversionSource&gt;) are returned.
    /// </summary>
    /// <param name="sourceTypeNames">Optional; Can be null. Name(s) defined in the XML description (comma separated if several).</param>
    /// <returns>A list of data types of the library block.</returns>
    public List<TypeClass> SourceTypes(string sourceTypeNames = null)
    {
      if (sourceTypeNames == null)
      {
        // With no name given, the types of every registered source parameter are concatenated in
        // list order, so the result may contain duplicates.
        return GetTemplateParameterTypes(m_SourceTypeNames);
      }
      // The name has to match one list entry exactly. A name that is not registered yields an
      // empty list, not null.
      return m_SourceTypeNames.Contains(sourceTypeNames) ? GetTemplateParameterTypes(sourceTypeNames) : new List<TypeClass>();
    }

    /// <summary>
    /// Returns the destination type(s) of a library block. If nothing is specified, all types used in DEST parameters are returned,
    /// otherwise types used in specified parameter name (as defined in the XML description (&lt;ConversionDestination&gt;) are returned.
    /// </summary>
    /// <param name="destTypeName">Optional; Can be null. Name(s) defined in the XML description (comma separated if several).</param>
    /// <returns>A list of data types of the library block.</returns>
    public List<TypeClass> DestinationTypes(string destTypeName = null)
    {
      if (destTypeName == null)
      {
        return GetTemplateParameterTypes(m_DestTypeNames);
      }
      // The name has to match one list entry exactly; otherwise an empty list is returned.
      return m_DestTypeNames.Contains(destTypeName) ? GetTemplateParameterTypes(destTypeName) : new List<TypeClass>();
    }

    private List<TypeClass> GetTemplateParameterTypes(IList<string> templateParameterNames)
    {
      var types = new List<TypeClass>();
      foreach (var templateParameterName in templateParameterNames)
      {
        // The lists that are found are appended together, and no duplicates are removed.
        types.AddRange(GetTemplateParameterTypes(templateParameterName));
      }
      return types;
    }

    private List<TypeClass> GetTemplateParameterTypes(string templateParameterName)
    {
      List<TypeClass> typeList;
      // This reads the backing field, not the lazy TemplateParameter property, so it sees only
      // entries that have already been added through that property.
      return templateParameterName != null && m_TemplateParameter != null && m_TemplateParameter.TryGetValue(templateParameterName, out typeList)
               ? typeList
               : new List<TypeClass>();
    }
  }
}
