/*
 * Carries the library data of an instruction ident on top of the common ident values: library
 * object and version ids, template and library parameters, instance settings, a usage map and
 * symbol information. The same data is also reachable through the properties LibParameter,
 * LibraryObjId, TemplateParameter and Version, which read and write the internal fields and
 * convert template parameters between the ident-manager and model types. Setting Proxy keeps
 * LibElement in step with the object that the proxy links to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using TemplateParameter = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplateParameter;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
  internal sealed class TempInstructionData : TempIdentData, IGenericInterfaceData, IAttributeSet
  {
    #region fields

    private ICoreObject m_LibraryProxy;

    internal Guid LibraryObjectId { get; set; }
    internal Guid VersionId { get; set; }
    internal TemplateParameter[] TemplateParameterInfo { get; set; }
    internal ArrayOfLibParameter LibraryParameterInfo { get; set; }
    public CoreXmlBlob PLCArray { get; set; }
    public string InstanceType { get; set; }
    public bool InstanceLocal { get; set; }
    public bool InstanceGlobal  { get; set; } 
    public string InstanceDefaultName { get; set; }
    internal bool IsBuiltIn { get; set; }
    internal IDictionary<InstructionUsageKey, InstructionUsageValue> InstructionUsage { get; set; }
    internal TypeOfSymbolInformation SymbolInformation { get; set; }

    internal TempInstructionData TmpOperandData
    {
      get { return this;}
    }

    /// <summary>
    /// Setting the proxy also recomputes LibElement, so a direct write to LibElement lasts only
    /// until the proxy is set again.
    /// </summary>
    internal ICoreObject Proxy
    {
      get { return m_LibraryProxy; }
      set
      {
        m_LibraryProxy = value;
        LibElement = GetLibElementFromProxy();
      }
    }

    private ICoreObject GetLibElementFromProxy()
    {
      // Follows the InstructionData.IsDerivedFrom link of the proxy, and with no proxy the result
      // is null.
      return Proxy?.GetLinkedObject(InstructionData.IsDerivedFrom);
    }

    internal ICoreObject LibElement { get; set; }
    #endregion // end of fields

    #region constructors

    /// <summary>
    /// The base gets the source's ident values but no storage identifier, so StorageId starts as a
    /// new StorageIdentifier, and a null usage map becomes an empty dictionary.
    /// </summary>
    internal TempInstructionData(
      Guid libraryObjectId, Guid versionId, 
      TemplateParameter[] templateParameterInfo,
      ArrayOfLibParameter libraryParameterInfo,
      CoreXmlBlob plcArray, 
      string instanceType, 
      bool instanceLocal,
      bool instanceGlobal, 
      string instanceDefaultName,
      bool isBuiltIn,
      IDictionary<InstructionUsageKey, InstructionUsageValue> instructionUsages,
      TypeOfSymbolInformation symbolInformation,
      TempIdentData tempIdentData)
      : base(
      tempIdentData.Name,
      tempIdentData.Scope,
      tempIdentData.RefId,
      tempIdentData.Failsafe,
      tempIdentData.IdentDependencies,
      tempIdentData.IdentState,
      tempIdentData.XRefLocationsEnumerable)
    {
      LibraryObjectId = libraryObjectId;
      VersionId = versionId;
      TemplateParameterInfo = templateParameterInfo;
      LibraryParameterInfo = libraryParameterInfo;
      PLCArray = plcArray;
      InstanceType = instanceType;
      InstanceLocal = instanceLocal;
      InstanceGlobal = instanceGlobal;
      InstanceDefaultName = instanceDefaultName;
      IsBuiltIn = isBuiltIn;
      InstructionUsage = instructionUsages ?? new Dictionary<InstructionUsageKey, InstructionUsageValue>();
      SymbolInformation = symbolInformation;
    }

    /// <summary>
    /// Copies by reference: the arrays, the blob and the usage dictionary are shared with the
    /// source, and Proxy and LibElement are left unset.
    /// </summary>
    internal TempInstructionData(TempInstructionData ti)
      : this(
      ti.LibraryObjectId, ti.VersionId, ti.TemplateParameterInfo, ti.LibraryParameterInfo,
      ti.PLCArray, ti.InstanceType, ti.InstanceLocal, ti.InstanceGlobal, ti.InstanceDefaultName, ti.IsBuiltIn,
      ti.InstructionUsage, ti.SymbolInformation, ti.TmpIdentData)
    {
    }
    #endregion // end of constructors

    public ArrayOfLibParameter LibParameter  
    {
      get { return LibraryParameterInfo; }
      set { LibraryParameterInfo = value; }
    }

    public Guid LibraryObjId
    {
      get { return LibraryObjectId; }
      set { LibraryObjectId = value; }
    }

    public ArrayOfTemplateParameter TemplateParameter
    {
      // Builds a new model array on every read, so changing the returned object does not change
      // TemplateParameterInfo, and changes must be stored by assigning the property.
      get { return ConvertToArrayOfTemplateParameter(TemplateParameterInfo); }
      set { TemplateParameterInfo = IdentManagerInternalHelper.ConvertArrayOfTemplateParameter(value); }
    }

    public Guid Version
    {
      get { return VersionId; }
      set { VersionId = value; }
    }

    private ArrayOfTemplateParameter ConvertToArrayOfTemplateParameter(TemplateParameter[] arrayOfTemplateParameter)
    {
      // A null array yields an empty ArrayOfTemplateParameter rather than null.
      if (arrayOfTemplateParameter == null)
      {
        return new ArrayOfTemplateParameter();
      }
      var tm = new Siemens.Welrator.Lang.Model.Idents.TemplateParameter[arrayOfTemplateParameter.Length];
      // Each entry maps one to one and keeps its order: for two parameters the result holds two
      // model parameters with the same Max, Min, Name and Visible, with Pos and Type converted to
      // their model forms.
      for (int i = 0; i < arrayOfTemplateParameter.Length; i++)
      {
        TemplateParameter t = arrayOfTemplateParameter[i];
        tm[i] = new Siemens.Welrator.Lang.Model.Idents.TemplateParameter(t.Max, t.Min,
                                                                          t.Name, t.Pos.ToModelTemplatePos(), t.Type.ToModelTemplateType(), t.Visible);
      }
      return new ArrayOfTemplateParameter(tm);
    }
  }
}
