/*
 * Exposes one block declaration as the root of a member tree, adding block-wide operations such as
 * base-member creation, call-parameter listing, validation, compiling, offset calculation, value
 * reset, bulk transactions and event subscription. A root built without an XmlPartRoot is a
 * writable view over the declaration itself. A root built with one is read-only and reads its
 * lines, base chain and offset flags from that part. Most mutating members call VerifyWritableView
 * first and throw on a read-only view. Events, errors, storage and type data are all taken from
 * the shared declaration, so several roots over the same declaration see the same state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.EventHandling;
using Siemens.Welrator.Lang.BlockInterface.Core.Offsets.MemoryLayout;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Types;
using Siemens.Welrator.Lang.BlockInterface.MemberAccess.DataBinding;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Infrastructure.DataBinding;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using DisplayStringProvider = Siemens.Welrator.Lang.Platform.DOLInternal.DisplayStringProvider;

namespace Siemens.Welrator.Lang.BlockInterface.MemberAccess
{
  internal abstract class MemberRoot : MemberContainer, IMemberRoot
  {
    private readonly IDeclaration m_Declaration;
    /// <summary>
    /// Null means the view is writable and backed by the declaration's own root part; non-null pins
    /// the view to a given part and makes it read-only.
    /// </summary>
    private readonly XmlPartRoot m_RootPart;
    private IPropertyContainer m_PropertyContainer;
    private ITypeDataDisplayStringProvider m_TypeDataDisplayStringProvider;

    public IDeclaration BlockDeclaration
    {
      get
      {
        return this.m_Declaration;
      }
    }

    public ITypeDataDisplayStringProvider TypeDataDisplayStringProvider
    {
      get
      {
        // Built lazily on first access and cached, so both providers are fetched from the
        // declaration only once per root, with the default display strategy.
        if (this.m_TypeDataDisplayStringProvider == null)
        {
          IExternalTypeDisplayStringProvider typeDisplayStringProvider = this.Declaration.GetExternalTypeDisplayStringProvider(DisplayStringProvider.DisplayStringStrategies.Default);
          IConstantDisplayStringProvider constDisplayStringProvider = this.Declaration.GetConstantDisplayStringProvider(DisplayStringProvider.DisplayStringStrategies.Default);
          this.m_TypeDataDisplayStringProvider = (ITypeDataDisplayStringProvider) new TypeDataDisplayStringProvider(typeDisplayStringProvider, constDisplayStringProvider);
        }
        return this.m_TypeDataDisplayStringProvider;
      }
    }

    public IXmlPartRoot RootPart
    {
      get
      {
        IXmlPartRoot rootPart = (IXmlPartRoot) this.m_RootPart;
        // Falls back to the declaration's current root part when no fixed part was supplied.
        if (rootPart == null)
          rootPart = this.Declaration.RootPart;
        return rootPart;
      }
    }

    protected MemberRoot(IDeclaration decl, XmlPartRoot rootPart = null)
    {
      this.m_Declaration = decl;
      this.m_RootPart = rootPart;
    }

    public abstract Member FindPrivate(MemberID memberID);

    /// <summary>
    /// Checks run in order: the property container is cached per root, the upgrade service exists
    /// only for blocks written in FUP or KOP and yields null for any other language or non-block
    /// logic object, and every other service type is delegated to the declaration.
    /// </summary>
    public override object GetService(Type service)
    {
      if (service == typeof (IPropertyContainer))
        return (object) this.GetPropertyContainer();
      if (service == typeof (IBlockInterfaceUpgrade))
      {
        if (!(this.Declaration.BlockLogicObject is IBlock block) || block.Language != ProgrammingLanguage.FUP && block.Language != ProgrammingLanguage.KOP)
          return (object) null;
        return (object) new BlockInterfaceUpgrade(this.BlockDeclaration, (IMemberRoot) this);
      }
      return this.BlockDeclaration.GetService(service);
    }

    public override IPropertyContainer GetPropertyContainer()
    {
      return this.m_PropertyContainer ?? (this.m_PropertyContainer = (IPropertyContainer) new UiObjectView((MemberRoot) this));
    }

    /// <summary>
    /// Validation refreshes only the aspects that the declaration marks stale (name, type, values)
    /// and that are requested in the property flags, and only on a writable view; the collected
    /// errors are then read from the declaration in every case.
    /// </summary>
    public override ICompileMessageCollection GetErrors(MemberProperty property, bool performValidation)
    {
      IDeclaration blockDeclaration = this.BlockDeclaration;
      if (performValidation && this.IsWritableView())
      {
        if (property.Has(MemberProperty.Name) && blockDeclaration.Has(InterfaceState.NameNotUpdated))
          blockDeclaration.Update(MemberProperty.Name, false);
        if (property.Has(MemberProperty.Type) && blockDeclaration.Has(InterfaceState.TypeNotUpdated))
          Utilities.CheckTypes(blockDeclaration, false, true);
        if (property.Has(MemberProperty.OffsetValue) && blockDeclaration.Has(InterfaceState.ValuesDirty))
          blockDeclaration.ValueAccess.ValidateValues((CompileResult) null, false, false);
      }
      return blockDeclaration.GetErrors(property);
    }

    public ICoreObject Block
    {
      get
      {
        return this.BlockDeclaration.CoreObject;
      }
    }

    public IIECPLObject BlockBL
    {
      get
      {
        return this.BlockDeclaration.BlockLogicObject;
      }
    }

    public bool IsInstanceDB
    {
      get
      {
        return this.BlockDeclaration.IsInstanceDB;
      }
    }

    IMember IMemberRoot.Find(MemberID memberID)
    {
      return (IMember) this.FindPrivate(memberID);
    }

    public bool IsATMemberSupported()
    {
      return Utilities.AreOverlayMembersAllowed(this.BlockDeclaration);
    }

    /// <summary>
    /// Adds a member named "Base" typed with the given library block inside a Statics transaction
    /// while the declaration's read-only lock is lifted. Only FBs and FB types qualify, and a block
    /// that already has a base block is rejected. If the created member's type data is not valid,
    /// the type name could not be resolved and an exception is thrown.
    /// </summary>
    public IMember SetBase(string baseInstance)
    {
      this.VerifyWritableView();
      IDeclaration blockDeclaration = this.BlockDeclaration;
      switch (blockDeclaration.BlockType)
      {
        case BlockClass.FunctionBlock:
        case BlockClass.FunctionBlockType:
          if (blockDeclaration.BaseBlock != null)
            throw new NotSupportedException(string.Format("{0}: Base member already set", (object) blockDeclaration));
          IMember local;
          using (blockDeclaration.UnlockReadonly())
          {
            using (blockDeclaration.Transaction(MemberProperty.Type, Section.Statics, (ILine) null))
            {
              IXmlStructuralPartBase structuralPartBase = blockDeclaration.Lines[blockDeclaration.Lines.Count - 1].ChildrenPart;
              CreationParamEx creationParamEx = new CreationParamEx("Base", baseInstance)
              {
                Id = 49U
              };
              IMember initiallyCreatedMember = this.Children.Add(creationParamEx);
              if (!initiallyCreatedMember.TypeData.IsValid)
                throw new InvalidOperationException(string.Format("{0}: didn't find lib block " + baseInstance, (object) blockDeclaration));
              local = initiallyCreatedMember;
            }
          }
          return local;
        default:
          throw new NotSupportedException("Only FBs or FBTs support Base-member");
      }
    }

    /// <summary>
    /// Walks the base-member chain from the root part down through each base line's children,
    /// comparing type names with double quotes removed; for example a line typed "\"Motor\""
    /// matches baseInstance Motor. It returns false when no root part is available.
    /// </summary>
    public bool HasBase(string baseInstance)
    {
      if (baseInstance.IsEmpty())
        throw new ArgumentException("baseInstance must neither be null nor empty");
      IXmlPartRoot xmlPartRoot = this.m_RootPart ?? this.BlockDeclaration.RootPart;
      if (xmlPartRoot == null)
        return false;
      for (IXmlPartLine xmlPartLine = xmlPartRoot.BaseMember; xmlPartLine != null; xmlPartLine = xmlPartLine.ChildrenPart.BaseMember)
      {
        if (xmlPartLine.TypeName.RemoveDoubleQuotes() == baseInstance)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Lazily enumerates parameter-section lines, skipping overlay lines, and wraps each in a
    /// MemberNav. For FCs the members are hosted in a fresh view limited to visible, writable,
    /// readonly and output elements, of the same data-or-structural kind as this root; other block
    /// types use this root directly.
    /// </summary>
    public IEnumerable<IMember> CallParameters()
    {
      MemberContainer view = this;
      if (this.BlockDeclaration.BlockTypeFamily == BlockTypeFamily.FC)
        view = (object) view is IMemberDataView ? (MemberContainer) new MemberDataView(this.BlockDeclaration, ViewElements.Visible | ViewElements.Writable | ViewElements.Readonly | ViewElements.Output) : (MemberContainer) new MemberStructuralView(this.BlockDeclaration, ViewElements.Visible | ViewElements.Writable | ViewElements.Readonly | ViewElements.Output);
      foreach (XmlPartLine parameter in Utilities.EnumerateParamSectionLines(this.BlockDeclaration, false, null))
      {
        if (!Utilities.IsOverlay(parameter))
          yield return (IMember) new MemberNav(view, (IXmlPartLine) parameter);
      }
    }

    public bool HasCallParameters()
    {
      // Stops after the first yielded parameter, so only the lines up to the first non-overlay
      // parameter are enumerated.
      return this.CallParameters().Any<IMember>();
    }

    /// <summary>
    /// Only the AccessBlockPropertiesRegardless flag lifts the declaration's read-only lock; any
    /// other mode returns a disposable that does nothing.
    /// </summary>
    IDisposable IMemberRoot.UseOption(MemberRootOption mode)
    {
      this.VerifyWritableView();
      return (mode & MemberRootOption.AccessBlockPropertiesRegardless) != MemberRootOption.Default ? this.BlockDeclaration.UnlockReadonly() : OnDispose.DoNothing();
    }

    public bool IsBulkModeActive
    {
      get
      {
        return this.IsWritableView() && this.BlockDeclaration.BulkModus;
      }
    }

    public IDisposable UseBulkMode()
    {
      this.VerifyWritableView();
      // The returned transaction is what puts the declaration into bulk mode until it is disposed.
      return this.BlockDeclaration.Transaction();
    }

    /// <summary>
    /// Rejects a know-how-protected block unless it is an instance DB, requires an active
    /// transaction, and returns true only when full validation of the declaration reports OK.
    /// </summary>
    public bool UpdateDependencies()
    {
      this.VerifyWritableView();
      IDeclaration blockDeclaration = this.BlockDeclaration;
      Utilities.CheckBulkMode(blockDeclaration);
      if (!blockDeclaration.IsInstanceDB && blockDeclaration.IsKnowHowProtected)
        throw new BlockInterfaceException(string.Format("{0}: must not update a protected KHP block. The BlockPatcher must be used in this case!", (object) blockDeclaration));
      using (BlockInterfaceContext.RequireTransaction())
        return blockDeclaration.StorageManager.ValidateDeclaration(true, false) == ValidationResult.OK;
    }

    public CompileResult Compile(bool updateDependencies)
    {
      this.VerifyWritableView();
      return ((IBLBlockInterface) this.BlockDeclaration).Compile(updateDependencies);
    }

    /// <summary>
    /// Reports a missing-offsets error when storage has no root yet, or when the offset update
    /// raised no errors but the view still has no offsets afterwards, so an empty result always
    /// means offsets exist.
    /// </summary>
    public ICompileMessageCollection CalculateOffsets()
    {
      this.VerifyWritableView();
      IDeclaration blockDeclaration = this.BlockDeclaration;
      Utilities.CheckBulkMode(blockDeclaration);
      using (BlockInterfaceContext.RequireTransaction())
      {
        IStorageManager storageManager = blockDeclaration.StorageManager;
        if (storageManager.Root == null)
          return (ICompileMessageCollection) new ErrorCollection()
          {
            (ICompileMessage) CompilerErrorFactory.CreateOffsetsMissingError(blockDeclaration)
          };
        ICompileMessageCollection errors = blockDeclaration.Update(MemberProperty.InternalOffset, false);
        if (errors.Count == 0 && !this.HasOffsets)
          errors = (ICompileMessageCollection) new ErrorCollection()
          {
            (ICompileMessage) CompilerErrorFactory.CreateOffsetsMissingError(blockDeclaration)
          };
        return errors;
      }
    }

    public bool HasOffsets
    {
      // A fixed root part reports its own OffsetsApplied flag rather than the declaration's state.
      get
      {
        if (this.m_RootPart == null)
          return this.BlockDeclaration.HasOffsets;
        return Utilities.Has(this.m_RootPart.TypeFlags, TypeFlags.OffsetsApplied);
      }
    }

    public bool ResetAllValuesToDefault()
    {
      this.VerifyWritableView();
      return this.BlockDeclaration.ValueAccess.ResetAllValuesToDefault();
    }

    public bool CanResetAllValuesToDefault()
    {
      return this.IsWritableView() && this.BlockDeclaration.ValueAccess.CanResetAllValuesToDefault();
    }

    public object GetStorageLocker()
    {
      return (object) this.BlockDeclaration.StorageManager;
    }

    /// <summary>
    /// All event accessors forward to the declaration's event broker client, so handlers are
    /// attached to the declaration rather than to this root object.
    /// </summary>
    public event EventHandler<AddedEventArgs> Added
    {
      add
      {
        this.EventBrokerClient.Added += value;
      }
      remove
      {
        this.EventBrokerClient.Added -= value;
      }
    }

    public event EventHandler<ChangedEventArgs> Changed
    {
      add
      {
        this.EventBrokerClient.Changed += value;
      }
      remove
      {
        this.EventBrokerClient.Changed -= value;
      }
    }

    public event EventHandler<DeletedEventArgs> Deleted
    {
      add
      {
        this.EventBrokerClient.Deleted += value;
      }
      remove
      {
        this.EventBrokerClient.Deleted -= value;
      }
    }

    public event EventHandler<Siemens.Welrator.PlcLanguages.Public.BlockInterface.ErrorEventArgs> ErrorChanged
    {
      add
      {
        this.EventBrokerClient.ErrorChanged += value;
      }
      remove
      {
        this.EventBrokerClient.ErrorChanged -= value;
      }
    }

    /// <summary>
    /// Maps to the broker's OffsetsChanged event.
    /// </summary>
    public event EventHandler<EventArgs> HasOffsetsChanged
    {
      add
      {
        this.EventBrokerClient.OffsetsChanged += value;
      }
      remove
      {
        this.EventBrokerClient.OffsetsChanged -= value;
      }
    }

    private IEventBrokerClient EventBrokerClient
    {
      get
      {
        return this.BlockDeclaration.EventBrokerClient;
      }
    }

    public override string Name
    {
      get
      {
        return base.Name;
      }
      set
      {
        // Throws before the base setter runs if the name may not be changed; TypeName below does
        // the same for the type.
        this.CheckReadOnly(MemberProperty.Name);
        base.Name = value;
      }
    }

    public override string TypeName
    {
      get
      {
        return base.TypeName;
      }
      set
      {
        this.CheckReadOnly(MemberProperty.Type);
        base.TypeName = value;
      }
    }

    public override ITypeDataPrivate TypeDataPrivate
    {
      get
      {
        return this.BlockDeclaration.TypeData;
      }
    }

    public override ISplSwType SplType
    {
      get
      {
        return this.TypeDataPrivate.OperandSoftwareType();
      }
    }

    public IBlockMemoryLayout BlockMemoryLayout
    {
      get
      {
        // A new layout is created on each read, from the declaration and the fixed root part (null
        // for a writable view).
        return MemoryLayoutFactory.Instance.Create(this.BlockDeclaration, this.m_RootPart);
      }
    }

    public override ILineContainer GetLineContainer()
    {
      ILineContainer xmlPartRoot = (ILineContainer) this.m_RootPart;
      // A fixed root part supplies the lines when present; otherwise the declaration itself is the
      // line container.
      return xmlPartRoot ?? (ILineContainer) this.BlockDeclaration;
    }

    private void VerifyWritableView()
    {
      if (!this.IsWritableView())
        throw new InvalidOperationException(string.Format("View for {0} is readonly", (object) this.BlockDeclaration));
    }

    private bool IsWritableView()
    {
      return this.m_RootPart == null;
    }
  }
}
