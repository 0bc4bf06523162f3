/*
 * Saves and restores per-block debug data as XML: the ident XML, the compiler settings, and the
 * address and length of the last statement. It also writes attributes that tie the saved data to
 * one compiled block. The string-based WriteXml and ReadXml entry points wrap abstract XmlWriter
 * and XmlDocument overloads that subclasses implement, using the protected Write and Read helpers
 * here. On reading, ReadTimeStamp and ReadMC7Length compare stored attributes with the block's
 * current compile time and binary length. On a mismatch they log an error so that stale data can
 * be noticed. The class also decides from the block's online or offline state whether reverse
 * lookup is possible, and exposes itself through GetService.
 */
using System;
using Siemens.Welrator.PlcLanguages.Model;
using System.Xml;
using System.IO;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Blocks.DOLInterface;
using Siemens.Welrator.PlcLanguages.BlockHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.FCIntfce;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.XML.Abstraction;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockIdentification;
using Siemens.Welrator.PlcLanguages.Platform;
using Siemens.Automation.ObjectFrame.EventManagement;
using Siemens.Welrator.PlcLanguages.BlockLogic.Enums;
using Siemens.Welrator.Lang.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.CompilerErrorTexts;
using Siemens.Automation.ObjectFrame.Exceptions;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainModel.Sio;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CommonLoadInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
  /// <summary>
  /// Subclasses define the element layout by implementing WriteXml(XmlWriter, string) and
  /// ReadXml(XmlDocument).
  /// </summary>
  internal abstract class DebugBlockSupplierClassicAndPlusV12_0 : DebugBlockSupplierBaseV12_0, IServiceProvider
  {
    #region Member variables
    /// <summary>
    /// Filled by ReadIdentXml, returned by GetIdentXml and cleared by Reset; WriteXml() does not
    /// use it and reads the block's ident cache instead.
    /// </summary>
    private string m_IdentXml;
    /// <summary>
    /// Written as an element only when non-empty and restored by ReadCompilerSettings.
    /// </summary>
    private string m_CompilerSettings;
    /// <summary>
    /// -1 means no address is known; WriteLastStatementInfo leaves out the SAC attribute while this
    /// is negative.
    /// </summary>
    private long m_SACOfLastStatement = -1;
    /// <summary>
    /// -1 means unknown; only a length above zero is written, so a length of 0 is not stored
    /// either.
    /// </summary>
    private int m_LengthOfLastStatement = -1;
    private IDebugBreakPointSupplier m_DebugBreakPointSupplier;
    #endregion

    #region Constructor / Destructor
    public DebugBlockSupplierClassicAndPlusV12_0()
      : base()
    {
    }
    #endregion

    #region IDebugBlockSupplier Members

    /// <summary>
    /// Takes the ident XML from the code block's debug ident cache when the block and its debug
    /// information exist. Otherwise it passes null, and WriteIdentXml then leaves out the Idents
    /// element.
    /// </summary>
    public string WriteXml()
    {
      string identXml = null;
      if (this.CodeBlock != null && this.CodeBlock != null
        && this.CodeBlock.DebugBlockInformation != null)
      {
        IDebugBlockIdentCache identCache = this.CodeBlock.DebugBlockInformation.DebugBlockIdentCache;
        identXml = identCache.IdentXml;
      }
      string debugXml = this.WriteXml(identXml);
      return debugXml;
    }

    /// <summary>
    /// Renders the subclass output into a string with two-space indentation.
    /// </summary>
    public string WriteXml(string identXml)
    {
      string result = string.Empty;
      using (StringWriter strWriter = new StringWriter())
      {
        using (XmlTextWriter writer = new XmlTextWriter(strWriter))
        {
          writer.Formatting = Formatting.Indented;
          writer.Indentation = 2;
          this.WriteXml(writer, identXml);
          // XmlTextWriter buffers its output, so it must be flushed before reading the
          // StringWriter, or the end of the document would be missing.
          writer.Flush();
          result = strWriter.ToString();
        }
      }

      return result;
    }

    /// <summary>
    /// Both values are later written by WriteLastStatementInfo and compared by IsContentEqual.
    /// </summary>
    public void SetSACOfLastStatement(long sac, int length)
    {
      m_SACOfLastStatement = sac;
      m_LengthOfLastStatement = length;
    }

    public void GetSACOfLastStatement(out long sac, out int length)
    {
      // Either value is -1 if it was never set or read.
      sac = m_SACOfLastStatement;
      length = m_LengthOfLastStatement;
    }

    /// <summary>
    /// Read XmlString into DebugInformation
    /// </summary>
    /// <param name="xml">XmlString</param>
    public void ReadXml(string xml)
    {
      // A null or empty string leaves xmlDoc null and passes it on to the subclass ReadXml.
      // ReadIdentXml, ReadLastStatementInfo, ReadTimeStamp and ReadMC7Length throw
      // ArgumentNullException for a null document.
      SecureXmlDocument xmlDoc = null;
      if (!string.IsNullOrEmpty(xml))
      {
        xmlDoc = new SecureXmlDocument();
        xmlDoc.LoadXml(xml);
      }

      this.ReadXml(xmlDoc);
    }

    public override int GetCompileUnitIndex(long SAC)
    {
      // Always -1, whatever address is passed: this supplier maps no SAC to a compile unit.
      return -1;
    }

    public override string GetIdentXml()
    {
      // Returns the stored field, not the block's ident cache that WriteXml() reads.
      return m_IdentXml;
    }

    #endregion

    #region Xml Write/Read Helper
    /// <summary>
    /// Element and attribute names of the debug XML. Reader and writer must use the same constants,
    /// or saved values will not be found when reading.
    /// </summary>
    public class DebugBlockSupplierClassicAndPlusXmlStrings
    {
      #region Xml Strings - Blocks
      public const string xmlNodeBlockDebugInfo = "BlockDebugInfo";
      public const string xmlNodeIndents = "Idents";
      public const string xmlNodeCompilerSettings = "CompilerSettings";
      public const string xmlNodeLastStatement = "LastStatement";

      public const string xmlAttributeType = "Type";
      public const string xmlAttributeVersion = "Version";
      public const string xmlAttributeId = "Id";
      public const string xmlAttributeTimeStamp = "TimeStamp";
      public const string xmlAttributeMC7Length = "MC7Length";
      public const string xmlAttributeLength = "Length";
      public const string xmlAttributeSAC = "SAC";
      #endregion

      #region Xml Strings - Network

      /// <summary>
      /// Names used by per-network entries such as SACContainerBasic.
      /// </summary>
      public const string xmlNodeNet = "Net";

      public const string xmlNodeTarget = "Target";
      public const string xmlAttributeNetRefId = "RefId";

      public const string xmlAttributeBeginSAC = "BeginSAC";
      public const string xmlAttributeEndSAC = "EndSAC";

      #endregion
    }

    /// <summary>
    /// Writes the XML
    /// </summary>
    public abstract void WriteXml(XmlWriter xmlWriter, string identXml);

    /// <summary>
    /// Writes the binary's length as an attribute on the element that is currently open. The value
    /// is -1 when the block has no recognised loadable binary; ReadMC7Length later compares it with
    /// the current value.
    /// </summary>
    protected void WriteMC7Length(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new System.ArgumentNullException("writer");
      }
      long compareMC7Length = GetMC7LengthFromLoadableBinary();
      writer.WriteAttributeString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeMC7Length, compareMC7Length.ToString());
    }

    /// <summary>
    /// The compile time is written as a file time, so ReadTimeStamp can compare it as a plain long.
    /// </summary>
    protected void WriteTimeStamp(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new System.ArgumentNullException("writer");
      }
      long timeStamp = GetCompileTimeStamp();
      writer.WriteAttributeString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeTimeStamp, timeStamp.ToString());
    }

    protected long GetCompileTimeStamp()
    {
      long retVal;
      IIECPLTimeStamps timeStamps = (CodeBlock as IIECPLObject)?.TimeStamps;

      // ToFileTimeUtc throws for dates before the year 1601, such as a default DateTime with year
      // 1, so such values are skipped. The fallback is the current time, which will not match a
      // saved value, so ReadTimeStamp would then report an inconsistency.
      if (timeStamps != null && timeStamps.CompileTime.Year >= 1601)
      {
        // Write Timestamp Compiletime
        retVal = timeStamps.CompileTime.ToFileTimeUtc();
      }
      else
      {
        // Fallback with current time
        retVal = DateTimeExtensions.EnhancedUtcNow.ToFileTimeUtc();
      }

      return retVal;
    }

    protected void WriteIdentXml(XmlWriter writer, string identXml)
    {
      if (writer == null)
      {
        throw new System.ArgumentNullException("writer");
      }

      // The ident XML becomes element text, so the writer escapes its markup; ReadIdentXml gets it
      // back unescaped through InnerText.
      if (!string.IsNullOrEmpty(identXml))
      {
        writer.WriteElementString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlNodeIndents, identXml);
      }
    }

    protected void WriteCompilerSettings(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new System.ArgumentNullException("writer");
      }

      if (!string.IsNullOrEmpty(m_CompilerSettings))
      {
        writer.WriteElementString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlNodeCompilerSettings, m_CompilerSettings);
      }
    }

    protected void ReadCompilerSettings(XmlDocument xmlDoc)
    {
      // find CompilerSettings
      XmlNodeList resultNodeList = xmlDoc.SelectNodes("/descendant::" + DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlNodeCompilerSettings);
      if (resultNodeList != null)
      {
        if (resultNodeList.Count > 0)
        {
          XmlNode xmlNode = resultNodeList[0];

          this.CompilerSettings = xmlNode.InnerText;
        }
      }
    }

    /// <summary>
    /// Read XmlDocument into DebugInformation
    /// </summary>
    /// <param name="xmlDoc">XmlDocument with xmlDebugInfo</param>
    protected void ReadIdentXml(XmlDocument xmlDoc)
    {
      if (xmlDoc == null)
      {
        throw new System.ArgumentNullException("xmlDoc");
      }

      // find idents
      XmlNodeList resultNodeList = xmlDoc.SelectNodes("/descendant::" + DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlNodeIndents);
      // Follows the same first-match rule. Without an Idents element the previous IdentXml is
      // kept; Reset clears it beforehand.
      if (resultNodeList != null)
      {
        if (resultNodeList.Count > 0)
        {
          XmlNode xmlNode = resultNodeList[0];

          this.IdentXml = xmlNode.InnerText;
        }
      }
    }

    /// <summary>
    /// Clears only the two text fields; the last-statement values and the breakpoint supplier are
    /// left as they are.
    /// </summary>
    protected virtual void Reset()
    {
      m_CompilerSettings = null;
      m_IdentXml = null;
    }

    protected void WriteLastStatementInfo(XmlWriter writer)
    {
      if (writer == null)
      {
        throw new System.ArgumentNullException("writer");
      }

      // The element is written when either value is known, and each attribute only when its own
      // value is valid. For example, SAC 0 with length -1 gives a LastStatement element that has
      // only SAC="0".
      if (m_SACOfLastStatement >= 0 || m_LengthOfLastStatement > 0)
      {
        writer.WriteStartElement(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlNodeLastStatement);
        if (m_SACOfLastStatement >= 0)
        {
          writer.WriteAttributeString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeSAC,
            m_SACOfLastStatement.ToString());
        }
        if (m_LengthOfLastStatement > 0)
        {
          writer.WriteAttributeString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeLength,
            m_LengthOfLastStatement.ToString());
        }

        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Read XmlDocument into DebugInformation
    /// </summary>
    /// <param name="xmlDoc">XmlDocument with xmlDebugInfo</param>
    internal abstract void ReadXml(XmlDocument xmlDoc);

    protected void ReadLastStatementInfo(XmlDocument xmlDoc)
    {
      if (xmlDoc == null)
      {
        throw new System.ArgumentNullException("xmlDoc");
      }

      // Missing or empty attributes keep the current field values. long.Parse and int.Parse throw
      // FormatException or OverflowException on bad text.
      XmlNode resultNode = xmlDoc.SelectSingleNode("/descendant::" + DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlNodeLastStatement);
      if (resultNode != null)
      {
        XmlAttribute item = resultNode.Attributes[DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeSAC];
        if (item != null && !string.IsNullOrEmpty(item.Value))
        {
          m_SACOfLastStatement = long.Parse(item.Value);
        }
        item = resultNode.Attributes[DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeLength];
        if (item != null && !string.IsNullOrEmpty(item.Value))
        {
          m_LengthOfLastStatement = int.Parse(item.Value);
        }
      }
    }

    protected bool ReadTimeStamp(XmlDocument xmlDoc)
    {
      if (xmlDoc == null)
      {
        throw new System.ArgumentNullException("xmlDoc");
      }

      bool consistent = true;

      // Read from the root element. A missing or unparsable value counts as consistent; only a
      // parsed value that differs from GetCompileTimeStamp logs the error and returns false.
      string timeStampString = xmlDoc.DocumentElement.GetAttribute(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeTimeStamp);

      if (!string.IsNullOrEmpty(timeStampString))
      {
        long TimeStamp = GetCompileTimeStamp();
        long timeStampCompare;
        bool parseResult = long.TryParse(timeStampString, out timeStampCompare);
        if (parseResult && TimeStamp != timeStampCompare)
        {
          LogErrorForWrongXmlVersion();
          consistent = false;
        }
      }
      return consistent;
    }

    protected bool ReadMC7Length(XmlDocument xmlDoc)
    {
      if (xmlDoc == null)
      {
        throw new System.ArgumentNullException("xmlDoc");
      }

      bool consistent = true;
      string mc7LengthString = xmlDoc.DocumentElement.GetAttribute(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeMC7Length);
      if (!string.IsNullOrEmpty(mc7LengthString))
      {
        long mc7XmlLength;
        // Unparsable text becomes -1, unlike ReadTimeStamp, which ignores it. That -1 differs from
        // any real length, but still matches when the block has no recognised binary, because
        // GetMC7LengthFromLoadableBinary then also returns -1.
        if (!long.TryParse(mc7LengthString, out mc7XmlLength))
        {
          // set to a value which will surely cause to an invalid DI
          mc7XmlLength = -1;
        }
        long MC7Length = GetMC7LengthFromLoadableBinary();
        if (MC7Length != mc7XmlLength)
        {
          LogErrorForWrongXmlVersion();
          consistent = false;
        }
      }
      return consistent;
    }

    private long GetMC7LengthFromLoadableBinary()
    {
      long retVal = -1;
      // A block that is not an IIECPLObject, or that has no binary of either known type, gives -1.
      // ILoadableBinary is tested first, so an object implementing both interfaces yields
      // MC7Length.
      IBaseLoadableBinary loadableBinary = (CodeBlock as IIECPLObject)?.LoadableBinary;

      if (loadableBinary is ILoadableBinary)
      {
        retVal = ((ILoadableBinary)loadableBinary).MC7Length;
      }
      else if (loadableBinary is IPlusLoadableCodeBlockBinary)
      {
        retVal = ((IPlusLoadableCodeBlockBinary)loadableBinary).MC7PlusLength;
      }

      return retVal;
    }

    /// <summary>
    /// Compares only the last-statement address and length; ident XML and compiler settings do not
    /// count. A null argument is never equal.
    /// </summary>
    internal bool IsContentEqual(DebugBlockSupplierClassicAndPlusV12_0 blockDI)
    {
      if (blockDI == null)
      {
        return false;
      }

      if (m_SACOfLastStatement != blockDI.m_SACOfLastStatement)
      {
        return false;
      }
      if (m_LengthOfLastStatement != blockDI.m_LengthOfLastStatement)
      {
        return false;
      }

      return true;
    }

    internal IWorkingContext WorkingContext
    {
      get
      {
        if (this.CodeBlock != null)
        {
          return this.CodeBlock.DlcLocater().WorkingContext;
        }
        return null;
      }
    }
    #endregion

    protected void LogErrorForWrongXmlVersion()
    {
      // Does nothing without a code block.
      if (this.CodeBlock != null)
      {
        DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(this.CodeBlock);
      }
    }

    /// <summary>
    /// An online object is allowed only when its change state is offline, and any other block not
    /// in the offline state is refused. An offline block is allowed when its status service reports
    /// that status is possible; otherwise the controller target must be offline.
    /// </summary>
    protected bool CodeblockSupportsReverseLookup()
    {
      bool retVal = true;
      if (this.CodeBlock.CoreObject.IsTypeOf(OnlineObjectData.FullName))
      {
        retVal = false;
        if (this.CodeBlock.CurrentChangeState == ChangeState.offline)
        {
          retVal = true;
        }
      }
      else if (this.CodeBlock.CurrentChangeState != ChangeState.offline)
      {
        retVal = false;
      }
      else
      {
        IOfflineOnlineStatus offlineOnlineStatus = this.CodeBlock.CoreObject.GetService<IOfflineOnlineStatus>();
        if (offlineOnlineStatus != null && offlineOnlineStatus.StatusDetails.IsStatusPossible)
        {
          retVal = true;
        }
        else
        {
          retVal = IsTargetInOfflineState(this.CodeBlock);
        }
      }
      return retVal;
    }

    private static bool IsTargetInOfflineState(ICodeBlock codeBlock)
    {
      // If the online service or the controller target is missing, the state defaults to Offline
      // and the method returns true.
      ISplOnlineService onlineService = (codeBlock.DlcLocater().WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)
        ?.GetService(typeof(ISplOnlineService)) as ISplOnlineService;
      ICoreObject coreTarget = onlineService != null ? codeBlock.ControllerTarget : null;
      TargetOnlineState splOnlineState = coreTarget != null ? onlineService.GetOnlineState(coreTarget) : TargetOnlineState.Offline;
      return (splOnlineState == TargetOnlineState.Offline);
    }

    #region IDebugBlockSupplier Members
    /// <summary>
    /// Only subclasses can assign this, and this class never does, so it stays null unless a
    /// subclass sets it.
    /// </summary>
    public IDebugBreakPointSupplier DebugBreakPointSupplier
    {
      get
      {
        return m_DebugBreakPointSupplier;
      }
      protected set
      {
        m_DebugBreakPointSupplier = value;
      }
    }

    internal string IdentXml
    {
      get
      {
        return m_IdentXml;
      }
      set
      {
        m_IdentXml = value;
      }
    }

    public string CompilerSettings
    {
      get
      {
        return m_CompilerSettings;
      }
      set
      {
        m_CompilerSettings = value;
      }
    }

    /// <summary>
    /// Only IDebugBlockSupplier is answered, with this instance; every other type gives null. The
    /// method is virtual, so subclasses can add services.
    /// </summary>
    public virtual object GetService(Type serviceType)
    {
      if (serviceType == typeof(IDebugBlockSupplier))
      {
        return (IDebugBlockSupplier)this;
      }

      return null;
    }
    #endregion IDebugBlockSupplier Members

    #region internal used classes
    public class SACContainerBasic
    {
      int m_NetRefId;

      public SACContainerBasic(int netRefId)
      {
        this.m_NetRefId = netRefId;
      }

      public SACContainerBasic()
      {
      }

      public int NetRefId
      {
        get
        {
          return m_NetRefId;
        }

        set
        {
          m_NetRefId = value;
        }
      }

      public virtual void WriteAttributes(XmlWriter writer)
      {
        if (writer == null)
        {
          throw new System.ArgumentNullException("writer");
        }

        // 0 counts as unset and is not written; ReadAttributes then leaves NetRefId at its default
        // of 0, so the value survives a round trip.
        if (this.NetRefId != 0)
        {
          writer.WriteAttributeString(DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeNetRefId,
            this.NetRefId.ToString());
        }
      }

      /// <summary>
      /// After the null check this overload always throws NotSupportedException; reading goes
      /// through the XmlNode overload.
      /// </summary>
      public virtual void ReadAttributes(XmlReader reader)
      {
        if (reader == null)
        {
          throw new System.ArgumentNullException("reader");
        }

        // Don't implement!
        throw new NotSupportedException();
      }

      public virtual void ReadAttributes(XmlNode xmlNode)
      {
        if (xmlNode == null)
        {
          throw new System.ArgumentNullException("xmlNode");
        }

        XmlAttribute item = null;

        // read NetRefId="0"...
        item = xmlNode.Attributes[DebugBlockSupplierClassicAndPlusV12_0.DebugBlockSupplierClassicAndPlusXmlStrings.xmlAttributeNetRefId];
        // A missing or empty RefId leaves NetRefId unchanged; int.Parse throws on non-numeric
        // text.
        if (item != null && !string.IsNullOrEmpty(item.Value))
        {
          this.NetRefId = int.Parse(item.Value);
        }
      }
    }
    #endregion
  }
}
