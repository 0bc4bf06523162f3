/*
 * Builds the memory-area grid for a PLC program and keeps the state that the grid's cells are
 * drawn from. GetRootItems must run first: it reads the retain memory size and the SystemFlags and
 * ClockFlags byte numbers from the program's device items, creates a MemoryCollection, and records
 * the collection and the frame control under the view policy. SetCurrentCell later uses those
 * per-policy maps to find the control that owns a row. The static helpers turn an item's bit and
 * width masks into numeric cell state codes and raise a cell-changed event for each cell they
 * touch.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  using System;
  using System.Collections;
  using Siemens.Automation.Basics;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.UI.Controls;
  using Siemens.Welrator.HwConfiguration.Basics.Basics;
  using Siemens.Welrator.Lang;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

  /// <summary>
  /// One factory instance can serve several view policies, so the collection and control for each
  /// policy are kept in the base class maps rather than only in MemoryCollection.
  /// </summary>
  internal sealed class MemoryFactory : FactoryBase
  {
    /// <summary>
    /// Stays -1 until GetRootItems has run with a context that carries a target program.
    /// </summary>
    internal int RetainMemory { get; set; }

    /// <summary>
    /// Holds the collection built by the latest successful GetRootItems call, whatever its policy.
    /// </summary>
    internal MemoryCollection MemoryCollection { get; set; }

    /// <summary>
    /// A value type used only so byte numbers can be stored in a NameObjectCollection; it is boxed
    /// on Add and unboxed by the casts in GetRootItems.
    /// </summary>
    private struct SpecialisedOperandStructure
    {
      public uint m_ByteNr;
    }

    /// <summary>
    /// uint.MaxValue marks "no SystemFlags byte found"; the same sentinel is used for m_ClockFlags.
    /// </summary>
    internal uint m_SystemFlags = uint.MaxValue;
    internal uint m_ClockFlags = uint.MaxValue;

    public MemoryFactory()
    {
      RetainMemory = -1;
    }

    /// <summary>
    /// returns the collection of the memory address range
    /// </summary>
    /// <param name="context">Framework information / FrameInformation</param>
    /// <param name="policy">The view policy</param>
    /// <param name="collContext"></param>
    /// <returns></returns>
    public override IDomainGridObjectCollection GetRootItems(object context, string policy, IDomainGridObjectCollectionContext collContext)
    {
      // With a null context, or one that is not a FrameInformation with a target program, nothing
      // is rebuilt and the previous MemoryCollection is returned, which is null before the first
      // successful call.
      if (context != null)
      {
        FrameInformation = context as FrameInformation;
        if (FrameInformation != null && FrameInformation.TargetProgram != null)
        {
          RetainMemory = TagService.GetRetainMemorySize(FrameInformation.TargetProgram, WelratorAddressRange.Memory);
          // Both flag bytes are reset on every call so a program without special tags does not
          // keep the values from an earlier program.
          m_SystemFlags = uint.MaxValue;
          m_ClockFlags = uint.MaxValue;
          NameObjectCollection temp = GetSpecialPlcTags(this.FrameInformation.TargetProgram, this.WorkingContext);
          // Only the two known keys are read; any other key in the collection is ignored.
          foreach (string tempKey in temp)
          {
            switch (tempKey)
            {
              case "SystemFlags":
                {
                  SpecialisedOperandStructure tempObj = (SpecialisedOperandStructure)temp["SystemFlags"];
                  m_SystemFlags = tempObj.m_ByteNr;
                }
                break;
              case "ClockFlags":
                {
                  SpecialisedOperandStructure tempObj = (SpecialisedOperandStructure)temp["ClockFlags"];
                  m_ClockFlags = tempObj.m_ByteNr;
                }
                break;
            }
          }

          // The collection is created after the flag bytes are set, since it receives this factory
          // and can read them.
          MemoryCollection = new MemoryCollection(policy, FrameInformation, this);

          // The first control registered for a policy is kept; later calls with the same policy do
          // not replace it.
          if (!m_ViewPolicyPair.ContainsKey(policy))
          {
            m_ViewPolicyPair.Add(policy, FrameInformation.Control);
          }

          if (!m_CollectionPolicyPair.ContainsKey(policy))
          {
            m_CollectionPolicyPair.Add(policy, MemoryCollection);
          }
          else
          {
            // Remove followed by Add replaces the entry, so the map always points at the newest
            // collection for this policy.
            m_CollectionPolicyPair.Remove(policy);
            m_CollectionPolicyPair.Add(policy, MemoryCollection);
          }
        }
      }
      return MemoryCollection;
    }

    /// <summary>
    /// Replacing the array sets every cell state back to zero; the loop then raises a change event
    /// for each column name so the grid redraws all of them.
    /// </summary>
    internal void ResetAttributeStates(IIQMObject iqmObj)
    {
      iqmObj.SelectedCellStates = new long[AssignmentConstants.IQMNumberOfColumns];

      for (int i = 0; i < AssignmentConstants.IQMColumnNames.Length; i++)
      {
        iqmObj.FireCellChangedEvent(AssignmentConstants.IQMColumnNames[i]);
      }
    }

    /// <summary>
    /// statically sets the states for bitaccess, byteaccess etc., by going through the pointer structure values
    /// in order to show the icons for each of the attributes.
    /// </summary>
    internal static void SetOperandStates(IIQMObject iqmObj, int[,] bitStates, int byteState)
    {
      // Bit cells 0 to 7 are written only when the state is non-zero, so a zero state leaves the
      // existing cell value in place.
      for (int count = 0; count <= 7; count++)
      {
        if (bitStates[count, 0] != 0)
        {
          iqmObj.SelectedCellStates[count] = bitStates[count, 0];
          iqmObj.FireCellChangedEvent("Bit" + count.ToString());
        }
      }
      // The mask is read as rows of two columns (index 0 and index 1), so Length / 2 is its row
      // count; column 1 holds a width code.
      for (int count = 0; count < iqmObj.IQMStructure.TargetWidthMask.Length / 2; count++)
      {
        // Every row with width code 2 writes the same byteState to cell 8.
        if (iqmObj.IQMStructure.TargetWidthMask[count, 1] == 2)
        {
          iqmObj.SelectedCellStates[8] = byteState;
          iqmObj.FireCellChangedEvent("ByteAccess");
        }
      }
      // For width code 3, the parity of the row's byte number picks cell 9 (even) or cell 10
      // (odd); the value is 52 when the target byte has the same parity, else 53. Example: row
      // byte 4, target byte 5 gives cell 9 = 53.
      for (int count = 0; count < iqmObj.IQMStructure.TargetWidthMask.Length / 2; count++)
      {
        if (iqmObj.IQMStructure.TargetWidthMask[count, 1] == 3)
        {
          if (iqmObj.IQMStructure.TargetWidthMask[count, 0] % 2 == 0)
          {
            if (iqmObj.IQMStructure.TargetByteNr % 2 == 0)
            {
              iqmObj.SelectedCellStates[9] = 52;
              iqmObj.FireCellChangedEvent("WordAccess1");
            }
            else
            {
              iqmObj.SelectedCellStates[9] = 53;
              iqmObj.FireCellChangedEvent("WordAccess1");
            }
          }
          else
          {
            if (iqmObj.IQMStructure.TargetByteNr % 2 == 1)
            {
              iqmObj.SelectedCellStates[10] = 52;
              iqmObj.FireCellChangedEvent("WordAccess2");
            }
            else
            {
              iqmObj.SelectedCellStates[10] = 53;
              iqmObj.FireCellChangedEvent("WordAccess2");
            }
          }
        }
      }
      for (int count = 0; count < iqmObj.IQMStructure.TargetWidthMask.Length / 2; count++)
      {
        // For width code 4, the row's byte number mod 4 picks cell 11, 12, 13 or 14. The value is
        // 54 when the target byte mod 4 equals the row's, 56 when it is one less (mod 4), and 55
        // otherwise. Example: row byte 6 (mod 4 = 2), target byte 5 (mod 4 = 1) gives cell 13 =
        // 56.
        if (iqmObj.IQMStructure.TargetWidthMask[count, 1] == 4)
        {
          //byte nr modulo 4 = 0
          if (iqmObj.IQMStructure.TargetWidthMask[count, 0] % 4 == 0)
          {
            if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
            {
              iqmObj.SelectedCellStates[11] = 54;
              iqmObj.FireCellChangedEvent("DoubleAccess1");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
            {
              iqmObj.SelectedCellStates[11] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess1");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
            {
              iqmObj.SelectedCellStates[11] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess1");
            }
            else
            {
              iqmObj.SelectedCellStates[11] = 56;
              iqmObj.FireCellChangedEvent("DoubleAccess1");
            }
          }
          //byte nr modulo 4 = 1
          else if (iqmObj.IQMStructure.TargetWidthMask[count, 0] % 4 == 1)
          {
            if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
            {
              iqmObj.SelectedCellStates[12] = 56;
              iqmObj.FireCellChangedEvent("DoubleAccess2");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
            {
              iqmObj.SelectedCellStates[12] = 54;
              iqmObj.FireCellChangedEvent("DoubleAccess2");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
            {
              iqmObj.SelectedCellStates[12] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess2");
            }
            else
            {
              iqmObj.SelectedCellStates[12] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess2");
            }
          }
          //byte nr modulo 4 = 2
          else if (iqmObj.IQMStructure.TargetWidthMask[count, 0] % 4 == 2)
          {
            if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
            {
              iqmObj.SelectedCellStates[13] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess3");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
            {
              iqmObj.SelectedCellStates[13] = 56;
              iqmObj.FireCellChangedEvent("DoubleAccess3");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
            {
              iqmObj.SelectedCellStates[13] = 54;
              iqmObj.FireCellChangedEvent("DoubleAccess3");
            }
            else
            {
              iqmObj.SelectedCellStates[13] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess3");
            }
          }
          //remaining case byte nr modulo 4 = 3
          else
          {
            if (iqmObj.IQMStructure.TargetByteNr % 4 == 0)
            {
              iqmObj.SelectedCellStates[14] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess4");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 1)
            {
              iqmObj.SelectedCellStates[14] = 55;
              iqmObj.FireCellChangedEvent("DoubleAccess4");
            }
            else if (iqmObj.IQMStructure.TargetByteNr % 4 == 2)
            {
              iqmObj.SelectedCellStates[14] = 56;
              iqmObj.FireCellChangedEvent("DoubleAccess4");
            }
            else
            {
              iqmObj.SelectedCellStates[14] = 54;
              iqmObj.FireCellChangedEvent("DoubleAccess4");
            }
          }
        }
      }
    }

    /// <summary>
    /// The start checks come before the end checks, so a bit that is both start and end gets the
    /// combined code (502, 505 or 508) and never a plain end code. Overlap only changes the code
    /// for hardware objects. A bit matching neither mask yields 0.
    /// </summary>
    internal static int GetBitState(int bit, IIQMStructure iqmStruct)
    {
      //start address pointer
      if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[0, 0, bit] == bit && !iqmStruct.IsOverLapping)
      {
        //both start and end
        if (iqmStruct.TargetBitMask[1, 0, bit] == bit)
        {
          return 502;
        }
        //start
        return 501;
      }
      //start address overlapping pointer
      else if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[0, 0, bit] == bit && iqmStruct.IsOverLapping)
      {
        //both start and end
        if (iqmStruct.TargetBitMask[1, 0, bit] == bit)
        {
          return 505;
        }
        //start
        return 504;
      }
      //start address pointer for symbol
      else if (!iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[0, 0, bit] == bit)
      {
        //both start and end
        if (iqmStruct.TargetBitMask[1, 0, bit] == bit)
        {
          return 508;
        }
        //start
        return 507;
      }
      //end aaddress pointer
      else if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[1, 0, bit] == bit && !iqmStruct.IsOverLapping)
      {
        return 500;
      }
      //end address overlapping pointer
      else if (iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[1, 0, bit] == bit && iqmStruct.IsOverLapping)
      {
        return 503;
      }
      //end address pointer for symbol
      else if (!iqmStruct.IsAHwObject && iqmStruct.TargetBitMask[1, 0, bit] == bit)
      {
        return 506;
      }
      return 0;
    }

    /// <summary>
    /// A null program or working context gives an empty collection, so the caller keeps its
    /// uint.MaxValue sentinels.
    /// </summary>
    private static NameObjectCollection GetSpecialPlcTags(ICoreObject plc, IWorkingContext workingContext)
    {
      NameObjectCollection specialTagsCollections = new NameObjectCollection();

      if (plc == null)
      {
        return specialTagsCollections;
      }
      if (workingContext == null)
      {
        return specialTagsCollections;
      }

      IHwcnBasicsFacade hwcnBasicsFacade = ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IHwcnBasicsFacade>(workingContext);

      // The using block disposes the linked-object collection even when the loop exits through
      // break.
      using (ICoreObjectCollection deviceItems = plc.GetLinkedObjects(Siemens.Automation.DomainModel.HWObjectData.DeviceItems, GetLinkedObjectsFlags.NestedDynamic))
      {
        foreach (ICoreObject obj in deviceItems)
        {
          IConfigBase specialTagHolder = hwcnBasicsFacade.GetConfigObject(obj);
          if (specialTagHolder != null)
          {
            HwConfiguration.Basics.Basics.AttributeAccessCode accessCode = new HwConfiguration.Basics.Basics.AttributeAccessCode();

            // determine the SystemFlags byte
            accessCode.Reset();
            uint systemFlags = ((IConfigObject)specialTagHolder).AttributeAccess.GetAnyAttribute<uint>("SystemFlags", accessCode, uint.MaxValue);
            if (accessCode.IsOkay)
            {
              SpecialisedOperandStructure specialisedOperand = new SpecialisedOperandStructure();
              specialisedOperand.m_ByteNr = systemFlags;
              specialTagsCollections.Add("SystemFlags", specialisedOperand);
            }

            // determine the ClockFlags byte
            accessCode.Reset();
            uint clockFlags = ((IConfigObject)specialTagHolder).AttributeAccess.GetAnyAttribute<uint>("ClockFlags", accessCode, uint.MaxValue);
            if (accessCode.IsOkay)
            {
              SpecialisedOperandStructure specialisedOperand = new SpecialisedOperandStructure();
              specialisedOperand.m_ByteNr = clockFlags;
              specialTagsCollections.Add("ClockFlags", specialisedOperand);

              // The search stops at the first device item that yields a ClockFlags value; items
              // without a config object are skipped.
              break;
            }
          }
        }
      }
      return specialTagsCollections;
    }

    public override IDomainGridObject Lookup(object context, object id)
    {
      // The id argument is not used; the context is passed on to MemoryCollection.Lookup, and this
      // throws if GetRootItems has not yet created a collection.
      IDomainGridObject idgo = MemoryCollection.Lookup(context);
      return idgo;
    }

    /// <summary>
    /// Sets the active/current cell
    /// </summary>
    public override void SetCurrentCell(string colId, object rowId, object curRowDomainGridObject)
    {
      // Only IQMObject rows are handled; any other row object is ignored.
      if (curRowDomainGridObject != null)
      {
        IQMObject objIqmObj = curRowDomainGridObject as IQMObject;
        if (objIqmObj != null)
        {
          // The control stored for the row's view policy is used only if a collection is also
          // stored for that policy; the call is forwarded to the first such XRefAssignmentControl
          // that has a selection provider.
          foreach (DictionaryEntry de in m_ViewPolicyPair)
          {
            if (de.Key.ToString() == objIqmObj.ViewPolicy &&
                m_CollectionPolicyPair.ContainsKey(objIqmObj.ViewPolicy))
            {
              IDomainGridObjectCollection idgoc = m_CollectionPolicyPair[objIqmObj.ViewPolicy] as IDomainGridObjectCollection;
              if (de.Value != null && idgoc != null)
              {
                XRefAssignmentControl memcontrol = de.Value as XRefAssignmentControl;
                if (memcontrol != null && memcontrol.SelectionProvider != null)
                {
                  memcontrol.SelectionProvider.SetCurrentCell(colId, rowId, objIqmObj, AssignmentConstants.GridType.Memory, idgoc);
                  break;
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// sets the focus.
    /// </summary>
    public void SetGotFocus(string colId, object rowId, object curRowDomainGridObject)
    {
      // Focus is handled exactly like a current-cell change.
      SetCurrentCell(colId, rowId, curRowDomainGridObject);
    }
  }
}
