/*
 * Keeps the start values of one declaration's members in a values extension part, keyed by the
 * member path string, and loads that part only on first use. Text, init-info chains, raw arrays,
 * library values and snapshot or online data are turned into literal, constant, named-value or
 * bulk values. They are checked against the member type, and each check records its message on the
 * declaration. All writes end in InternalSetValue, which updates timestamps and raises change
 * events while eventing is on. Reads try the own values first, then values held by other extension
 * parts in the storage tree, then type defaults. Type changes either reparse or drop stored
 * values. The shared state is the cached part, a cached data view, an eventing flag and a
 * set-value context; the last two are restored by the disposables that change them.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Compile;
using Siemens.Welrator.Lang.BlockInterface.Definitions;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Online;
using Siemens.Welrator.Lang.BlockInterface.Undo;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Common.IO;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Exceptions;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Internal.Validation;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using ValueExtensionOperations = Siemens.Welrator.PlcLanguages.Public.BlockInterface.SupportedValueOperation;
using ConstantFormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  /// <summary>
  /// Serves as the add-on data container for values and as the value part manager of one storage
  /// manager. All reads and writes go through StartValues and GetPart, so the part is loaded
  /// lazily.
  /// </summary>
  internal sealed class ValuePartManager :
    IAddOnDataContainer<Value>,
    IAddOnDataContainer,
    IValuePartManager
  {
    private readonly IStorageManager m_StorageManager;
    private readonly IDeclaration m_Declaration;
    /// <summary>
    /// The loaded values part. It is null until GetPart, the constructor, SetValuesPart or
    /// OnUndoRedo sets it, and UnloadValuePart clears it again.
    /// </summary>
    private ValuesExtensionPart m_ValuesPart;
    /// <summary>
    /// True once a load has been tried with a root present, even if that load found no part. This
    /// keeps StartValues from asking the storage root again on every read.
    /// </summary>
    private bool m_PartLoaded;
    /// <summary>
    /// Returned by StartValues when no part exists, so readers get an empty dictionary instead of
    /// null.
    /// </summary>
    private readonly PEDictionary<string, Value> m_EmptyValues = new PEDictionary<string, Value>();
    private bool m_EventsEnabled = true;
    private IValueExtension m_ValueExtension;
    /// <summary>
    /// Marks that the value extension has been fetched. A null result is cached too, so the
    /// extension manager is asked only once.
    /// </summary>
    private bool m_ValueExtensionRetrieved;
    /// <summary>
    /// Starts as true. It turns false only when a value extension exists and does not list
    /// SetConstants among its supported operations.
    /// </summary>
    private bool m_AllClientsSupportConstants;
    /// <summary>
    /// Passed to the value extension on every SetValue call. SetContext swaps it and its disposable
    /// restores the previous value.
    /// </summary>
    private SetValueContext m_Context;
    /// <summary>
    /// Complete data view built on first use and reused for every Find and Lookup call in this
    /// class.
    /// </summary>
    private IMemberDataView m_DataView;
    private IExternalTypeDisplayStringProvider m_ExternalTypeDisplayStringProvider;
    /// <summary>
    /// A one-dimensional Byte, Word or Dword array with at least this many elements is read from a
    /// snapshot as one bulk value instead of element by element.
    /// </summary>
    private const int s_ClassicUploadBulkArraySize = 256;

    IStorageManager IAddOnDataContainer.StorageManager => this.m_StorageManager;

    public string Identifier => "value";

    /// <summary>
    /// Goes through Data and therefore StartValues, so asking for it can load the values part.
    /// </summary>
    public bool HasData => this.DataCount != 0;

    public int DataCount => this.Data.Count;

    public IEnumerable<string> Paths => (IEnumerable<string>) this.Data.Keys;

    public IMember FindMemberByPath(string path) => this.DataView.Find(new MemberID(path));

    public IMember Lookup(AccessPath accessPath) => this.DataView.Lookup(accessPath).Member;

    public IDictionary<string, Value> Data => this.StartValues;

    public bool IsValidMember(IMember member) => member.IsChangeable(MemberProperty.Value);

    public void RemovePath(string path) => this.RemoveValue(path);

    /// <summary>
    /// Only removes a value stored under the old path; newPath is not used here, so the value is
    /// not carried over to the new ID.
    /// </summary>
    void IAddOnDataContainer.ReplaceMemberID(IMember m, string oldPath, string newPath)
    {
      Value existingValue;
      if (!this.Data.TryGetValue(oldPath, out existingValue))
        return;
      this.RemoveValue(oldPath);
    }

    void IAddOnDataContainer.ReplaceMemberIDWithIndices(IMember m, string oldPath, string newPath)
    {
      Value existingValue;
      if (!this.Data.TryGetValue(oldPath, out existingValue))
        return;
      this.RemoveValue(oldPath);
    }

    public string GetStartingPathWithoutIndices(string path) => AddOnDataSupport.GetStartingPathWithoutIndices(path);

    public IRemappingDataContainer CreateRemappingContainer() => (IRemappingDataContainer) new RemappingDataContainer<Value>((IAddOnDataContainer<Value>) this);

    /// <summary>
    /// Returns the value part manager currently held by the storage manager, which need not be this
    /// instance.
    /// </summary>
    public IAddOnDataContainer<Value> GetCurrentContainer() => (IAddOnDataContainer<Value>) this.m_StorageManager.ValuePartManager;

    public IDisposable DisableEventing() => this.TemporarilyDisableEventing();

    /// <summary>
    /// A null Value passes a null string, which SetValue(IMember, string) accepts even for members
    /// that are not changeable.
    /// </summary>
    public void SetData(IMember member, Value data) => this.SetValue(member, data?.DisplayText);

    /// <summary>
    /// Set during init-info processing when initializers are left over or a repeat factor cannot be
    /// resolved. SetValue(IMember, IInitInfo) clears it before it starts and reports it when done.
    /// </summary>
    private bool IsWarning { get; set; }

    /// <summary>
    /// Returns null on success or the warning id when processing left the warning set. A member
    /// without indices may sit inside an array, as in a field of an array of structs. Such a member
    /// is located through its outermost array ancestor, and the chain is applied to each matching
    /// member below that ancestor instead of only to the member passed in.
    /// </summary>
    public string SetValue(IMember member, IInitInfo initInfo)
    {
      if (member == null)
        throw new ArgumentNullException(nameof (member));
      this.IsWarning = false;
      if (!member.MemberID.HasIndices)
      {
        IMember member1 = this.FindParentArray(member);
        if (member1 != null)
        {
          this.SetValueToChildrenWithIdPath(member1, member, initInfo);
          return !this.IsWarning ? (string) null : "BL_PARSE_1171";
        }
      }
      this.ProcessInitInfo(member, initInfo);
      return !this.IsWarning ? (string) null : "BL_PARSE_1171";
    }

    /// <summary>
    /// Dispatches on the initializer and the member shape. Struct or array sub-chains go to
    /// ProcessSubChainValues. A flat entry for a structured or array member is spread over its
    /// children or elements in order. An elementary member takes the entry directly. Entries still
    /// queued afterwards mean there were more initializers than slots, which sets the warning.
    /// </summary>
    private void ProcessInitInfo(IMember member, IInitInfo initInfo)
    {
      if (initInfo.SubChainType == InitInfoSubChainType.ArrayValue || initInfo.SubChainType == InitInfoSubChainType.StructValue)
      {
        this.ProcessSubChainValues(member, initInfo);
      }
      else
      {
        if (this.IsStructured(member))
        {
          Queue<IInitInfo> queueNextInitInfo = new Queue<IInitInfo>();
          this.ProcessStructValues(member, initInfo, queueNextInitInfo);
          if (queueNextInitInfo.Count != 0)
            this.IsWarning = true;
        }
        else
        {
          ITypeData typeData = member.TypeData;
          if (typeData.IsArray)
          {
            Queue<IInitInfo> queueNextInitInfo1 = new Queue<IInitInfo>();
            this.ProcessArrayValues(member, initInfo, queueNextInitInfo1);
            if (queueNextInitInfo1.Count != 0)
              this.IsWarning = true;
          }
          else
            this.SetValueInternal(member, initInfo);
        }
      }
    }

    /// <summary>
    /// The nested entries of a struct or array initializer sit in its SubChain. They are flattened
    /// into a fresh queue here, and any entry left over sets the warning.
    /// </summary>
    private void ProcessSubChainValues(IMember member, IInitInfo initInfo)
    {
      Queue<IInitInfo> queueNextInitInfo = new Queue<IInitInfo>();
      switch (initInfo.SubChainType)
      {
        case InitInfoSubChainType.StructValue:
          this.ProcessStructValues(member, initInfo.SubChain, queueNextInitInfo);
          break;
        case InitInfoSubChainType.ArrayValue:
          this.ProcessArrayValues(member, initInfo.SubChain, queueNextInitInfo);
          break;
      }
      if (queueNextInitInfo.Count == 0)
        return;
      this.IsWarning = true;
    }

    /// <summary>
    /// A null initInfo means the caller shares its queue, so the children consume the next entries
    /// of the enclosing flat list. A non-structured member reached with null loses its stored
    /// value.
    /// </summary>
    private void ProcessStructValues(IMember member, IInitInfo initInfo, Queue<IInitInfo> queueNextInitInfo)
    {
      if (!this.IsStructured(member))
      {
        if (initInfo == null)
          this.RemoveValue(member.MemberID.ToString());
        return;
      }
      this.NextInitInfo(initInfo, queueNextInitInfo);
      this.SetValueToChildren(member, queueNextInitInfo);
    }

    /// <summary>
    /// An array that already has indices and children consumes the queue through
    /// SetValueToChildren. Otherwise each element ID of the array is enumerated and looked up in
    /// the data view. Only IDs whose id path equals the array's own are used, and filling stops
    /// when the queue is empty or an element is not found.
    /// </summary>
    private void ProcessArrayValues(IMember member, IInitInfo initInfo, Queue<IInitInfo> queueNextInitInfo)
    {
      if (!member.TypeData.IsArray)
        return;
      this.NextInitInfo(initInfo, queueNextInitInfo);
      if (member.Children != null && member.MemberID.HasIndices)
      {
        this.SetValueToChildren(member, queueNextInitInfo);
      }
      else
      {
        ArrayElementEnumeratorID elementEnumeratorId = new ArrayElementEnumeratorID(member);
        foreach (MemberID id in elementEnumeratorId.AllMemberIDs())
        {
          if (!id.EqualsIdPath(member.MemberID))
            continue;
          if (queueNextInitInfo.Count == 0)
            break;
          IMember member1 = this.DataView.Find(id);
          if (member1 == null)
            break;
          this.ProcessNextInitInfo(member1, queueNextInitInfo);
        }
      }
    }

    /// <summary>
    /// Walks up through the parents and keeps overwriting the result whenever a parent is an array,
    /// so the outermost array ancestor wins. That ancestor is then resolved in this manager's data
    /// view, which gives the indexed form of the member.
    /// </summary>
    private IMember FindParentArray(IMember member)
    {
      IMemberContainer memberContainer = (IMemberContainer) null;
      for (; member != null; member = member.Parent as IMember)
      {
        if (member.Parent.TypeData.IsArray)
          memberContainer = member.Parent;
      }
      return memberContainer == null ? (IMember) null : this.DataView.Find(memberContainer.MemberID);
    }

    /// <summary>
    /// Searches depth first. In each branch the first child whose id path equals the member's takes
    /// a fresh copy of the chain, and the loop then leaves that level. Siblings of the branch that
    /// was searched are still visited, so for an array of structs the field in every element gets
    /// the same values.
    /// </summary>
    private void SetValueToChildrenWithIdPath(IMember parent, IMember member, IInitInfo initInfo)
    {
      if (parent.Children == null)
        return;
      foreach (IMember child in (IEnumerable<IMember>) parent.Children)
      {
        if (child.MemberID.EqualsIdPath(member.MemberID))
        {
          Queue<IInitInfo> queueNextInitInfo = new Queue<IInitInfo>();
          this.NextInitInfo(initInfo, queueNextInitInfo);
          this.ProcessNextInitInfo(child, queueNextInitInfo);
          if (queueNextInitInfo.Count != 0)
          {
            this.IsWarning = true;
            break;
          }
          break;
        }
        this.SetValueToChildrenWithIdPath(child, member, initInfo);
      }
    }

    /// <summary>
    /// Sections are passed through and their members filled from the same queue. A named entry is
    /// matched against the child name with double quotes removed. A child that does not match is
    /// skipped and the entry stays at the front, so a queue holding b:=5 passes over child a and
    /// sets b. An unnamed entry is consumed by position.
    /// </summary>
    private void SetValueToChildren(IMember member, Queue<IInitInfo> queueInitInfo)
    {
      foreach (IMember child in (IEnumerable<IMember>) member)
      {
        if (child.IsSection)
        {
          this.SetValueToChildren(child, queueInitInfo);
        }
        else
        {
          if (queueInitInfo.Count == 0)
            break;
          IInitInfo initInfo = queueInitInfo.Peek();
          if (initInfo.StructMemberName != null)
          {
            if (child.Name == StringExtensions.RemoveDoubleQuotes(initInfo.StructMemberName))
            {
              initInfo = queueInitInfo.Dequeue();
              this.ProcessInitInfo(child, initInfo);
            }
          }
          else
            this.ProcessNextInitInfo(child, queueInitInfo);
        }
      }
    }

    /// <summary>
    /// A plain start value that meets an array or struct member is not consumed by that member. The
    /// aggregate is filled element by element from the same queue instead. For a struct {x :
    /// Array[0..1] of Int; y : Int} given (1, 2, 3), this yields x[0]=1, x[1]=2 and y=3. A
    /// sub-chain entry is dequeued and applied to the member as a whole.
    /// </summary>
    private void ProcessNextInitInfo(IMember member, Queue<IInitInfo> queueInitInfo)
    {
      InitInfoSubChainType subChainType = queueInitInfo.Peek().SubChainType;
      if (member.TypeData.IsArray && subChainType == InitInfoSubChainType.StartValue)
      {
        this.ProcessArrayValues(member, (IInitInfo) null, queueInitInfo);
      }
      else
      {
        if (this.IsStructured(member) && subChainType == InitInfoSubChainType.StartValue)
        {
          this.ProcessStructValues(member, (IInitInfo) null, queueInitInfo);
        }
        else
        {
          IInitInfo initInfo = queueInitInfo.Dequeue();
          if (initInfo.SubChainType != InitInfoSubChainType.StartValue)
            this.ProcessSubChainValues(member, initInfo);
          else
            this.SetValueInternal(member, initInfo);
        }
      }
    }

    /// <summary>
    /// Walks the Next links and expands repeated sequences in place. For 2(7, 8), 9 the queue
    /// becomes 7, 8, 7, 8, 9, and nested repeats expand recursively.
    /// </summary>
    private void NextInitInfo(IInitInfo initInfo, Queue<IInitInfo> queueInitInfo)
    {
      while (initInfo != null)
      {
        if (initInfo.SubChainType == InitInfoSubChainType.RepeatedSequence)
          this.ProcessRepeatSequence(initInfo, queueInitInfo);
        else
          queueInitInfo.Enqueue(initInfo);
        initInfo = initInfo.Next;
      }
    }

    private void ProcessRepeatSequence(IInitInfo initInfo, Queue<IInitInfo> queueInitInfo)
    {
      ushort repeatFactor = this.GetRepeatFactor(initInfo);
      for (ushort index = 0; index < repeatFactor; ++index)
        this.NextInitInfo(initInfo.SubChain, queueInitInfo);
    }

    /// <summary>
    /// A positive literal repeat count is used as it is. Otherwise a symbolic count is resolved
    /// through the ident factory. A name that is not a constant, a negative Sint or Int, or a value
    /// above ushort.MaxValue sets the warning and gives 0. A count of 0 makes the sequence add
    /// nothing to the queue.
    /// </summary>
    private ushort GetRepeatFactor(IInitInfo initInfo)
    {
      if (initInfo.Repeat > (ushort) 0)
        return initInfo.Repeat;
      if (initInfo.RepeatSymbolicConstantString != null)
      {
        using (IIdentManagerWrapper identManagerWrapper = this.Declaration.RegisterIdentManager())
        {
          if (!(identManagerWrapper.IdentFactory.CreateIdent(new CrossRefLocation?(), initInfo.RepeatSymbolicConstantString, OperandScope.StructureClient) is IConstant ident) || ident.ConstantValue.DataType == TypeClass.Sint && ident.ConstantValue.SIntValue < (sbyte) 0 || ident.ConstantValue.DataType == TypeClass.S7Int && ident.ConstantValue.S7IntVal < (short) 0 || ident.ConstantValue.Value64 > (ulong) ushort.MaxValue)
          {
            this.IsWarning = true;
            return 0;
          }
          return ident.ConstantValue.UIntVal;
        }
      }
      this.IsWarning = true;
      return 0;
    }

    /// <summary>
    /// DTL is left out even though it is structured, so a DTL member takes one literal instead of
    /// per-component entries. Multi-instances count as structured.
    /// </summary>
    private bool IsStructured(IMember member) => Utilities.IsStructured(member.TypeData) && member.TypeData.OperandType != TypeClass.Dtl || member.TypeData.IsMultiInstance;

    /// <summary>
    /// Members that cannot take a value are skipped without a warning. Outside user-defined type
    /// data these are members that are neither read-write nor in the Enum section. Members that are
    /// read-only for the user are skipped too, and so are components of a DTL that is not an array.
    /// </summary>
    private void SetValueInternal(IMember member, IInitInfo initInfo)
    {
      if (this.Declaration.BlockTypeFamily != BlockTypeFamily.UserDefinedTypeData && member.ParameterAccess != ParameterAccess.ReadWrite && member.Section != Section.Enum || member.IsUserReadOnly || member.Parent.TypeData.IsType(TypeClass.Dtl) && !member.Parent.TypeData.IsArray)
        return;
      // For AnyPointer members this literal is stored as "NULL", the same display form ParseValue
      // produces.
      if (member.TypeData.OperandType == TypeClass.AnyPointer && initInfo.ValueString == "P#0.0 VOID 0")
      {
        this.SetValue(member, "NULL");
      }
      else
      {
        NamedValueAccess namedValueAccess = initInfo.NamedValueAccess;
        // A default NamedValueAccess means no named value was used. Anything else stores a
        // named-value constant instead of parsing the text.
        if (!namedValueAccess.Equals(new NamedValueAccess()))
        {
          ValueParseResult namedValueUsage = this.CreateNamedValueUsage(member, initInfo, (ICompileMessage) null);
          if (!member.IsChangeable(MemberProperty.Value) && namedValueUsage.Value != null)
            return;
          this.SetError(member.MemberID, namedValueUsage.Error);
          this.InternalSetValue(member, namedValueUsage.Value, false);
        }
        else
        {
          // Retypes a Real literal as AnyReal for an AnyReal member when its format flags do not
          // already mark it AnyReal.
          if (member.TypeData.OperandType == TypeClass.AnyReal && initInfo.DataType == TypeClass.Real && (initInfo.ConstantFormatFlags & ConstantFormatFlags.AnyReal) == 0)
            initInfo.DataType = TypeClass.AnyReal;
          string str = initInfo.ValueString;
          // For a value starting with "#" and longer than three characters, double quotes are
          // removed from the rest, so #"Max" is stored as #Max.
          if (str != null && str.Length > 3 && str.StartsWith("#"))
            str = "#" + StringExtensions.RemoveDoubleQuotes(str.Substring(1, str.Length - 1));
          this.SetValue(member, str);
        }
      }
    }

    /// <summary>
    /// Created on first use with the typed-constant display strategy and cached afterwards.
    /// </summary>
    public IExternalTypeDisplayStringProvider ExternalTypeDisplayStringProvider => this.m_ExternalTypeDisplayStringProvider ?? (this.m_ExternalTypeDisplayStringProvider = this.Declaration.GetExternalTypeDisplayStringProvider(DisplayStringStrategies.DefaultValueAsTypedConstant));

    /// <summary>
    /// A part passed in counts as loaded, so StartValues does not look it up in the storage root.
    /// GetPart requires this route, or SetValuesPart, for instance DBs. For technological data
    /// blocks whose subtype starts with the given prefix, the value extension is fetched at once,
    /// so m_AllClientsSupportConstants reflects it before the first write.
    /// </summary>
    public ValuePartManager(IStorageManager storageManager, ValuesExtensionPart valuePart = null)
    {
      this.m_StorageManager = storageManager ?? throw new ArgumentNullException(nameof (storageManager));
      this.m_Declaration = storageManager.Declaration;
      this.m_ValuesPart = valuePart;
      if (this.m_ValuesPart != null)
        this.m_PartLoaded = true;
      this.m_AllClientsSupportConstants = true;
      if (this.m_Declaration.CoreObject.GetObjectType().IsTypeOf(TechnologicalDataBlockData.FullName))
      {
        if (((ICoreAttributes) this.m_Declaration.CoreObject.GetAttributeSet(typeof (ICoreAttributes))).Subtype.StartsWith("DB.TO.BMC.", StringComparison.InvariantCultureIgnoreCase))
        {
          IValueExtension valueExtension = this.ValueExtension;
        }
      }
    }

    /// <summary>
    /// The first call fetches the extension and, when one exists, narrows
    /// m_AllClientsSupportConstants. Later calls return the cached result, null included.
    /// </summary>
    private IValueExtension ValueExtension
    {
      get
      {
        if (!this.m_ValueExtensionRetrieved)
        {
          this.m_ValueExtensionRetrieved = true;
          this.m_ValueExtension = this.Declaration.GetExtensionManager().GetValueExtension();
          if (this.m_ValueExtension != null)
            this.m_AllClientsSupportConstants = (this.m_ValueExtension.SupportedOperations & ValueExtensionOperations.SetConstants) != 0;
        }
        return this.m_ValueExtension;
      }
    }

    /// <summary>
    /// The member needs the global flag set and, when an extension exists, its per-member consent.
    /// </summary>
    private bool ClientSupportsConstants(IMember member) => this.m_AllClientsSupportConstants && (this.ValueExtension == null || this.ValueExtension.MemberSupportsConstant(member));

    /// <summary>
    /// While CreateSysLib is active, only members referencing a named value type may hold
    /// constants. Enum section members and members rejected by the client may not.
    /// </summary>
    private bool MemberSupportsConstants(IMember member)
    {
      if (member == null)
        throw new ArgumentNullException(nameof (member));
      if (BlockInterfaceContext.IsCreateSysLibActive && !member.TypeData.ReferencesNamedValueType)
        return false;
      if (member.Section == Section.Enum || !this.ClientSupportsConstants(member))
        return false;
      return true;
    }

    public IDeclaration Declaration => this.m_Declaration;

    /// <summary>
    /// Tries GetPart only while not loaded. If the storage root is missing, the flag stays false
    /// and the next read tries again. Without a part the shared empty dictionary is returned.
    /// </summary>
    private IDictionary<string, Value> StartValues
    {
      get
      {
        if (!this.m_PartLoaded)
          this.GetPart();
        return this.m_ValuesPart == null ? (IDictionary<string, Value>) this.m_EmptyValues : this.m_ValuesPart.StartValues;
      }
    }

    private IMemberDataView DataView
    {
      get
      {
        if (this.m_DataView == null)
        {
          // Versioning checks stay enabled on this cached view.
          this.m_DataView = Utilities.CreateDataView(this.Declaration, ViewElements.Complete);
          this.m_DataView.DisableVersioningChecks = false;
        }
        return this.m_DataView;
      }
    }

    public bool EventsEnabled
    {
      get => this.m_EventsEnabled;
      set => this.m_EventsEnabled = value;
    }

    /// <summary>
    /// A nested call while eventing is already off returns a no-op disposable. Only the outermost
    /// disposable turns eventing back on, so an inner scope cannot re-enable it early.
    /// </summary>
    public IDisposable TemporarilyDisableEventing()
    {
      if (!this.EventsEnabled)
        return OnDispose.DoNothing();
      this.EventsEnabled = false;
      return OnDispose.Invoke((Action) (() => this.EventsEnabled = true));
    }

    /// <summary>
    /// Reads in layers chosen by the bits of source: bit 1 reads own start values, bit 2 values
    /// from other extension parts, bit 4 type defaults. Indexed members with no own entry can still
    /// get a character of their string parent or an element of a bulk value. DTL components are
    /// derived from the parent DTL before bit 2 is checked. Null is returned when no enabled layer
    /// yields a value.
    /// </summary>
    public Value GetValue(IMember member, ValueSource source, bool? canHaveValue = null)
    {
      string path = ValuePartManager.GetPath(member);
      if (((int) source & 1) != 0)
      {
        Value memberValue;
        if (this.StartValues.TryGetValue(path, out memberValue))
        {
          // For know-how protected declarations, a local-scope value is replaced by a plain
          // literal of its string value, so the stored value object itself is not handed out.
          if (memberValue.HasLocalScope && this.Declaration.IsKnowHowProtected)
            memberValue = new LiteralValue(memberValue.GetStringValue(), 0U);
          return memberValue;
        }
        if (member.MemberID.HasIndices)
        {
          if (member.Parent.TypeData.IsAnyString && this.GetCharValue(member, out memberValue) || this.TryGetBulkValue(member, out memberValue))
            return memberValue;
        }
      }
      ITypeData typeData = member.Parent.TypeData;
      if (typeData.IsType(TypeClass.Dtl) && !typeData.IsArray)
        return this.GetDTLValue(member, source);
      if (((int) source & 2) != 0)
      {
        Value stringValue = this.GetOriginalValue(path).Item2;
        if (stringValue != null)
          return stringValue;
      }
      if (((int) source & 4) != 0)
      {
        // canHaveValue is computed only when the caller did not supply it.
        if (!canHaveValue.HasValue)
          canHaveValue = member.CanHaveValue();
        if (canHaveValue.Value)
        {
          if (((ITypeDataPrivate) member.TypeData).ReferencesNamedValueType)
          {
            Value namedValueTypeDefault = this.GetNamedValueTypeDefault(member);
            if (namedValueTypeDefault != null)
              return namedValueTypeDefault;
          }
          return (Value) new LiteralValue(((ITypeDataPrivate) member.TypeData).TypeDefaultValue, 0U);
        }
      }
      return (Value) null;
    }

    /// <summary>
    /// The named value type instance of the member's line decides the default. A named default
    /// becomes a NamedValue constant, any other symbolic default becomes an Undef constant, and a
    /// numeric-only default becomes a literal. With no instance or an empty default the result is
    /// null.
    /// </summary>
    private Value GetNamedValueTypeDefault(IMember member)
    {
      IXmlPartLine line = Utilities.GetLine(member);
      INamedValueTypeManager namedValueTypeManager = line.ContainingPart.NamedValueTypeManager;
      INamedValueTypeInstance namedValueTypeInstance = namedValueTypeManager.GetNamedValueTypeInstance(line.MemberID);
      if (namedValueTypeInstance == null)
        return (Value) null;
      DefaultValueInfo defaultValue = namedValueTypeInstance.DefaultValue;
      if (defaultValue.IsNamedValue)
        return (Value) new InheritedConstant(defaultValue.SymbolicValue, namedValueTypeInstance.IdentRefId, defaultValue.NumericValue, 0U, ConstantKind.NamedValue);
      if (!string.IsNullOrEmpty(defaultValue.SymbolicValue))
        return (Value) new InheritedConstant(defaultValue.SymbolicValue, namedValueTypeInstance.IdentRefId, defaultValue.NumericValue, 0U, ConstantKind.Undef);
      return !string.IsNullOrEmpty(defaultValue.NumericValue) ? (Value) new LiteralValue(defaultValue.NumericValue, 0U) : (Value) null;
    }

    /// <summary>
    /// Uses the last index as a zero-based position in the parent's stored string. For "ABC", index
    /// 2 gives "C" and index 3 gives null. Once the parent has a value the method returns true even
    /// when the result is null, so GetValue does not try a bulk lookup.
    /// </summary>
    private bool GetCharValue(IMember member, out Value value)
    {
      if (!this.StartValues.TryGetValue(member.Parent.MemberID.ToString(), out value))
        return false;
      int[] lastIndex = member.MemberID.LastIndex;
      int index = lastIndex[lastIndex.Length - 1];
      string stringValue = value.GetStringValue();
      value = index < stringValue.Length ? (Value) new LiteralValue(stringValue[index].ToString(), 0U) : (Value) null;
      return true;
    }

    /// <summary>
    /// Reads the parent DTL value with the same source bits. When that is null and defaults are
    /// allowed, a fixed base literal is parsed instead. The component is then picked by member
    /// name, and an unknown name gives null.
    /// </summary>
    private Value GetDTLValue(IMember memberInsideDTL, ValueSource source)
    {
      if (!(memberInsideDTL.Parent is IMember parent))
        return (Value) null;
      Value dtlValue = GetValue(parent, source);
      if (dtlValue == null && ((int) source & 4) == 0)
        return (Value) null;
      IInitInfo initInfo = ValueUtilities.InitValue(this.Declaration, dtlValue?.ToString() ?? "DTL#1970-01-01-00:00:00", TypeClass.Dtl);
      if (initInfo == null || initInfo.DataType != TypeClass.Dtl)
        return (Value) null;
      uint uintVal;
      switch (memberInsideDTL.Name)
      {
        case "YEAR":
          uintVal = initInfo.DateAndLTimeVal.year;
          break;
        case "MONTH":
          uintVal = initInfo.DateAndLTimeVal.month;
          break;
        case "DAY":
          uintVal = initInfo.DateAndLTimeVal.day;
          break;
        case "WEEKDAY":
          uintVal = initInfo.DateAndLTimeVal.weekday;
          break;
        case "HOUR":
          uintVal = initInfo.DateAndLTimeVal.hours;
          break;
        case "MINUTE":
          uintVal = initInfo.DateAndLTimeVal.minutes;
          break;
        case "SECOND":
          uintVal = initInfo.DateAndLTimeVal.seconds;
          break;
        case "NANOSECOND":
          uintVal = initInfo.DateAndLTimeVal.nanoseconds;
          break;
        default:
          return (Value) null;
      }
      return (Value) new LiteralValue(uintVal.ToString(), 0U);
    }

    /// <summary>
    /// Only a single index is handled. It is turned into a zero-based offset into the parent's bulk
    /// value: for Array[1..10], element [3] reads offset 2. The parent must hold a bulk value under
    /// its own path.
    /// </summary>
    private bool TryGetBulkValue(IMember member, out Value value)
    {
      int[] indexNoClone = member.MemberID.LastIndexNoClone;
      if (indexNoClone != null && indexNoClone.Length == 1)
      {
        IMember element = (IMember) member.Parent;
        IBulkValueAccess bulkValueAccess = BulkValueAccessFactory.Create(element);
        if (bulkValueAccess != null)
        {
          Value elementValue;
          if (this.StartValues.TryGetValue(ValuePartManager.GetPath(element.MemberID), out elementValue) && elementValue.IsBulkValue)
          {
            int lowerBound = element.TypeData.ArrayDimensions[0].LowerBound;
            int index = indexNoClone[0];
            value = bulkValueAccess.GetElement(index - lowerBound);
            return true;
          }
        }
      }
      value = (Value) null;
      return false;
    }

    /// <summary>
    /// Reads only the own start values, with no fallback to other parts or defaults.
    /// </summary>
    public Value GetOwnValueOnly(MemberID memberID)
    {
      string path = ValuePartManager.GetPath(memberID);
      Value ownValue;
      this.StartValues.TryGetValue(path, out ownValue);
      return ownValue;
    }

    /// <summary>
    /// Iterates over the extension parts reachable from the root and skips this manager's own part.
    /// The callback returns true once a part yields a value, and that part's root is returned with
    /// it. Both results are null when no other part has the path.
    /// </summary>
    private (IXmlPartRoot rootPart, Value value) GetOriginalValue(
      string storagePath)
    {
      Value value = (Value) null;
      IXmlPartRoot rootPart = (IXmlPartRoot) null;
      ValuesExtensionPart ownValuePart = this.GetPart();
      this.m_StorageManager.Root.IterateExtensionParts<ValuesExtensionPartBase>(ref storagePath, (Func<ValuesExtensionPartBase, string, bool>) ((extensionPart, aStoragePath) =>
      {
        if ((object) ownValuePart == extensionPart)
          return false;
        value = extensionPart.GetValue(aStoragePath);
        rootPart = extensionPart.StorageRootPart;
        return value != null;
      }), true);
      return (rootPart, value);
    }

    public string SetValue(MemberID id, string value) => this.SetValue(this.DataView.Find(id), value);

    /// <summary>
    /// A null member gives null. A member that is not changeable ignores a non-null value, while a
    /// null value still goes through so the entry can be cleared. The extension may rewrite the
    /// text for the current context, and invalid characters are removed before parsing. Enum
    /// section members update only load-relevant timestamps. The result is null, the feedback
    /// message id, or an empty string for an error without an id.
    /// </summary>
    public string SetValue(IMember member, string value)
    {
      if (BlockInterfaceContext.IsCreateSysLibActive)
        throw new InvalidOperationException("SetValue() must not be called during CreateSysLib. Use SetLibValue() instead.");
      if (member == null)
        return (string) null;
      if (!member.IsChangeable(MemberProperty.Value) && value != null)
        return (string) null;
      this.ValueExtension?.SetValue(member, ref value, this.m_Context);
      value = StringExtensions.RemoveInvalidCharacters(value, true);
      ValuePartManager.ValueParseResult valueParseResult = this.ParseValue(member, value);
      // An empty value means clearing, so no error is recorded for it whatever the parse reported.
      ICompileMessage error = value.IsEmpty() ? (ICompileMessage) null : valueParseResult.Error;
      this.SetError(member.MemberID, error);
      this.InternalSetValue(member, valueParseResult.Value, member.Section == Section.Enum);
      return error == null ? (string) null : error.FeedbackMessageId ?? string.Empty;
    }

    /// <summary>
    /// Returns a disposable that restores the previous context, so nested scopes unwind correctly.
    /// </summary>
    public IDisposable SetContext(SetValueContext context)
    {
      SetValueContext oldContext = this.m_Context;
      this.m_Context = context;
      return OnDispose.Invoke((Action) (() => this.m_Context = oldContext));
    }

    /// <summary>
    /// Dispatches on the runtime type. An IInitInfo returns true only when no warning was reported.
    /// A Value is written as its display text when the member is changeable. A byte array is
    /// written as a bulk value only for Byte, Word or Dword members whose bulk value may change.
    /// ushort and uint arrays need a bulk accessor of that element type. Anything else throws or
    /// returns false, depending on throwIfNotSupported.
    /// </summary>
    public bool SetValue(IMember member, object value, bool throwIfNotSupported)
    {
      switch (value)
      {
        case IInitInfo initInfo:
          return this.SetValue(member, initInfo) == null;
        case Value _ when member.IsChangeable(MemberProperty.Value):
          this.SetValue(member, ((Value) value).DisplayText);
          return true;
        case byte[] numArray1 when member.IsChangeable(MemberProperty.ArrayBulkValue) && (member.TypeData.OperandType == TypeClass.Byte || member.TypeData.OperandType == TypeClass.Word || member.TypeData.OperandType == TypeClass.Dword):
          this.SetBulkValue(member.MemberID, numArray1, member.TypeData.OperandType);
          return true;
        case ushort[] numArray2 when ValuePartManager.SetBulkValue<ushort>(member, numArray2):
          return true;
        case uint[] numArray3 when ValuePartManager.SetBulkValue<uint>(member, numArray3):
          return true;
        case null:
        case string _:
          this.SetValue(member, (string) value);
          return true;
      }
      if (throwIfNotSupported)
        throw new NotSupportedException("Cannot set value of type " + value.GetType().Name + " on member " + member?.ToString());
      return false;
    }

    /// <summary>
    /// Fails when the accessor created for the member is not typed for T, so a ushort array sent to
    /// a uint-typed bulk accessor is rejected.
    /// </summary>
    private static bool SetBulkValue<T>(IMember member, T[] values)
    {
      if (!(BulkValueAccessFactory.Create(member) is IBulkValue<T> bulkValue))
        return false;
      bulkValue.FillValues(values);
      return true;
    }

    /// <summary>
    /// Does nothing in the structural view context. Indices are stripped so the values of every
    /// element of the member match.
    /// </summary>
    public bool AdaptValues(IMemberPrivate member, ITypeDataPrivate oldType)
    {
      if (GlobalContext.CurrentContext == OperationContext.StructuralView)
        return false;
      MemberID memberId = member.MemberID;
      if (memberId.HasIndices)
        memberId = memberId.OnlyIdPath();
      ITypeData typeDataPrivate = member.TypeDataPrivate;
      return this.AdaptValues(oldType, typeDataPrivate, memberId);
    }

    /// <summary>
    /// When only the dimensions changed, values are adapted per index. Otherwise the deleted
    /// counter is set if array-ness flips or, when no update is pending, if the element count
    /// shrinks (10 to 8 sets it, 8 to 10 does not). Values of elementary types that stay elementary
    /// are reparsed under the new type when the member is still changeable, and every other value
    /// is removed. Returns false when nothing was stored for the member.
    /// </summary>
    public bool AdaptValues(
      ITypeDataPrivate oldType,
      ITypeData newType,
      MemberID memberId)
    {
      if (ValuePartManager.DimensionsOnlyChanged(oldType, newType))
      {
        this.AdaptValuesDimensionChange(memberId.IdPathArray, oldType, newType);
        this.Declaration.StorageManager.SetDeletedCounter();
        return true;
      }
      IStorageManager storageManager = this.Declaration.StorageManager;
      if (oldType.IsArray != newType.IsArray)
        storageManager.SetDeletedCounter();
      else if (!storageManager.UpdateDeletedCounter)
      {
        uint oldElementCount = TypeDataUtilities.ElementCount((IEnumerable<IDimension>) oldType.ArrayDimensions, false);
        uint newElementCount = TypeDataUtilities.ElementCount((IEnumerable<IDimension>) newType.ArrayDimensions, false);
        if (newElementCount < oldElementCount)
          storageManager.SetDeletedCounter();
      }
      IDictionary<string, Value> byMatchingIdPath = this.GetValuesByMatchingIdPath(memberId);
      if (byMatchingIdPath == null || byMatchingIdPath.Count <= 0)
        return false;
      if (oldType.IsArray == newType.IsArray && TypeDataUtilities.IsElementary((ITypeData) oldType) && TypeDataUtilities.IsElementary(newType))
      {
        // The dictionary is a copy made by GetValuesByMatchingIdPath, so removing entries from the
        // part while iterating is allowed.
        foreach (string key in (IEnumerable<string>) byMatchingIdPath.Keys)
        {
          IMember member = this.DataView.Find(ValuePartManager.ToMemberId(key));
          if (member != null && member.IsChangeable(MemberProperty.Value))
            this.AdaptValue(key, member);
          else
            this.RemoveValue(key);
        }
      }
      else
      {
        foreach (string key in (IEnumerable<string>) byMatchingIdPath.Keys)
          this.RemoveValue(key);
      }
      return true;
    }

    /// <summary>
    /// A change in the number of dimensions drops all values. With the same number, bulk values are
    /// split into per-element values first and the set is re-read. Widened bounds keep everything.
    /// Otherwise a value whose index at this array's depth falls outside the new bounds is removed:
    /// going from [0..9] to [0..4] drops [7] and keeps [3].
    /// </summary>
    private void AdaptValuesDimensionChange(
      uint[] idPath,
      ITypeData oldType,
      ITypeData newType)
    {
      IDimension[] arrayDimensions1 = oldType.ArrayDimensions;
      IDimension[] arrayDimensions2 = newType.ArrayDimensions;
      IDictionary<string, Value> byMatchingIdPath = this.GetValuesByMatchingIdPath(new MemberID(idPath), true);
      if (byMatchingIdPath == null || byMatchingIdPath.Count == 0)
        return;
      if (arrayDimensions1.Length != arrayDimensions2.Length)
      {
        foreach (string key in (IEnumerable<string>) byMatchingIdPath.Keys)
          this.RemoveValue(key);
      }
      else
      {
        if (this.SplitBulkValuesOnDimensionChange(idPath, oldType, newType, byMatchingIdPath))
          byMatchingIdPath = this.GetValuesByMatchingIdPath(new MemberID(idPath), true);
        if (ValuePartManager.DimensionsWidened(arrayDimensions1, arrayDimensions2))
          return;
        foreach (string key in (IEnumerable<string>) byMatchingIdPath.Keys)
        {
          int[] index = ValuePartManager.ToMemberId(key).IndicesArray[idPath.Length - 1];
          if (ValuePartManager.IndexOutOfBound(index, arrayDimensions2))
            this.RemoveValue(key);
        }
      }
    }

    /// <summary>
    /// Both types must be arrays with the same operand type and string length. Elementary or
    /// plain-struct pairs count as a dimension-only change. Other element types also count when
    /// both refer to the same external type object.
    /// </summary>
    private static bool DimensionsOnlyChanged(ITypeData oldType, ITypeData newType)
    {
      if (!oldType.IsArray || !newType.IsArray || oldType.OperandType != newType.OperandType || oldType.MaxStringLength != newType.MaxStringLength)
        return false;
      if ((!TypeDataUtilities.IsElementary(oldType) || !TypeDataUtilities.IsElementary(newType)) && (!TypeDataUtilities.IsPlainStruct(oldType) || !TypeDataUtilities.IsPlainStruct(newType)))
        return (object) oldType.GetExternalType() == (object) newType.GetExternalType();
      return true;
    }

    /// <summary>
    /// True only when every new range contains the old one. Old [2..5] against new [0..9] gives
    /// true, and against new [3..9] gives false.
    /// </summary>
    private static bool DimensionsWidened(
      IDimension[] oldDims,
      IDimension[] newDims)
    {
      if (oldDims.Length != newDims.Length)
        return false;
      for (int index = 0; index < oldDims.Length; ++index)
      {
        if (oldDims[index].LowerBound < newDims[index].LowerBound || newDims[index].UpperBound < oldDims[index].UpperBound)
          return false;
      }
      return true;
    }

    /// <summary>
    /// A rank mismatch counts as in bounds, so such values are kept here.
    /// </summary>
    private static bool IndexOutOfBound(int[] index, IDimension[] dims)
    {
      if (index.Length != dims.Length)
        return false;
      for (int index1 = 0; index1 < dims.Length; ++index1)
      {
        if (index[index1] < dims[index1].LowerBound || dims[index1].UpperBound < index[index1])
          return true;
      }
      return false;
    }

    /// <summary>
    /// Reparses the stored display text against the member's current type and writes the result
    /// under the same path, recording the new error or clearing the old one.
    /// </summary>
    private void AdaptValue(string valuePath, IMember member)
    {
      string displayText = this.StartValues[valuePath].DisplayText;
      ValuePartManager.ValueParseResult valueParseResult = this.ParseValue(member, displayText);
      this.SetError(member.MemberID, valueParseResult.Error);
      this.InternalSetValue(member.MemberID, valuePath, valueParseResult.Value);
    }

    /// <summary>
    /// Adopts the part restored by undo or redo without raising events.
    /// </summary>
    public void OnUndoRedo(ValuesExtensionPart newValuePart)
    {
      this.m_ValuesPart = newValuePart;
      this.m_PartLoaded = true;
    }

    /// <summary>
    /// Without defaults, a read-only wrapper over the live start values is returned. With defaults,
    /// values from external type sub-parts are gathered first, and own start values then overwrite
    /// entries with the same path.
    /// </summary>
    public IDictionary<string, Value> GetAllValues(bool includeDefaultValues)
    {
      IDictionary<string, Value> values = (IDictionary<string, Value>) null;
      if (includeDefaultValues)
        this.GetAllOriginalValues(this.m_StorageManager.Root, ref values, (string) null, true);
      if (values == null)
        return (IDictionary<string, Value>) new ReadOnlyDictionary<string, Value>(this.StartValues);
      foreach (KeyValuePair<string, Value> startValue in (IEnumerable<KeyValuePair<string, Value>>) this.StartValues)
        values[startValue.Key] = startValue.Value;
      return values;
    }

    /// <summary>
    /// Recurses into each external type sub-part whose first usage lies outside no-copy sections. A
    /// single usage that is not part of an array keeps the combined path prefix. In other cases the
    /// sub-part values are gathered without a prefix and copied under every array element path of
    /// every usage, so one sub-part value can appear many times. Values of this root's own part
    /// come last, prefixed with the path and ":".
    /// </summary>
    private void GetAllOriginalValues(
      IXmlPartRoot rootPart,
      ref IDictionary<string, Value> values,
      string pathPrefix,
      bool usePrefix)
    {
      IExternalTypeInstanceManager instanceManager = rootPart.ExternalTypeInstanceManager;
      if (instanceManager == null)
        return;
      IDeclaration declaration = this.Declaration;
      foreach (IExternalType externalType in (IEnumerable<IExternalType>) instanceManager.ExternalTypes)
      {
        Usage usage = (Usage) externalType.Usages[0];
        if (!Utilities.InsideNoCopySection(usage.Section))
        {
          if (externalType.SubPart is IXmlPartRoot subPart)
          {
            string path = usage.Path;
            string pathPrefix1 = Utilities.CombinePath(pathPrefix, path);
            if (usePrefix && externalType.Usages.Count == 1 && (path == "49" || !new ArrayElementEnumerator(declaration, pathPrefix, usage.Path, true).IsPartOfArray()))
            {
              this.GetAllOriginalValues(subPart, ref values, pathPrefix1, true);
            }
            else
            {
              IDictionary<string, Value> values1 = (IDictionary<string, Value>) null;
              this.GetAllOriginalValues(subPart, ref values1, pathPrefix1, false);
              if (values1 != null)
              {
                if (values == null)
                  values = (IDictionary<string, Value>) new PEDictionary<string, Value>();
                foreach (Usage usage1 in (IEnumerable<Usage>) externalType.Usages)
                {
                  if (!Utilities.InsideNoCopySection(usage1.Section))
                  {
                    foreach (string str in new ArrayElementEnumerator(declaration, pathPrefix, usage1.Path, usePrefix).AllPaths(string.Empty))
                    {
                      foreach (KeyValuePair<string, Value> keyValuePair in (IEnumerable<KeyValuePair<string, Value>>) values1)
                        values[str + keyValuePair.Key] = keyValuePair.Value;
                    }
                  }
                }
              }
            }
          }
        }
      }
      ValuesExtensionPartBase extensionPart = rootPart.GetExtensionPart<ValuesExtensionPartBase>(false);
      if (extensionPart == null || extensionPart.Count == 0)
        return;
      // Without a prefix, keys stay relative, so the caller can prepend each element path.
      string pathPrefix2 = usePrefix && pathPrefix != null ? pathPrefix + ":" : (string) null;
      extensionPart.GetAllValuesFromPart(ref values, pathPrefix2);
    }

    /// <summary>
    /// Eventing is off only for this write. The value is still stored and timestamps are still
    /// updated.
    /// </summary>
    public void SetBulkValue(MemberID memberId, byte[] bulkValue, TypeClass opType)
    {
      using (this.TemporarilyDisableEventing())
        this.InternalSetValue(memberId, ValuePartManager.GetPath(memberId), (Value) new BulkValue(bulkValue, opType, 0U));
    }

    /// <summary>
    /// Expects a stored value at the path, because the dictionary indexer throws otherwise.
    /// Timestamps are updated, the value is revalidated and a change event is raised even while
    /// eventing is off.
    /// </summary>
    public void OnStartValueIdentChange(string path, bool updateCodeModified)
    {
      this.UpdateTimestamps(this.StartValues[path].HasLocalScope, updateCodeModified);
      MemberID memberId = ValuePartManager.ToMemberId(path);
      this.UpdateErrorState(path, memberId);
      this.RaiseChangedEvent(new ChangedEventArgsEx(this.Declaration, memberId, MemberProperty.Value, EventCause.General));
    }

    /// <summary>
    /// Reruns ConvertValue without update, so only the recorded error changes and the stored value
    /// stays as it is.
    /// </summary>
    private void UpdateErrorState(string path, MemberID memberId)
    {
      Value startValue;
      if (!this.StartValues.TryGetValue(path, out startValue))
        return;
      IMember member = this.DataView.Find(memberId);
      if (member == null)
        return;
      ICompileMessage error;
      this.ConvertValue(member, startValue, out error);
      this.SetError(memberId, error);
    }

    /// <summary>
    /// Always marks Declaration. Layout is added for local-scope values and for non-DB
    /// declarations, and LogicData for a DB when the code counts as modified. Classic PLCs then add
    /// LogicData or remove the BlockLogic bits, depending on updateCodeModified. A global value in
    /// a non-classic DB with no code change marks only Declaration.
    /// </summary>
    private void UpdateTimestamps(bool localScope, bool updateCodeModified)
    {
      Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps setTimeStamps = Timestamps.Declaration;
      if (localScope)
        setTimeStamps |= Timestamps.Layout;
      else if (!this.Declaration.IsDB)
        setTimeStamps |= Timestamps.Layout;
      else if (updateCodeModified)
        setTimeStamps |= Timestamps.LogicData;
      if (this.Declaration.IsClassicPLC)
        setTimeStamps = !updateCodeModified ? setTimeStamps & ~Timestamps.BlockLogic : setTimeStamps | Timestamps.LogicData;
      this.m_StorageManager.UpdateTimeStamps(setTimeStamps);
    }

    public IDictionary<string, Value> GetValuesByMatchingIdPath(MemberID mid, bool includeChildren = true) => this.GetValuesByMatchingIdPath(ValuePartManager.GetPath(mid), includeChildren);

    /// <summary>
    /// Builds a new dictionary instead of a filtered view, so callers can remove or rewrite entries
    /// while they iterate.
    /// </summary>
    private IDictionary<string, Value> GetValuesByMatchingIdPath(
      string idPath,
      bool includeChildren)
    {
      PEDictionary<string, Value> valuesByMatchingIdPath = new PEDictionary<string, Value>();
      foreach (KeyValuePair<string, Value> startValue in (IEnumerable<KeyValuePair<string, Value>>) this.StartValues)
      {
        if (ValuePartManager.IdPathsMatch(idPath, startValue.Key, includeChildren))
          valuesByMatchingIdPath.Add(startValue.Key, startValue.Value);
      }
      return (IDictionary<string, Value>) valuesByMatchingIdPath;
    }

    /// <summary>
    /// Compares paths without indices. An equal path matches, and a longer one matches only at a
    /// ":" boundary with includeChildren set. So "1:2" matches "1:2" and "1:2:3" but not "1:23".
    /// </summary>
    private static bool IdPathsMatch(
      string idPath,
      string valuePath,
      bool includeChildren)
    {
      string withoutIndices = Utilities.GetPathStringWithoutIndices(valuePath);
      if (idPath.Length > withoutIndices.Length)
        return false;
      if (withoutIndices.StartsWith(idPath))
      {
        if (idPath.Length == withoutIndices.Length)
          return true;
        return includeChildren && withoutIndices[idPath.Length] == ':';
      }
      return false;
    }

    public bool HasStartValues => this.StartValues.Count > 0;

    /// <summary>
    /// Bulk values do not count as a start value for this query.
    /// </summary>
    public bool HasStartValue(string path)
    {
      Value startValue;
      return this.StartValues.TryGetValue(path, out startValue) && !startValue.IsBulkValue;
    }

    private void InternalSetValue(
      IMember m,
      Value newValue,
      bool updateLoadRelevantOnly = false)
    {
      this.InternalSetValue(m.MemberID, ValuePartManager.GetPath(m), newValue, updateLoadRelevantOnly);
    }

    /// <summary>
    /// Runs inside a transaction and creates the part if needed. When the part reports no change,
    /// the method returns without touching timestamps or raising events. The event carries the old
    /// and new string values.
    /// </summary>
    public void InternalSetValue(
      MemberID memberID,
      string path,
      Value newValue,
      bool updateLoadRelevantOnly = false)
    {
      using (this.Declaration.Transaction())
      {
        ValuesExtensionPart part = this.GetPart(true);
        Value oldValue;
        if (!part.SetValue(path, newValue, out oldValue))
          return;
        this.ModifyTimestamps(updateLoadRelevantOnly);
        if (!this.m_EventsEnabled)
          return;
        string oldValueStr = oldValue?.GetStringValue();
        string newValueStr = newValue?.GetStringValue();
        this.RaiseChangedEvent(new ChangedEventArgsEx(this.Declaration, memberID, MemberProperty.Value, EventCause.General, (object) oldValueStr, (object) newValueStr));
      }
    }

    /// <summary>
    /// Does not create a part. The error for the path is cleared, but no timestamps are updated and
    /// no event is raised.
    /// </summary>
    private void RemoveValue(string valuePath)
    {
      ValuesExtensionPart part = this.GetPart();
      if (part == null)
        return;
      part.RemoveValue(valuePath);
      this.SetError(ValuePartManager.ToMemberId(valuePath), (ICompileMessage) null);
    }

    private static string GetPath(IMember member) => ValuePartManager.GetPath(member.MemberID);

    private static string GetPath(MemberID memberId) => memberId.ToString();

    private static MemberID ToMemberId(string path) => new MemberID(path);

    /// <summary>
    /// The load-relevant path records only a value change for the Enum section. Otherwise
    /// Declaration is combined with LogicData for DBs, with Layout for other blocks, and with both
    /// Layout and LogicData for classic PLC blocks.
    /// </summary>
    private void ModifyTimestamps(bool updateLoadRelevantOnly = false)
    {
      if (updateLoadRelevantOnly)
      {
        ((IDeclarationBuilder) this.Declaration).UpdateTimeStamps(DeclarationChanges.Value, Section.Enum, (ILine) null, true);
      }
      else
      {
        Siemens.Welrator.PlcLanguages.BlockLogic.Timestamps setTimeStamps = Timestamps.Declaration;
        if (this.Declaration.IsDB)
        {
          setTimeStamps |= Timestamps.LogicData;
        }
        else
        {
          setTimeStamps |= Timestamps.Layout;
          if (this.Declaration.IsClassicPLC)
            setTimeStamps |= Timestamps.LogicData;
        }
        this.m_StorageManager.UpdateTimeStamps(setTimeStamps);
      }
    }

    private void SetError(MemberID memberId, ICompileMessage error) => this.Declaration.SetError(memberId, MemberProperty.Value, error);

    private void RaiseChangedEvent(ChangedEventArgsEx args) => this.Declaration.EventBroker.RaiseChangedEvent(args);

    /// <summary>
    /// Instance DBs must get their part through the constructor or SetValuesPart, so a missing one
    /// throws. A missing root returns null without marking the part as loaded. Passing true creates
    /// the part when it does not exist.
    /// </summary>
    public ValuesExtensionPart GetPart(bool createIfNotExists = false)
    {
      if (this.m_ValuesPart != null)
        return this.m_ValuesPart;
      if (this.Declaration.IsInstanceDB)
        throw new NotSupportedException("IDB value part must be set in the constructor!");
      IXmlPartRoot root = this.m_StorageManager.Root;
      if (root == null)
        return (ValuesExtensionPart) null;
      this.m_ValuesPart = (ValuesExtensionPart) root.GetExtensionPart<ValuesExtensionPartBase>(createIfNotExists);
      this.m_PartLoaded = true;
      return this.m_ValuesPart;
    }

    /// <summary>
    /// An existing part is pointed at the changed core object. Otherwise a new part is created,
    /// without an owning root for instance DBs.
    /// </summary>
    public ValuesExtensionPart SetValuesPart(ICoreObject changedValuePart)
    {
      if (this.m_ValuesPart != null)
      {
        this.m_ValuesPart.PartCoreObject = changedValuePart;
      }
      else
      {
        IStorageManager storageManager = this.Declaration.StorageManager;
        IXmlPartRoot owningRoot = this.Declaration.IsInstanceDB ? (IXmlPartRoot) null : storageManager.Root;
        this.m_ValuesPart = (ValuesExtensionPart) XmlPartBase.CreateInstance(storageManager, changedValuePart, owningRoot);
        this.m_PartLoaded = true;
      }
      return this.m_ValuesPart;
    }

    /// <summary>
    /// The next StartValues or GetPart call loads the part again.
    /// </summary>
    public void UnloadValuePart()
    {
      this.m_ValuesPart = (ValuesExtensionPart) null;
      this.m_PartLoaded = false;
    }

    /// <summary>
    /// Scans linearly for a constant whose cross-reference UID equals uid and returns its path, or
    /// null when none matches.
    /// </summary>
    public string GetNavigationPathFromXRefUId(uint uid)
    {
      foreach (KeyValuePair<string, Value> startValue in (IEnumerable<KeyValuePair<string, Value>>) this.StartValues)
      {
        if (startValue.Value.IsConstant && ((ConstantValue) startValue.Value).UID == (long) uid)
          return startValue.Key;
      }
      return (string) null;
    }

    /// <summary>
    /// Splits only for bulk-capable, one-dimensional types whose bounds shrink or whose lower bound
    /// moves. [0..511] to [0..255] splits, while [0..255] to [0..511] does not. Returns true when
    /// bulk values were split, which tells the caller to reload the matching values.
    /// </summary>
    private bool SplitBulkValuesOnDimensionChange(
      uint[] arrayId,
      ITypeData oldType,
      ITypeData newType,
      IEnumerable<KeyValuePair<string, Value>> arrayValues)
    {
      if (!TypeDataUtilities.SupportsBulkValues(oldType))
        return false;
      IDimension[] arrayDimensions1 = oldType.ArrayDimensions;
      if (arrayDimensions1 == null || arrayDimensions1.Length != 1)
        return false;
      IDimension[] arrayDimensions2 = newType.ArrayDimensions;
      if (arrayDimensions1[0].LowerBound == arrayDimensions2[0].LowerBound && arrayDimensions1[0].UpperBound <= arrayDimensions2[0].UpperBound)
        return false;
      IEnumerable<KeyValuePair<string, BulkValue>> bulkValues = ValuePartManager.GetBulkValues(arrayValues, arrayId);
      if (bulkValues == null)
        return false;
      using (this.Declaration.Transaction())
      {
        foreach (KeyValuePair<string, BulkValue> keyValuePair in bulkValues)
        {
          IMember member = this.DataView.Find(ValuePartManager.ToMemberId(keyValuePair.Key));
          if (member != null)
            this.SplitBulkValue(member, oldType.ArrayDimensions[0]);
        }
      }
      return true;
    }

    private static IEnumerable<KeyValuePair<string, BulkValue>> GetBulkValues(
      IEnumerable<KeyValuePair<string, Value>> values,
      uint[] arrayId)
    {
      List<KeyValuePair<string, BulkValue>> bulkValues = new List<KeyValuePair<string, BulkValue>>();
      string str = new MemberID(arrayId).ToString();
      foreach (KeyValuePair<string, Value> keyValuePair in values)
      {
        if (keyValuePair.Value.IsBulkValue && ValuePartManager.IdPathsMatch(str, keyValuePair.Key, false))
          bulkValues.Add(new KeyValuePair<string, BulkValue>(keyValuePair.Key, (BulkValue) keyValuePair.Value));
      }
      return (IEnumerable<KeyValuePair<string, BulkValue>>) bulkValues;
    }

    /// <summary>
    /// Each element of the old range that has no explicit value is written from the bulk value at
    /// its zero-based offset, with events off. Then the bulk entry is removed. For old bounds
    /// [1..3], elements [1], [2] and [3] take offsets 0, 1 and 2.
    /// </summary>
    private void SplitBulkValue(IMember array, IDimension dimension)
    {
      IBulkValueAccess bulkValueAccess = BulkValueAccessFactory.Create(array);
      if (bulkValueAccess == null)
        return;
      int lowerBound = dimension.LowerBound;
      int upperBound = dimension.UpperBound;
      int elementCount = upperBound - lowerBound + 1;
      for (int elementIndex = 0; elementIndex < elementCount; ++elementIndex)
      {
        MemberID memberId = array.MemberID.ReplaceLastArrayIndex(new int[1]
        {
          lowerBound + elementIndex
        });
        string path = ValuePartManager.GetPath(memberId);
        Value value;
        if (!this.StartValues.TryGetValue(path, out value))
        {
          value = bulkValueAccess.GetElement(elementIndex);
          using (this.TemporarilyDisableEventing())
            this.InternalSetValue(memberId, path, value);
        }
      }
      this.RemoveValue(array.MemberID.ToString());
    }

    /// <summary>
    /// The keys are copied with ToList because each reset changes the dictionary. Header children
    /// of user-defined type data, members that are read-only for the user and Enum section members
    /// are left alone. Paths whose member no longer exists are still cleared. Returns whether any
    /// value was cleared.
    /// </summary>
    public bool ResetAllValuesToDefault()
    {
      if (!this.CanResetAllValuesToDefault())
        return false;
      if (this.StartValues.Count == 0)
        return false;
      using (this.Declaration.Transaction())
      {
        bool anyValueReset = false;
        foreach (string key in this.StartValues.Keys.ToList<string>())
        {
          MemberID memberId = ValuePartManager.ToMemberId(key);
          IMember member = this.DataView.Find(memberId);
          if ((this.Declaration.BlockTypeFamily != BlockTypeFamily.UserDefinedTypeData || member == null || !(member.Parent.Name == "Header")) && (member == null || !member.IsUserReadOnly && member.Section != Section.Enum))
          {
            this.InternalSetValue(memberId, key, (Value) null);
            this.SetError(memberId, (ICompileMessage) null);
            anyValueReset = true;
          }
        }
        return anyValueReset;
      }
    }

    /// <summary>
    /// Requires an offline scope and a writable core object. Instance DBs may always be reset.
    /// Other blocks are excluded when they are retain data memory, library blocks, locked library
    /// instances or know-how protected.
    /// </summary>
    public bool CanResetAllValuesToDefault()
    {
      IDeclaration declaration = this.Declaration;
      if (!declaration.IsScopeOffline || declaration.CoreObject.IsReadOnly)
        return false;
      if (declaration.IsInstanceDB)
        return true;
      return declaration.BlockTypeFamily != BlockTypeFamily.RetainDataMemory && !declaration.IsLibraryBlockOrIDB && !declaration.BlockLogicObject.IsLockedInstanceOfLibraryUserType && !declaration.IsKnowHowProtected;
    }

    /// <summary>
    /// Needs offset storage, no value errors and an up-to-date consistency checker.
    /// </summary>
    public bool CanProvideOnlineBinary()
    {
      IDeclaration declaration = this.Declaration;
      if (!declaration.HasOffsetStorage)
        return false;
      if (declaration.GetErrors(MemberProperty.Value).HasErrors)
        return false;
      IConsistencyInfoInternal consistencyChecker = this.m_StorageManager.GetConsistencyChecker(true);
      return consistencyChecker.IsUpToDate;
    }

    /// <summary>
    /// Returns null when blob generation fails or reports any error.
    /// </summary>
    public OnlineBinary GetOnlineBinary()
    {
      IDeclaration declaration = this.Declaration;
      ICompileMessageCollection compileErrors = (ICompileMessageCollection) new ErrorCollection();
      CompileResult result = new CompileResult(compileErrors);
      return !DBBlobGenerator.GenerateDataBlobs(declaration, result, false) || result.HasErrors ? (OnlineBinary) null : new OnlineBinary(result.RetainDataBlob, result.VolatileDataBlob, result.ClassicDataBlob);
    }

    /// <summary>
    /// Skipped unless forced, compile mode is set or start values are marked for checking. Errors
    /// are cleared, all own values are rechecked, named values are rechecked against unit
    /// accessibility through the storage manager's current manager, and the messages are copied
    /// into result.
    /// </summary>
    public void ValidateValues(
      CompileResult result = null,
      bool force = false,
      bool update = false)
    {
      IDeclaration declaration = this.Declaration;
      if (!force && !declaration.Has(MakeMode.Compile) && !((IDeclarationBuilder) declaration).Has(InterfaceState.StartValues))
        return;
      using (ErrorStoreLogger errorLogger = new ErrorStoreLogger(declaration))
      {
        errorLogger.ClearErrors();
        this.CheckLocalValues(errorLogger, update: update);
        this.ValidateUnitAccessibilityForDefaultValue();
        errorLogger.AddErrorsToCompileResult(result);
      }
    }

    /// <summary>
    /// Values are checked only when update is set, and for instance DBs all values are checked
    /// instead of just the member's subtree. When no value error remains, the start values state is
    /// reset.
    /// </summary>
    public void ValidateValues(
      MemberID memberID,
      IXmlPartRoot extRoot,
      bool update = false)
    {
      ErrorStoreLogger errorLogger = new ErrorStoreLogger(this.Declaration);
      IErrorStore errorStore = this.Declaration.ErrorStore;
      if (update)
        errorStore.RemoveAll(memberID, MemberProperty.Value);
      bool allVars = this.Declaration.IsInstanceDB;
      string path = memberID.ToString();
      if (update)
        this.CheckLocalValues(errorLogger, allVars ? (string) null : path, true);
      if (errorStore.HasError(MemberProperty.Value))
        return;
      this.Declaration.Reset(InterfaceState.StartValues);
    }

    /// <summary>
    /// With update set, the whole-declaration case iterates over a copy, because ConvertValue can
    /// rewrite entries. Bulk values and paths whose member cannot be found are skipped.
    /// </summary>
    private void CheckLocalValues(
      IValueErrorLogger errorLogger,
      string path = null,
      bool update = false)
    {
      IDictionary<string, Value> dictionary;
      if (path.IsNullOrEmpty())
      {
        IDictionary<string, Value> startValues;
        if (!update)
          startValues = this.StartValues;
        else
          startValues = (IDictionary<string, Value>) new PEDictionary<string, Value>(this.StartValues);
        dictionary = startValues;
      }
      else
        dictionary = this.GetValuesByMatchingIdPath(path, true);
      foreach (KeyValuePair<string, Value> keyValuePair in (IEnumerable<KeyValuePair<string, Value>>) dictionary)
      {
        if (!keyValuePair.Value.IsBulkValue && this.DataView.Find(ValuePartManager.ToMemberId(keyValuePair.Key)) is IMember member)
        {
          ICompileMessage error;
          this.ConvertValue(member, keyValuePair.Value, out error, update);
          errorLogger.Log(member.MemberID, error);
        }
      }
    }

    private void ValidateUnitAccessibilityForDefaultValue() => this.m_StorageManager.ValuePartManager.ValidateNamedValuesOnUnitAccessibilityChanged();

    /// <summary>
    /// Accepts only members of a structural view. The member must be elementary, a string or a DTL,
    /// and must be passed by value unless it is in the Enum section. Arrays and members inside
    /// arrays of structs throw. Failures are returned as readable text and success as null.
    /// </summary>
    public string SetLibraryValue(IMember member, string value)
    {
      if (member == null)
        throw new ArgumentNullException(nameof (member));
      if (member.MemberID.HasIndices)
        throw new ArgumentException("The given member must be part of a structural view.");
      ITypeData typeData = member.TypeData;
      if (!ValuePartManager.IsValueSupported(typeData))
        return "Member " + member.Name + ": <Value> node is only allowed for members or arrays of simple type.";
      if (member.Section != Section.Enum && member.ParameterAccess != ParameterAccess.ReadWrite)
        return "Member " + member.Name + ": Value will not be set since the member is not passed by value.";
      if (typeData.IsArray || Utilities.InsideArrayOfStruct(member))
        throw new NotSupportedException("Member " + member.Name + ": is an array or inside array. Wrong XML syntax used. Use IecplLibTool to export the data!");
      string str = this.SetLibValue(member, value);
      return !StringExtensions.IsEmpty(str) ? "Member " + member.Name + ": Failed to set value " + value + ": " + str : (string) null;
    }

    /// <summary>
    /// The root member must be read-write or read-only. The path must start with the root name as a
    /// plain string prefix before it is resolved.
    /// </summary>
    public string SetLibraryValue(IMember rootMember, string path, string value)
    {
      if (rootMember.ParameterAccess != ParameterAccess.ReadWrite && rootMember.ParameterAccess != ParameterAccess.ReadOnly)
        return "Member " + rootMember.Name + ": Value " + value + " will not be set since the member is not passed by value.";
      return !path.StartsWith(rootMember.Name) ? "Failed to resolve value path " + path + " for root member " + rootMember.Name : this.SetLibraryValue(path, value);
    }

    /// <summary>
    /// Rejects a null or empty path or value, then resolves the path in the data view and delegates
    /// to SetLibValue.
    /// </summary>
    public string SetLibraryValue(string path, string value)
    {
      if (string.IsNullOrEmpty(path))
        return "may not set null path";
      if (string.IsNullOrEmpty(value))
        return "may not set null value on path: " + path;
      AccessResult accessResult = this.DataView.Lookup(AccessPath.FromString(path, "\\:\\."));
      if (accessResult.State != AccessLookupResult.Found)
        return "Failed to resolve value path " + path + ".";
      IMember member = accessResult.Member;
      string libValue = this.SetLibValue(member, value);
      return string.IsNullOrEmpty(libValue) ? (string) null : "Failed to set value for member " + path + ": " + libValue;
    }

    /// <summary>
    /// Trims the value and refuses empty text, arrays and unsupported types. A plain type default
    /// is not stored unless the member is inside an external type or the declaration is failsafe or
    /// is a frozen failsafe target. Named values become constants. Any parse message rejects the
    /// value, even a warning. A Real or AnyReal that parses to zero is stored as "0.0".
    /// </summary>
    public string SetLibValue(IMember member, string value)
    {
      if (member == null)
        return "Member is null.";
      if (value == null)
        return "Member " + member.Name + ": Value is null.";
      value = StringExtensions.RemoveInvalidCharacters(value, true).Trim();
      if (string.IsNullOrEmpty(value))
        return "Member " + member.Name + ": Value is empty.";
      ITypeData typeData = member.TypeData;
      if (typeData.IsArray || !ValuePartManager.IsValueSupported(typeData))
        return "Member " + member.Name + ": Setting value is not supported.";
      TypeClass operandType = typeData.OperandType;
      if (!Utilities.InsideExternalType(member) && !this.Declaration.IsFailsafe && (!this.Declaration.IsFreezedInterface || !InternalUtilities.IsFailsafeObject(this.Declaration.Target)) && ValuePartManager.IsTypeDefaultValue(operandType, ref value))
        return (string) null;
      ValuePartManager.ParseResult parseResult = this.ParseLiteralValue(value, typeData);
      IInitInfo initInfo = parseResult.InitInfo;
      if (initInfo == null)
        return "Member " + member.Name + ": Failed to parse value " + value + ".";
      NamedValueAccess namedValueAccess = initInfo.NamedValueAccess;
      if (!namedValueAccess.Equals(new NamedValueAccess()))
      {
        ValuePartManager.ValueParseResult namedValueUsage = this.CreateNamedValueUsage(member, initInfo, parseResult.Error);
        if (namedValueUsage.Error != null)
          return "Member " + member.Name + ": Failed to parse value " + value + ".";
        this.InternalSetValue(member, namedValueUsage.Value, member.Section == Section.Enum);
        return (string) null;
      }
      if (parseResult.Error != null)
        return "Member " + member.Name + ": Failed to parse value " + value + ".";
      if ((operandType == TypeClass.AnyReal || operandType == TypeClass.Real) && initInfo.LRealVal == 0.0)
        value = "0.0";
      this.InternalSetValue(member, (Value) new LiteralValue(value, 0U));
      return (string) null;
    }

    /// <summary>
    /// Returns true when value is the zero or false literal for op, such as "W#16#0" for Word.
    /// "TRUE" is rewritten to "true" but returns false, so the caller stores the rewritten text.
    /// </summary>
    private static bool IsTypeDefaultValue(TypeClass op, ref string value)
    {
      switch (value)
      {
        case "FALSE":
        case "false":
          return op == TypeClass.Bool;
        case "TRUE":
          value = "true";
          break;
        case "16#0":
        case "0":
        case "L#0":
          switch (op)
          {
            case TypeClass.S7Int:
            case TypeClass.S7Dint:
              return true;
            default:
              return op == TypeClass.AnyInteger;
          }
        case "B#16#0":
          return op == TypeClass.Byte;
        case "W#16#0":
        case "W#16#0000":
          return op == TypeClass.Word;
        case "DW#16#0":
        case "DW#16#00000000":
          return op == TypeClass.Dword;
        case "0.0":
          return op == TypeClass.Real || op == TypeClass.AnyReal;
      }
      return false;
    }

    private static bool IsValueSupported(ITypeData type) => TypeDataUtilities.IsElementary(type) || type.IsAnyString || type.IsType(TypeClass.Dtl);

    /// <summary>
    /// Removes the values of every member in the constant view. When no start values remain and the
    /// part is real, it is marked not dirty and not merged before its core object is deleted, so
    /// nothing is written back.
    /// </summary>
    public void ResetConstantValues()
    {
      using (this.Declaration.Transaction())
      {
        IMemberStructuralView memberStructuralView = this.DataView.CreateStructuralView(ViewElements.Constant);
        foreach (IMember member in (IEnumerable<IMember>) memberStructuralView)
          this.RemoveValue(ValuePartManager.GetPath(member.MemberID));
      }
      if (this.HasStartValues)
        return;
      ValuesExtensionPart part = this.GetPart();
      if (part == null || part.IsVirtual)
        return;
      part.SetDirty(false);
      part.MergeXML = false;
      part.PartCoreObject.Delete();
    }

    /// <summary>
    /// Runs with block timestamps locked and inside a transaction. Every member with reference-free
    /// access is compared with the online binary through a value formatter loaded from the working
    /// context.
    /// </summary>
    public void UpdateIFRValuesFromOnlineBlob(OnlineBinary data)
    {
      if (data == null)
        throw new ArgumentNullException(nameof (data));
      using (this.Declaration.BlockTimestamps.LockoutChanges())
      {
        using (this.Declaration.Transaction())
        {
          IValueFormatterFactory dlc = ((IWorkingContextDlcFacade) WorkingContextExtensionFacade.Instance).LoadDlc<IValueFormatterFactory>(this.m_Declaration.WorkingContext, "Siemens.Simatic.Lang.ValueFormatting.ValueFormatter");
          SnapshotDataAccess onlineBinary = new SnapshotDataAccess(this.Declaration, data, SignatureFacade.Instance, dlc);
          this.DigDeepAndVisit(Utilities.CreateDataView(this.Declaration, ViewElements.Complete), onlineBinary);
        }
      }
    }

    /// <summary>
    /// Recursion stops at members without reference-free access, so their children are not visited.
    /// </summary>
    private void DigDeepAndVisit(
      IEnumerable<IMember> parent,
      ISnapshotDataAccess snapshotDataAccess)
    {
      foreach (IMember member in parent)
      {
        if (member != null && member.MemoryLayout.IsReferenceFreeAccess)
        {
          this.CheckAndAdaptValue(member, snapshotDataAccess);
          this.DigDeepAndVisit((IEnumerable<IMember>) member, snapshotDataAccess);
        }
      }
    }

    /// <summary>
    /// An empty value or "---" from the snapshot means there is no value, and the member is
    /// skipped. Both strings are parsed for the member type and compared as init infos, so "16#0A"
    /// and "10" can count as equal. A difference stores the snapshot's normalized text, and a parse
    /// failure throws.
    /// </summary>
    private void CheckAndAdaptValue(
      IMember member,
      ISnapshotDataAccess snapshotDataAccess)
    {
      string onlineValue = snapshotDataAccess.GetValue(member);
      if (string.IsNullOrEmpty(onlineValue) || onlineValue == "---")
        return;
      IInitInfo initInfo1 = ValueUtilities.InitValue(this.Declaration, onlineValue, member.TypeData.OperandType);
      IInitInfo initInfo2 = ValueUtilities.InitValue(this.Declaration, member.GetValue(ValueSource.OnlineValue), member.TypeData.OperandType);
      if (initInfo1 == null || initInfo2 == null)
        throw new BlockInterfaceException("could not create InitInfo");
      if (((IEquatable<IInitInfo>) initInfo1).Equals(initInfo2))
        return;
      this.InternalSetValue(member, (Value) new LiteralValue(initInfo1.ValueString, 0U));
    }

    public void FillFromOnlineValues(ISnapshotDataProvider snapshotDataProvider)
    {
      if (snapshotDataProvider == null)
        throw new ArgumentNullException(nameof (snapshotDataProvider));
      using (this.Declaration.Transaction())
      {
        IMemberDataView memberDataView = Utilities.CreateDataView(this.Declaration, ViewElements.Complete);
        this.DigDeepAndVisit(memberDataView, snapshotDataProvider);
      }
    }

    /// <summary>
    /// Children are visited only when SetValueFromSnapshot returns true. Arrays taken as a bulk
    /// value stop the descent.
    /// </summary>
    private void DigDeepAndVisit(
      IMemberContainer parent,
      ISnapshotDataProvider snapshotDataProvider)
    {
      foreach (IMember member in (IEnumerable<IMember>) parent)
      {
        bool visitChildren = this.SetValueFromSnapshot(member, snapshotDataProvider);
        if (visitChildren)
          this.DigDeepAndVisit((IMemberContainer) member, snapshotDataProvider);
      }
    }

    /// <summary>
    /// A one-dimensional Byte, Word or Dword array with at least s_ClassicUploadBulkArraySize
    /// elements is read as count times width bytes; 300 Words read 600 bytes. For big-endian
    /// declarations the bytes of each element are reversed. The result is stored as one bulk value,
    /// and its elements are not visited. A missing bulk returns false. Other members store a
    /// non-empty snapshot text as a literal.
    /// </summary>
    private bool SetValueFromSnapshot(IMember m, ISnapshotDataProvider snapshotDataProvider)
    {
      if (m == null || !m.MemoryLayout.IsReferenceFreeAccess)
        return false;
      ITypeData typeData = m.TypeData;
      if (typeData.IsArray && typeData.ArrayDimensions.Length == 1)
      {
        int count = (int) TypeDataUtilities.ElementCount(typeData.ArrayDimensions[0], true);
        if (count >= s_ClassicUploadBulkArraySize)
        {
          int elementWidth = 0;
          switch (typeData.OperandType)
          {
            case TypeClass.Byte:
              elementWidth = 1;
              break;
            case TypeClass.Word:
              elementWidth = 2;
              break;
            case TypeClass.Dword:
              elementWidth = 4;
              break;
          }
          if (elementWidth != 0)
          {
            byte[] bulkValue = snapshotDataProvider.GetBulkValue(m, count * elementWidth);
            if (bulkValue == null)
              return false;
            if (elementWidth != 1 && this.Declaration.Endian == Endian.Big)
            {
              switch (elementWidth)
              {
                case 2:
                  for (int index = 0; index < bulkValue.Length; index += elementWidth)
                    Misc.Swap<byte>(ref bulkValue[index], ref bulkValue[index + 1]);
                  break;
                case 4:
                  for (int index = 0; index < bulkValue.Length; index += elementWidth)
                  {
                    Misc.Swap<byte>(ref bulkValue[index], ref bulkValue[index + 3]);
                    Misc.Swap<byte>(ref bulkValue[index + 1], ref bulkValue[index + 2]);
                  }
                  break;
              }
            }
            this.SetBulkValue(m.MemberID, bulkValue, typeData.OperandType);
            return false;
          }
        }
      }
      string strValue = snapshotDataProvider.GetValue(m);
      if (StringExtensions.IsEmpty(strValue) || strValue == "---")
        return true;
      this.InternalSetValue(m, (Value) new LiteralValue(strValue, 0U));
      return true;
    }

    /// <summary>
    /// Applies only to DBs and refuses shared know-how protected blocks. With offsets, a block
    /// without a retain area, and with no classic area or no retained DB, returns true with a "no
    /// retains" message and copies nothing. Values are copied in the upload context inside one
    /// transaction.
    /// </summary>
    public bool CopyRetainsFromSnapshot(out string messageId)
    {
      messageId = (string) null;
      if (!this.Declaration.IsDB)
        return false;
      if (this.m_Declaration.IsSharedDB && this.m_Declaration.IsKnowHowProtected)
      {
        messageId = "MsgModifyValuesNotAllowedKHP";
        return false;
      }
      IMemberView memberView = this.DataView;
      if (this.Declaration.HasOffsets)
      {
        IBlockLayout block = memberView.BlockMemoryLayout.Block;
        if (block.RetainAreaSize == 0 && (block.ClassicAreaSize == 0 || !Utilities.IsDbRetained(this.Declaration)))
        {
          messageId = "MsgNoRetainsInBlock";
          return true;
        }
      }
      if (!this.CheckCanCopyValuesFromSnapshot(out messageId))
        return false;
      using (this.SetContext(SetValueContext.UploadDataClient))
      {
        using (this.Declaration.Transaction())
          this.CopyRetainsFromSnapshot(memberView);
      }
      messageId = "MsgRetainValuesUpdated";
      return true;
    }

    /// <summary>
    /// Multi-instances are searched recursively. A member qualifies when it is retain, or
    /// undetermined in a retained DB. Then it and all its descendants take their snapshot values
    /// through SetValue, if they are changeable and writable by the user.
    /// </summary>
    private void CopyRetainsFromSnapshot(IMemberContainer container)
    {
      bool isDbRetained = Utilities.IsDbRetained(this.Declaration);
      foreach (IMember member in (IEnumerable<IMember>) container)
      {
        if (member.TypeData.IsMultiInstance)
        {
          this.CopyRetainsFromSnapshot((IMemberContainer) member);
        }
        else
        {
          ParameterArea remanence = member.Remanence;
          if (remanence == ParameterArea.Retain || isDbRetained && remanence == ParameterArea.Undetermined)
          {
            if (member.IsChangeable(MemberProperty.Value) && !member.IsUserReadOnly)
            {
              string snapshotValue = member.SnapshotValue;
              if (!snapshotValue.IsNullOrEmpty() && !snapshotValue.Equals("---"))
                this.SetValue(member, snapshotValue);
            }
            foreach (IMember member1 in MemberUtilities.RecursiveAll<IMember>((IEnumerable<IMember>) member, (Func<IMember, bool>) null))
            {
              if (member1.IsChangeable(MemberProperty.Value) && !member1.IsUserReadOnly)
              {
                string snapshotValue = member1.SnapshotValue;
                if (!snapshotValue.IsNullOrEmpty() && !snapshotValue.Equals("---"))
                  this.SetValue(member1, member1.SnapshotValue);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Only members flagged as set points are copied, through SetValue under the upload set-point
    /// context. A block without set points returns true with a message and copies nothing.
    /// </summary>
    public bool CopySetPointsFromSnapshot(out string messageId)
    {
      messageId = (string) null;
      if (!this.CopyFromSnapshotSupported)
        return false;
      IDeclaration declaration = this.Declaration;
      if (declaration.IsSharedDB && declaration.IsKnowHowProtected)
      {
        messageId = "MsgModifyValuesNotAllowedKHP";
        return false;
      }
      SetPointsManager setPoints = declaration.StorageManager.GetSetPoints(true);
      if (setPoints == null || !setPoints.HasSetPoints)
      {
        messageId = "MsgNoSetPointsInBlock";
        return true;
      }
      if (!this.CheckCanCopyValuesFromSnapshot(out messageId))
        return false;
      IMemberDataView memberDataView = Utilities.CreateDataView(declaration, ViewElements.Complete);
      memberDataView.SwitchViewElements(ViewElements.Name | ViewElements.TypeData, false);
      using (this.SetContext(SetValueContext.UploadSetPointsClient))
      {
        using (declaration.Transaction())
        {
          ISnapshotDataProvider snapshotProvider = this.SnapshotProvider;
          foreach (IMember member in MemberUtilities.RecursiveAll<IMember>(memberDataView, (Func<IMember, bool>) null))
          {
            if (member.SetPoint && member.IsChangeable(MemberProperty.Value) && !member.IsUserReadOnly)
            {
              string str = snapshotProvider.GetValue(member);
              if (!str.IsNullOrEmpty() && !str.Equals("---"))
                this.SetValue(member, str);
            }
          }
        }
      }
      messageId = "MsgSetPointsUpdated";
      return true;
    }

    public bool CanCopyValuesFromSnapshot
    {
      get
      {
        string messageId;
        return this.CheckCanCopyValuesFromSnapshot(out messageId);
      }
    }

    private ISnapshotDataProvider SnapshotProvider => this.Declaration.StorageManager.GetSnapshotValueProvider();

    /// <summary>
    /// Eventing is off for the whole copy, and one root change event is raised afterwards. Arrays
    /// as a whole are skipped, and their elements are visited one by one. Integer and bit-string
    /// members skip parsing: the extension may rewrite the text, the error is cleared and the
    /// literal is stored as it is. Other types go through SetValue.
    /// </summary>
    public bool CopyValuesFromSnapshot(out string messageId)
    {
      messageId = (string) null;
      if (!this.CopyFromSnapshotSupported)
        return false;
      if (this.Declaration.IsSharedDB && this.Declaration.IsKnowHowProtected)
      {
        messageId = "MsgModifyValuesNotAllowedKHP";
        return false;
      }
      if (!this.CheckCanCopyValuesFromSnapshot(out messageId))
        return false;
      using (this.SetContext(SetValueContext.UploadDataClient))
      {
        using (this.Declaration.Transaction())
        {
          using (this.DisableEventing())
          {
            ISnapshotDataProvider snapshotProvider = this.SnapshotProvider;
            foreach (IMember member in MemberUtilities.RecursiveAll<IMember>(this.DataView, (Func<IMember, bool>) null))
            {
              ITypeData typeData = member.TypeData;
              if (!typeData.IsArray && member.IsChangeable(MemberProperty.Value) && !member.IsUserReadOnly)
              {
                string str = snapshotProvider.GetValue(member);
                if (!str.IsNullOrEmpty() && !str.Equals("---"))
                {
                  switch (typeData.OperandType)
                  {
                    case TypeClass.Bool:
                    case TypeClass.Byte:
                    case TypeClass.Word:
                    case TypeClass.S7Int:
                    case TypeClass.Dword:
                    case TypeClass.S7Dint:
                    case TypeClass.AnyInteger:
                    case TypeClass.Uint:
                    case TypeClass.Udint:
                    case TypeClass.Sint:
                      this.ValueExtension?.SetValue(member, ref str, this.m_Context);
                      this.SetError(member.MemberID, (ICompileMessage) null);
                      this.InternalSetValue(member, (Value) new LiteralValue(str, 0U));
                      continue;
                  }
                  this.SetValue(member, str);
                }
              }
            }
          }
        }
      }
      ChangedEventArgsEx args = new ChangedEventArgsEx(this.Declaration, MemberID.Root, MemberProperty.Value, EventCause.General);
      this.Declaration.EventBroker.RaiseChangedEvent((ChangedEventArgs) args);
      messageId = "MsgAllValuesUpdated";
      return true;
    }

    public bool CopyFromSnapshotSupported => this.Declaration.IsDB;

    /// <summary>
    /// Requires an offline DB that is not a failsafe instance DB, that is not a shared know-how
    /// protected block and that is not a CPU DB. A consistent snapshot must also be available. The
    /// message id is set only for the know-how and missing-snapshot cases.
    /// </summary>
    private bool CheckCanCopyValuesFromSnapshot(out string messageId)
    {
      messageId = (string) null;
      if (!this.Declaration.IsScopeOffline || !this.Declaration.IsDB || this.Declaration.IsInstanceDB && this.Declaration.IsFailsafe)
        return false;
      if (this.Declaration.IsSharedDB && this.Declaration.IsKnowHowProtected)
      {
        messageId = "MsgModifyValuesNotAllowedKHP";
        return false;
      }
      if (this.Declaration.BlockLogicObject.IsCpuDb())
        return false;
      ISnapshotDataProvider snapshotProvider = this.SnapshotProvider;
      if (!snapshotProvider.HasSnapshot() || snapshotProvider.HasInconsistentSnapshot())
      {
        messageId = Definitions.Feedback.MsgNoSnapshotAvailable;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Empty text is kept as a literal with no error. Text that does not parse as a literal is
    /// tried as a constant reference, and a named value access becomes a named-value constant. A
    /// clean or warning-only parse stores the normalized display string. A parse error keeps the
    /// raw text together with the error.
    /// </summary>
    private ValuePartManager.ValueParseResult ParseValue(IMember member, string value)
    {
      if (string.IsNullOrEmpty(value))
        return new ValuePartManager.ValueParseResult((Value) new LiteralValue(value, 0U), (ICompileMessage) null);
      ITypeData typeData = member.TypeData;
      ValuePartManager.ParseResult parseResult = this.ParseLiteralValue(value, typeData);
      if (parseResult.Failed)
        return this.CreateConstantUsage(member, value, parseResult.Error);
      IInitInfo idfFormatInfo = parseResult.InitInfo;
      NamedValueAccess namedValueAccess = idfFormatInfo.NamedValueAccess;
      if (!namedValueAccess.Equals(new NamedValueAccess()))
        return this.CreateNamedValueUsage(member, idfFormatInfo, parseResult.Error);
      ICompileMessage error = parseResult.Error;
      if (error == null || !error.Error)
      {
        string str = typeData.OperandType != TypeClass.AnyPointer || !(idfFormatInfo.ValueString == "P#0.0 VOID 0") ? idfFormatInfo.DisplayString(value) : "NULL";
        return new ValuePartManager.ValueParseResult((Value) new LiteralValue(str, 0U), error);
      }
      return new ValuePartManager.ValueParseResult((Value) new LiteralValue(value, 0U), error);
    }

    /// <summary>
    /// Each call takes a new UID from the declaration for the constant's cross reference.
    /// </summary>
    private ValuePartManager.ValueParseResult CreateConstantUsage(
      IMember member,
      string value,
      ICompileMessage error = null)
    {
      using (IIdentManagerWrapper identManagerWrapper = this.Declaration.RegisterIdentManager())
      {
        int uid = this.Declaration.AcquireNextFreeUid();
        ConstantValue constValue = ConstantValue.Create(identManagerWrapper, value, uid);
        return this.CreateValueParseResult(member, value, error, constValue, identManagerWrapper);
      }
    }

    private ValuePartManager.ValueParseResult CreateNamedValueUsage(
      IMember member,
      IInitInfo initInfo,
      ICompileMessage error = null)
    {
      // A named-value usage is written under the named value's name rather than the raw text.
      using (IIdentManagerWrapper identManagerWrapper = this.Declaration.RegisterIdentManager())
      {
        int uid = this.Declaration.AcquireNextFreeUid();
        ConstantValue constValue = ConstantValue.CreateNamedValue(identManagerWrapper, initInfo, uid);
        string namedValueName = initInfo.NamedValueAccess.NamedValueName;
        return this.CreateValueParseResult(member, namedValueName, error, constValue, identManagerWrapper);
      }
    }

    /// <summary>
    /// Inherited constants are checked by their string value, and other values by their display
    /// text, where empty text is a syntax error. A literal parse with at most a warning returns its
    /// init info, and when updating, a constant whose text now parses as a literal is replaced by
    /// that literal. A failing literal keeps its error. Otherwise constant support decides the
    /// result. Literals being updated are turned into constant usages, and stored user constants
    /// are resolved and type-checked.
    /// </summary>
    public IInitInfo ConvertValue(
      IMember member,
      Value value,
      out ICompileMessage error,
      bool update = false)
    {
      if (member == null)
        throw new ArgumentNullException(nameof (member));
      if (value == null)
        throw new ArgumentNullException(nameof (value));
      ITypeData typeData = member.TypeData;
      string strValue = value is InheritedConstant ? value.GetStringValue() : value.DisplayText;
      if (string.IsNullOrEmpty(strValue))
      {
        error = CompilerErrorFactory.CreateInitialSyntaxError(strValue);
        return (IInitInfo) null;
      }
      ValuePartManager.ParseResult parseResult = this.ParseLiteralValue(strValue, typeData);
      error = parseResult.Error;
      if (!parseResult.Failed)
      {
        IInitInfo initInfo = parseResult.InitInfo;
        if (error == null || error.Warning)
        {
          if (update && value is ConstantValue)
          {
            LiteralValue newValue = new LiteralValue(initInfo.DisplayString(strValue), 0U);
            this.SetError(member.MemberID, error);
            this.InternalSetValue(member.MemberID, ValuePartManager.GetPath(member.MemberID), (Value) newValue);
          }
          return initInfo;
        }
        if (value is LiteralValue)
        {
          if (update)
            this.SetError(member.MemberID, error);
          return initInfo;
        }
      }
      if (!this.MemberSupportsConstants(member))
        return (IInitInfo) null;
      if (!(value is ConstantValue constValue))
      {
        if (update && value is LiteralValue)
        {
          ValuePartManager.ValueParseResult constantUsage = this.CreateConstantUsage(member, strValue);
          this.SetError(member.MemberID, constantUsage.Error ?? error);
          this.InternalSetValue(member.MemberID, ValuePartManager.GetPath(member.MemberID), constantUsage.Value);
        }
        return (IInitInfo) null;
      }
      using (IIdentManagerWrapper identManager = this.Declaration.RegisterIdentManager())
      {
        if (!constValue.IsUserConstant(identManager))
          return (IInitInfo) null;
        IInitInfo initInfo;
        error = this.ParseConstant(identManager, constValue, member, out initInfo);
        return initInfo;
      }
    }

    public void ValidateNamedValuesOnUnitAccessibilityChanged() => this.ValidateNamedValuesOnAccessibilityChanged();

    /// <summary>
    /// Returns Failed when the text is not a recognized value. A passing check with a help id gives
    /// a warning. A failing check gives an error, and for symbolic constants or symbolic repeat
    /// counts it also drops the init info, so callers fall back to constant handling.
    /// </summary>
    private ValuePartManager.ParseResult ParseLiteralValue(
      string value,
      ITypeData expectedType)
    {
      ICompileMessage error = (ICompileMessage) null;
      IInitInfo initInfo = ValueUtilities.InitValue(this.Declaration, value, expectedType.OperandType);
      if (initInfo == null)
      {
        error = CompilerErrorFactory.CreateInitialSyntaxError(value);
        return new ValuePartManager.ParseResult((IInitInfo) null, error);
      }
      int maxStringLength = expectedType.MaxStringLength;
      ErrorInfo info;
      if (ValueUtilities.GetSyntaxCheck(this.Declaration).CheckConstant(0, initInfo, expectedType.OperandType, maxStringLength, out info))
      {
        if (!string.IsNullOrEmpty(info.HelpId))
        {
          error = (ICompileMessage) new CompilerMessage(info)
          {
            ColumnId = MemberProperty.Value,
            Error = false
          };
        }
      }
      else
      {
        if (!string.IsNullOrEmpty(initInfo.SymbolicConstantString) || !string.IsNullOrEmpty(initInfo.RepeatSymbolicConstantString))
          initInfo = (IInitInfo) null;
        error = (ICompileMessage) new CompilerMessage(info)
        {
          ColumnId = MemberProperty.Value,
          Error = true
        };
      }
      return new ValuePartManager.ParseResult(initInfo, error);
    }

    /// <summary>
    /// When there is no message, or only a type mismatch, a unit accessibility problem of the named
    /// value type takes its place.
    /// </summary>
    private ICompileMessage ParseConstant(
      IIdentManagerWrapper identManager,
      ConstantValue constValue,
      IMember member,
      out IInitInfo initInfo)
    {
      ICompileMessage compileMessage = this.ParseConstant(identManager, constValue, member.TypeData, out initInfo);
      if (compileMessage == null || this.IsInitialConstantTypeMismatchMessageId(compileMessage.FeedbackMessageId))
        compileMessage = this.CheckNamedValueTypeDefaultValueAccessibility(member.Section, constValue, identManager) ?? compileMessage;
      return compileMessage;
    }

    /// <summary>
    /// Reports missing references and named values that violate constraints. The implicit
    /// conversion check is skipped for named values while CreateSysLib is active. A valid ident's
    /// string value is then parsed against the expected type. An invalid ident, an empty string
    /// value or a parse error ends in a type mismatch error.
    /// </summary>
    private ICompileMessage ParseConstant(
      IIdentManagerWrapper identManager,
      ConstantValue constValue,
      ITypeData expectedType,
      out IInitInfo initInfo)
    {
      initInfo = (IInitInfo) null;
      IConstant ident = (IConstant) constValue.GetConstantIdent(identManager);
      if (ident.IdentState.HasFlag((Enum) IdentStates.ReferenceNotFound))
        return CompilerErrorFactory.CreateInitialConstantNotFoundError();
      if (ident is INamedValueIdent && ident.IdentState.HasFlag((Enum) IdentStates.ConstraintViolation))
        return CompilerErrorFactory.CreateValueError("MsgNamedValueNotFound", constValue.DisplayText);
      ErrorInfo info;
      if (ident.IsValid(out bool _))
      {
        ISyntaxCheckInternal syntaxCheck = (ISyntaxCheckInternal) ValueUtilities.GetSyntaxCheck(this.m_Declaration);
        if (constValue.ConstantKind != ConstantKind.NamedValue || !BlockInterfaceContext.IsCreateSysLibActive)
        {
          if (!syntaxCheck.CheckIsImplicitConvertAllowed(ident, expectedType.OperandType, out info))
            return (ICompileMessage) new CompilerMessage(info)
            {
              ColumnId = MemberProperty.Value
            };
        }
        string stringValue = constValue.GetStringValue();
        if (!string.IsNullOrEmpty(stringValue))
        {
          ValuePartManager.ParseResult parseResult = this.ParseLiteralValue(stringValue, expectedType);
          ICompileMessage error = parseResult.Error;
          initInfo = parseResult.InitInfo;
          if (error == null || error.Warning)
            return error;
        }
      }
      return CompilerErrorFactory.CreateInitialConstantTypeMismatchError(expectedType.ToString());
    }

    /// <summary>
    /// When the member may hold constants, the constant is kept, and user constants are checked
    /// against the member type. Otherwise the constant's cross-reference location is removed and
    /// the text is stored as a literal, with a not-supported error when it named a user constant.
    /// </summary>
    private ValuePartManager.ValueParseResult CreateValueParseResult(
      IMember member,
      string value,
      ICompileMessage error,
      ConstantValue constValue,
      IIdentManagerWrapper identManager)
    {
      if (constValue != null)
      {
        if (this.MemberSupportsConstants(member))
        {
          if (constValue.IsUserConstant(identManager))
          {
            IInitInfo initInfo;
            error = this.ParseConstant(identManager, constValue, member, out initInfo);
          }
          return new ValuePartManager.ValueParseResult((Value) constValue, error);
        }
        if (constValue.IsUserConstant(identManager))
          error = CompilerErrorFactory.CreateInitialConstantNotSupportedByClientError();
        constValue.RemoveXRefLocation(identManager);
      }
      return new ValuePartManager.ValueParseResult((Value) new LiteralValue(value, 0U), error);
    }

    /// <summary>
    /// Applies only to named-value constants. The named value type's unit accessibility is
    /// validated for the section, and the result is recreated as a value error.
    /// </summary>
    private ICompileMessage CheckNamedValueTypeDefaultValueAccessibility(
      Section section,
      ConstantValue constValue,
      IIdentManagerWrapper identManager)
    {
      if (constValue.ConstantKind != ConstantKind.NamedValue)
        return (ICompileMessage) null;
      INamedValueIdent ident = constValue.GetConstantIdent(identManager) as INamedValueIdent;
      if (ident == null)
        return (ICompileMessage) null;
      INamedValueTypeIdent ident1 = (INamedValueTypeIdent) identManager.Get(ident.NamedValueTypeRefId, false);
      IExternalTypeDataValidator validator = ExternalTypeDataValidationFactory.Instance.GetNamedValueTypeValidator(this.Declaration);
      CompilerMessage compilerMessage = validator.ValidateNamedValueTypeUnitAccessibility(ident1.GetNamedValueType(), section);
      if (compilerMessage != null)
        compilerMessage = CompilerErrorFactory.CreateValueError(compilerMessage.FeedbackMessageId, compilerMessage.Parameters);
      return (ICompileMessage) compilerMessage;
    }

    /// <summary>
    /// Only entries with no error, an accessibility error or a type mismatch are rechecked. An
    /// error is replaced when the new accessibility result has a different id. With no
    /// accessibility problem, an old accessibility error is cleared and a type mismatch is
    /// recreated. Any change marks the layout timestamp.
    /// </summary>
    private void ValidateNamedValuesOnAccessibilityChanged()
    {
      bool errorChanged = false;
      IDictionary<string, ConstantValue> namedValues = this.GetPart()?.GetNamedValues();
      if (namedValues == null || namedValues.Count == 0)
        return;
      IExternalTypeDataValidator validator = ExternalTypeDataValidationFactory.Instance.GetNamedValueTypeValidator(this.Declaration);
      using (IIdentManagerWrapper identManager = this.Declaration.RegisterIdentManager())
      {
        foreach (KeyValuePair<string, ConstantValue> keyValuePair in (IEnumerable<KeyValuePair<string, ConstantValue>>) namedValues)
        {
          string key = keyValuePair.Key;
          MemberID memberId = ValuePartManager.ToMemberId(key);
          ICompileMessage error = this.Declaration.GetError(memberId, MemberProperty.Value);
          if (error == null || this.IsUnitAccessibilityMessageId(error.FeedbackMessageId) || this.IsInitialConstantTypeMismatchMessageId(error.FeedbackMessageId))
          {
            ConstantValue constantValue = keyValuePair.Value;
            IIdent ident1 = identManager.Get(constantValue.RefId, false);
            int namedValueTypeRefId = ((INamedValueIdent) ident1).NamedValueTypeRefId;
            INamedValueTypeIdent ident2 = ident1.IdentManager.Get(namedValueTypeRefId) as INamedValueTypeIdent;
            INamedValueType namedValueTypeDef = ident2?.GetNamedValueType();
            IMember member = this.DataView.Find(memberId);
            CompilerMessage compilerMessage1 = validator.ValidateNamedValueTypeUnitAccessibility(namedValueTypeDef, member.Section);
            string id = compilerMessage1 != null ? compilerMessage1.FeedbackMessageId : (string) null;
            if (error?.FeedbackMessageId != id)
            {
              CompilerMessage compilerMessage2 = compilerMessage1;
              if (compilerMessage1 != null)
                compilerMessage2 = CompilerErrorFactory.CreateValueError(compilerMessage1.FeedbackMessageId, compilerMessage1.Parameters);
              else if (!this.IsUnitAccessibilityMessageId(error?.FeedbackMessageId))
                compilerMessage2 = CompilerErrorFactory.CreateValueError(error.FeedbackMessageId, error.Parameters);
              this.SetValueError(member, compilerMessage2);
              errorChanged = true;
            }
          }
        }
      }
      if (!errorChanged)
        return;
      ((IDeclarationBuilder) this.Declaration).UpdateTimeStamps(Timestamps.Layout);
    }

    /// <summary>
    /// Sets the start-values flag of the compile state only when it is not already present.
    /// </summary>
    private void SetValueCheckCompileState()
    {
      if (this.Declaration.CompileState.HasFlag((Enum) InterfaceState.StartValues))
        return;
      this.Declaration.CompileState |= InterfaceState.StartValues;
    }

    /// <summary>
    /// Marks start values for recompilation and raises a change event for the member before it
    /// stores the error.
    /// </summary>
    private void SetValueError(IMember member, CompilerMessage error)
    {
      this.SetValueCheckCompileState();
      ChangedEventArgsEx args = new ChangedEventArgsEx(member, MemberProperty.Value, EventCause.General);
      this.Declaration.EventBroker.RaiseChangedEvent((ChangedEventArgs) args);
      this.Declaration.SetError(member.MemberID, MemberProperty.Value, error);
    }

    private bool IsUnitAccessibilityMessageId(string msgId) => msgId == "MsgAccessInValid" || msgId == "MsgMissingUnitReference" || msgId == "MsgAccessNotAllowed";

    private bool IsInitialConstantTypeMismatchMessageId(string msgId) => msgId == "MsgInitialConstantTypeMismatch";

    /// <summary>
    /// Pairs the value to store with the message from parsing it. The message may be a warning, an
    /// error or null.
    /// </summary>
    internal struct ValueParseResult
    {
      internal Value Value { get; }

      internal ICompileMessage Error { get; }

      internal ValueParseResult(Value value, ICompileMessage error)
      {
        this.Value = value;
        this.Error = error;
      }
    }

    /// <summary>
    /// Failed means no init info was produced. Error can still be set when parsing succeeded, for
    /// example as a warning.
    /// </summary>
    internal class ParseResult
    {
      public ParseResult(IInitInfo initInfo, ICompileMessage error)
      {
        this.InitInfo = initInfo;
        this.Error = error;
      }

      public IInitInfo InitInfo { get; }

      public ICompileMessage Error { get; }

      public bool Failed => this.InitInfo == null;
    }
  }
}
