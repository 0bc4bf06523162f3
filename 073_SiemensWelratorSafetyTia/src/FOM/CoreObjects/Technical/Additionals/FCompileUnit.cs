/*
 * Wraps a compile unit and exposes its XML, programming language, comments, statement-list
 * compiler and debug information to the failsafe object model, mostly by forwarding each call to
 * the wrapped unit. Protection, know-how and password settings go through the core attributes of
 * the core object given to the base class instead, and their setters and the know-how and password
 * getters call CheckForIsValid first. The owning block is found by turning the unit's parent back
 * into a failsafe object through the factory. UpdateAwlXml and AdaptIdentsInFlgUnit read the
 * unit's current XML, let another component rework it, and leave the result in the same unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents.IPresenceCheck;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  internal class FCompileUnit : FailsafeObjectBase, IFCompileUnit
  {
    private readonly ICompileUnit m_CompileUnit;

    /// <summary>
    /// Fetched anew on every access rather than cached.
    /// </summary>
    private ICoreAttributes CoreAttributes => CoreObject.GetCoreAttributes(true);

    public FCompileUnit(
      ICompileUnit compileUnit,
      ICoreObject fCore,
      IFailsafeObjectFactory objectFactory)
      : base(fCore, objectFactory)
    {
      m_CompileUnit = compileUnit;
    }

    public IOfflineBlockBase Block
    {
      get
      {
        IOfflineBlockBase block;
        // The bool from TryCreate is ignored, so when the parent cannot become an offline block
        // the caller receives whatever TryCreate left in the out value.
        FailsafeObjectFactory.TryCreate(((IBusinessLogicObject) m_CompileUnit.Parent).CoreObject, out block);
        return block;
      }
    }

    public ProtectionMode Protection
    {
      get => CoreAttributes.Protection;
      set
      {
        CheckForIsValid();
        CoreAttributes.Protection = value;
      }
    }

    public void CheckDecryptedXml()
    {
      // Only XML whose text begins with an EncryptedData element is touched; null, empty or any
      // other XML returns at once.
      if (string.IsNullOrEmpty(m_CompileUnit.Xml) || !m_CompileUnit.Xml.StartsWith("<EncryptedData"))
        return;
      // Replaces the stored string with the serialization of the unit's XmlDocument, so later
      // reads of Xml see that document's text.
      m_CompileUnit.Xml = m_CompileUnit.XmlDocument.OuterXml;
    }

    public bool AdaptIdentsInFlgUnit(
      Dictionary<int, List<OperandUpdateInfo>> adaptedIdents)
    {
      List<OperandUpdateInfo> updateInfoList = (List<OperandUpdateInfo>) null;
      // A null dictionary, or one without an entry for this unit's RefID, leaves the list null,
      // and the next line turns that into an empty array; for example RefID 7 with entries only
      // for 3 and 5 yields zero update infos.
      adaptedIdents?.TryGetValue(m_CompileUnit.RefID, out updateInfoList);
      OperandUpdateInfo[] operandUpdateInfoArray = (OperandUpdateInfo[]) null;
      operandUpdateInfoArray = updateInfoList != null ? updateInfoList.ToArray() : new OperandUpdateInfo[0];
      // Only units whose XML starts with an FlgNet element are updated; a null Xml or any other
      // content counts as success and returns true without calling UpdateMake.
      return m_CompileUnit.Xml == null || !m_CompileUnit.Xml.StartsWith("<FlgNet") || m_CompileUnit.UpdateMake(operandUpdateInfoArray, true);
    }

    public IAwlStatementCompiler GetAwlCompiler() => m_CompileUnit.GetAwlCompiler();

    public void ConvertTo(ProgrammingLanguage language) => m_CompileUnit.ConvertTo(language, false);

    public void SetComment(CultureInfo culture, string comment) => m_CompileUnit.SetComment(culture, comment);

    public bool GetRootNode(out IClassicNode rootNode) => m_CompileUnit.getRootNode(out rootNode);

    /// <summary>
    /// Asks for a comment dictionary limited to the one requested culture and returns that
    /// culture's entry.
    /// </summary>
    public string GetComment(CultureInfo currentCultureInfo) => m_CompileUnit.GetCommentDictionaryForCultures(new CultureInfo[1]
    {
      currentCultureInfo
    })[currentCultureInfo];

    public bool IsKnowHowProtected
    {
      get
      {
        CheckForIsValid();
        return CoreAttributes.IsKnowHowProtected;
      }
      set
      {
        CheckForIsValid();
        CoreAttributes.IsKnowHowProtected = value;
      }
    }

    public ProgrammingLanguage ProgrammingLanguage
    {
      get => m_CompileUnit.ProgrammingLanguage;
      set => m_CompileUnit.ProgrammingLanguage = value;
    }

    public bool HasAwlStatements
    {
      get
      {
        IAwlStatementCompiler awlCompiler = GetAwlCompiler();
        // A unit without a statement-list compiler reports no statements instead of failing.
        return awlCompiler != null && awlCompiler.HasStatements;
      }
    }

    public bool UpdateAwlXml()
    {
      bool updated = false;
      XmlReader xml = GetXml();
      // MoveToContent skips any declaration or whitespace so that ReadOuterXml returns the root
      // element with all its content.
      xml.MoveToContent();
      string xmlString = xml.ReadOuterXml();
      IAwlStatementCompiler awlCompiler = GetAwlCompiler();
      // The XML is written back only when the compiler accepts the text; otherwise the unit stays
      // unchanged and false is returned.
      if (awlCompiler.SetXml(xmlString))
      {
        SetXml(awlCompiler.GetXml());
        updated = true;
      }
      return updated;
    }

    public string Xml
    {
      get => m_CompileUnit.Xml;
      set => m_CompileUnit.Xml = value;
    }

    public XmlReader XmlReader => m_CompileUnit.XmlReader;

    public XmlDocument XmlDocument
    {
      get => m_CompileUnit.XmlDocument;
      set => m_CompileUnit.XmlDocument = value;
    }

    public IEnumerable<IBaseStatement> Statements => m_CompileUnit.GetAwlCompiler().StatementArray;

    /// <summary>
    /// Debug info counts as present only when the information object exists and is not empty.
    /// </summary>
    public bool HasDebugInfo => m_CompileUnit.DebugUnitInformation != null && !m_CompileUnit.DebugUnitInformation.IsEmpty;

    public XmlDocument DebugInformation
    {
      get => m_CompileUnit.DebugUnitInformation.ReadFromXmlDocument();
      // Writes with the debug data version of the unit's model access, looked up on each write
      // through DebugInformationVersion.
      set => m_CompileUnit.DebugUnitInformation.WriteFromXmlDocument(value, DebugInformationVersion);
    }

    private Version DebugInformationVersion => CompileUnitDataAccess.FromCompileUnit(m_CompileUnit.CoreObject).ModelAccess.DebugInformationDataVersion;

    private XmlReader GetXml() => m_CompileUnit.XmlReader;

    private void SetXml(string xml) => m_CompileUnit.Xml = xml;

    public int RefId => m_CompileUnit.RefID;

    public IDebugUnitInformation DebugUnitInformation => m_CompileUnit.DebugUnitInformation;

    public string OuterXml => m_CompileUnit.XmlDocument.OuterXml;

    /// <summary>
    /// Uses the default language of the context of the parent's core object as the culture.
    /// </summary>
    public string Comment => GetComment(((IBusinessLogicObject) m_CompileUnit.Parent).CoreObject.Context.DefaultLanguage);

    public string Password
    {
      get
      {
        CheckForIsValid();
        return CoreAttributes.Password;
      }
      set
      {
        CheckForIsValid();
        CoreAttributes.Password = value;
      }
    }
  }
}
