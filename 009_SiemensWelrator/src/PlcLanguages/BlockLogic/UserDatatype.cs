/*
 * Represents a user data type block that exposes its property adapter dictionary through both the
 * extender and forwarder interfaces. On creation it sets the load type and target group for PLUS
 * controllers. FireWriteNotification turns attribute writes into change-state updates,
 * property-changed and block-modified events, and a timestamp. The timestamp type is chosen per
 * attribute name and defaults to CodeChange. Number changes on non-classic PLCs also flag PLC tags
 * that use objects linked to this type for rebuild.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockHandling.Core;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.ApplicationContext;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  internal sealed class UserDatatype : UserDatatypeBase, IPropertyContainerExtender, IPropertyContainerForwarder
  {
    public UserDatatype(ICoreObject coreObject, int serviceCookie)
      : base(coreObject, serviceCookie, false)
    {
    }

    event EventHandler IPropertyContainerExtender.ObjectChanged
    {
      add => ExtenderObjectChanged += value;
      remove => ExtenderObjectChanged -= value;
    }

    /// <summary>
    /// The extender's property list and indexer both read the dictionary returned by
    /// GetPropertyAdapterDictionary, viewed through its IPropertyContainer interface.
    /// </summary>
    IList<string> IPropertyContainerExtender.Properties => ((IPropertyContainer) GetPropertyAdapterDictionary()).Properties;

    IPropertyAdapter IPropertyContainerExtender.this[string name] => ((IPropertyContainer) GetPropertyAdapterDictionary())[name];

    event EventHandler IPropertyContainerForwarder.ObjectChanged
    {
      add => ForwarderObjectChanged += value;
      remove => ForwarderObjectChanged -= value;
    }

    /// <summary>
    /// The forwarder members delegate to the extender members, so both views expose the same
    /// properties, while each ObjectChanged event keeps its own backing event.
    /// </summary>
    IList<string> IPropertyContainerForwarder.Properties => ((IPropertyContainerExtender) this).Properties;

    IPropertyAdapter IPropertyContainerForwarder.this[string name] => ((IPropertyContainerExtender) this)[name];

    protected override void OnCreate(object customInitializer)
    {
      base.OnCreate(customInitializer);
      // Without a controller target, the load type and target group are left as the base creation
      // set them.
      if (ControllerTarget == null)
        return;
      TargetGroup targetGroup = TargetGroup.Default;
      // On a PLUS PLC, for example, LoadType becomes "PLUSBLOCK" and the target group becomes
      // PlcPlus; any other PLC gets TargetGroup.Default.
      if (PLC.IsPlusPLC)
      {
        LoadObject.LoadType = "PLUSBLOCK";
        targetGroup = TargetGroup.PlcPlus;
      }
      GeneralBlockSourceData.TargetGroup = targetGroup;
      GeneralBlockSourceData.OnlySymbolicAccess = false;
    }

    protected override void FireWriteNotification(IAttributeChange attributeChange)
    {
      TimestampType timestampType = TimestampType.CodeChange;
      string attributeName = attributeChange.AttributeName;
      switch (attributeName)
      {
        case "InterfaceModified":
        case "StructureModified":
        case "CodeModified":
          // In Compare state, a write to one of these modification flags throws. The exception is
          // when a block save, an import or library generation is running; then the notification
          // is dropped with no events and no timestamp.
          if (CurrentChangeState == ChangeState.Compare)
          {
            if ((GlobalContext.CurrentContext & OperationContext.BlockSave) == OperationContext.BlockSave || Siemens.Welrator.Lang.Toolbox.ImportContext.IsAnyImportActive || ApplicationContext<PlcLibraryGeneration>.IsRunning)
              return;
            throw new BlockLogicException("CompileState was not changed for " + this);
          }
          break;
        case "OMSpTypeModified":
          // A Compare state is kept as it is; any other state becomes Modified.
          if (CurrentChangeState != ChangeState.Compare)
            CurrentChangeState = ChangeState.Modified;
          break;
        case "Number":
          BlockInterface.NotifyNumberChanged();
          if (!PLC.IsClassicPLC)
          {
            // On non-classic PLCs a number change clears the last download time and flags the
            // block number as modified before the dependent tags are marked.
            TimeStamps.LastDownload = DateTimeExtensions.Empty;
            SetBlockNumberModified();
            MarkStructuredTagsDependencies();
            timestampType = TimestampType.NumberChange;
          }
          break;
        case "Name":
          NotifyBlockInterfaceNameRelevantChange();
          if (PLC.IsClassicPLC)
          {
            MakeUtilities.SetMakeInterface(CoreObject, true);
            timestampType = TimestampType.NameChange;
          }
          else
          {
            SetBlockNameModified();
            timestampType = TimestampType.OMSpTypeChange;
          }
          break;
        case "HasNamespace":
          NotifyBlockInterfaceNameRelevantChange();
          SetBlockNameModified();
          timestampType = TimestampType.OMSpTypeChange;
          break;
        // OwnCompareState changes raise the events with the default CodeChange timestamp and no
        // other side effect.
        case "OwnCompareState":
          break;
        default:
          BlockAttribute result;
          if (!(attributeChange.AttributeSetInfo.Name == "ITimestampData" || attributeChange.AttributeSetInfo.Name == "VelvoTroHeaderData" || EnumConverter.TryParse(attributeChange.AttributeName, out result)))
            return;
          break;
      }
      // Only the cases that break out of the switch reach this point. Unknown attributes that do
      // not parse as a BlockAttribute, or belong to neither the ITimestampData nor the
      // VelvoTroHeaderData set, return early and raise no events and no timestamp.
      string fullName = attributeChange.AttributeSetInfo.FullName;
      FirePropertyChangedEvent(fullName, attributeChange.AttributeName);
      BlockFactory?.InvokeBlockModifiedEvent(ControllerTarget, CoreObject, BlockClass.UserDataType, fullName, attributeChange.AttributeName);
      // The timestamp reflects the case taken. A name change gives NameChange on a classic PLC and
      // OMSpTypeChange otherwise.
      TriggerTimestamp(timestampType);
    }

    /// <summary>
    /// Enumerates objects linked through DataTypeRefInverse, asks the cross-reference service which
    /// PLC tags use each one, and flags every such tag through SetMakeBlock; an object with no
    /// usages flags nothing.
    /// </summary>
    private void MarkStructuredTagsDependencies()
    {
      IIdentManagerProgramXRef commonService = GetCommonService<IIdentManagerProgramXRef>(BlockWorkingContext);
      foreach (ICoreObject linkedObject in CoreObject.EnumerateLinkedObjects(UserTypeData.DataTypeRefInverse))
      {
        foreach (ICoreObject plcTag in commonService.DetermineUsagesOfPlcTag(linkedObject))
          MakeUtilities.SetMakeBlock(plcTag, true);
      }
    }
  }
}
