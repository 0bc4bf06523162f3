using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.ChangedObjects;
using Siemens.Welrator.Safety.Tia.Common.EventHandling.EventArgs;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Notifications;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources
{
  /// <summary>
  /// after a udt has been changed (enum type changed, datamember created/deleted)
  /// the context struct must be adapted and need to be updated 
  /// this event source do that by calling FindDataMemberWithContextStructAndDeleteThem
  /// </summary>
  internal class FailsafeUDTChangedEventSource : AbstractDlc, IEventBroadcast
  {
    private IFailsafeObjectFactory m_FailsafeObjectFactory;

    private FailsafeUDTChangedEventSource()
    {
    }

    protected override void OnPostAttach()
    {
      this.Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
      m_FailsafeObjectFactory = this.Resolve<IFailsafeObjectFactory>();
    }

    protected override void OnPreDetach()
    {
    }

    #region IEventBroadcast implementation
		
    public void OnInterfaceChanged(
      IIECPLObject iecplObject,
      bool insideUndo,
      ICollection<DeletedEventArgs> deletedEventArgs,
      ICollection<AddedEventArgs> addedEventArgs,
      ICollection<ChangedEventArgs> changedEventArgs
      )
    {
      if (iecplObject == null)
      {
        throw new ArgumentNullException("iecplObject");
      }

      if ((insideUndo) || (iecplObject.Blocktype != global::Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.Udt))
      {
        // data which is recovered when user stops sgtation of code (rewinds)  
        // should not change the interface
        return;
      }

      // Don't handle this if the changed event args only represent an attribute change
      // e.g. memberName being changed doesn't need to handle this, only data member structural change might need to handle this
      // if changedEventArgs == null, that means there's other changes, need to handle this
      if (changedEventArgs != null && !IsStructuralChange(changedEventArgs))
        return;

      foreach (var failsafeBlock in m_FailsafeObjectFactory.TryCreateList<IFBlock>(
        InterfaceModelHelper.EnumerateBlocksWhereInterfaceIsUsed(iecplObject.CoreObject, false, true, false, false))
        .Where(block => block.FBlockExtension is IFPlainBlock plainBlock && plainBlock.HasCodedBlock))
      {
        FindDataMemberWithContextStructAndDeleteThem(failsafeBlock);
      }
    }

    private bool IsStructuralChange(ICollection<ChangedEventArgs> changedEventArgs)
    {
      return changedEventArgs.Any(e =>
        e.ChangedProperty == MemberProperty.Type ||
        e.ChangedProperty == MemberProperty.ArrayDims ||
        e.ChangedProperty == MemberProperty.MemberType);
    }


    private void FindDataMemberWithContextStructAndDeleteThem(IFBlock fblock)
    {
      var childrenWithContextVar = fblock.GetFBlockExtension<IFPlainBlock>().CodedBlock.FBlock.BlockInterface.Children.Where(child => child.DataMemberContext == DataMemberContext.FailsafeContext).ToList();
      foreach (var dataMember in childrenWithContextVar)
      {
        dataMember.DeleteVariable();
      }
    }

    #endregion
	}
}
