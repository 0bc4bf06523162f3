namespace Siemens.Welrator.PlcLanguages.VatService.Paste
{
  using System;
  using System.Collections.Generic;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Model.Debugging;
  using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
  using Siemens.Welrator.Lang.VatService.Businesslogic.Formatting;
  using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
  using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
  using Siemens.Welrator.Lang.VatService.Businesslogic.TextHandling;
  using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;


#region class StorageListCopyPasteHandler
  /// <summary>
  /// Copy and paste handler for a list of varlines stored in a cross model storage.
  /// </summary>
  internal class StorageListCopyPasteHandler : IPasteHandler<IList<IVarLineStorage>>
  {
    private IValueFormatProvider m_formatProvider;

    /// <summary>
    /// Gets target line collection.
    /// </summary>
    protected IPasteTargetCollection TargetCollection { get; }
    
    /// <summary>
    /// Gets target vat.
    /// </summary>
    protected IVarTableInternal TargetTable { get; }



    /// <summary>
    /// Initializes a new instance of the <see cref="StorageListCopyPasteHandler"/> class.
    /// </summary>
    /// <param name="targetCollection">target collection of varlines into which all pasted objects will be added.</param>
    /// <param name="targetTable">the target table</param>
    /// <param name="formatProvider">The provider to format values used for serialization.</param>
    public StorageListCopyPasteHandler(IPasteTargetCollection targetCollection, IVarTableInternal targetTable, IValueFormatProvider formatProvider)
    {
      if(targetCollection == null)
      {
        throw new ArgumentNullException("targetCollection");
      }
      if(targetTable == null)
      {
        throw new ArgumentNullException("targetTable");
      }
      if(formatProvider == null)
      {
        throw new ArgumentNullException("formatProvider");
      }
      TargetCollection = targetCollection;
      TargetTable = targetTable;
      m_formatProvider = formatProvider;      
    }



    /// <seealso cref="IPasteHandler{T}.CanPaste(T,Int32)"/>
    public virtual bool CanPaste(IList<IVarLineStorage> lineStorages, int pastePosition)
    {
      return lineStorages != null && lineStorages.Count != 0;
    }

    /// <seealso cref="IPasteHandler{T}.Paste(T, Int32)"/>
    public virtual IList<IVarLine> Paste(IList<IVarLineStorage> lineStorages, int pastePosition)
    {
      if (!CanPaste(lineStorages, pastePosition))
      {
        return new List<IVarLine>(0);
      }
      return InsertNewLinesFromStorages(lineStorages, pastePosition);
    }

    /// <summary>
    /// A position of -1 means append; every line then goes to the end, which keeps their order. For
    /// a defined position, line i goes to insPos + i, e.g. insPos 3 with three lines gives 3, 4, 5.
    /// </summary>
    private IList<IVarLine> InsertNewLinesFromStorages(IList<IVarLineStorage> varLineStorages, int insPos)
    {
      // insert to an undefined position for each line is checked 
      // as insert pos is moved with each line if defined position
      var result = new List<IVarLine>();
      var varLineCollectionStorage = TargetTable.Storage.GetVarLineCollectionStorage();
      insPos = TargetCollection.VerifyInsertPosition(insPos);
      for (int i = 0; i < varLineStorages.Count; i++)
      {
        int pastePosition = insPos;
        if (pastePosition != -1)
        {
          // position has to be in the list, otherwise 
          // the varline is added to the end of the collection
          pastePosition += i;
        }
        // Each new line gets a fresh id from the target storage, so pasting the same data twice
        // never duplicates ids.
        var newLineStorage = varLineCollectionStorage.InsertNewItemAt(pastePosition, TargetTable.Storage.GetNextFreeId());
        var newLine = new VarLine(TargetTable, newLineStorage, m_formatProvider);
        CopyFromStorageToVarline(varLineStorages[i], newLine);
        TargetCollection.InsertVarLineAt(newLine, pastePosition);
        result.Add(newLine);
      }

      return result;
    }

    /// <summary>
    /// Monitor is always copied when present; the single user value becomes either modify or force,
    /// depending on its job.
    /// </summary>
    private void AssignVarValueContext(IVarLineStorage sourceStorage, VarLine destLine )
    {
      AssignMonitorValueContext(sourceStorage.MonitorValueStorage, destLine);
      AssignModifyValueContext(sourceStorage, destLine);
      AssignForceValueContext(sourceStorage, destLine);
    }

    private void AssignForceValueContext(IVarLineStorage sourceStorage, VarLine destLine)
    {
      var varValueStorage = sourceStorage.UserValueStorage;
      if (varValueStorage == null || varValueStorage.Job != VatJob.Forcing)
      {
        return;
      }
      // Underlying value objects must exist before ForceValue is accessed.
      destLine.ForceCreationOfUnderlayingObjects();

      var destValue = destLine.ForceValue;
      destValue.Trigger = PreDefinedTrigger.Force.ToString();
      // The paste format is set only while the raw input is parsed, with implicit job checks off
      // so a value that does not fit yet is still accepted; afterwards the line's default format
      // is restored.
      destValue.Format = GetPasteFormat(destLine, varValueStorage.InputString);
      destLine.CheckValuesImplicitelyForJob = false;
      destValue.UserValue = FixInputString(varValueStorage.RefId, varValueStorage.InputString);
      destLine.CheckValuesImplicitelyForJob = true;
      destValue.Format = destLine.DefaultFormat;
      AfterAssigningForceValueContext(sourceStorage, varValueStorage, (VarValue)destValue);
    }

    /// <summary>
    /// Defines subclass specific actions after assigning the values context for the force job.
    /// </summary>
    /// <param name="sourceStorage">the source storage</param>
    /// <param name="sourceUserValueStorage">the source storage for the force user values</param>
    /// <param name="destValue">The destination value.</param>
    protected virtual void AfterAssigningForceValueContext(IVarLineStorage sourceStorage, IVarValueStorage sourceUserValueStorage, VarValue destValue)
    {
      // Only a force table keeps the force checkbox state; in other tables pasted force values
      // start unchecked.
      if(TargetTable is VarTableForceExtension)
      {
        destValue.Checked = sourceUserValueStorage.CheckedIntention;
      }
      else
      {
        destValue.Checked = false;
      }
    }

    private void AssignModifyValueContext(IVarLineStorage sourceStorage, VarLine destLine)
    {
      var varValueStorage =  sourceStorage.UserValueStorage;
      if (varValueStorage == null || varValueStorage.Job != VatJob.Modify)
      {
        return;
      }
      destLine.ForceCreationOfUnderlayingObjects();

      var destValue = (VarValue)destLine.ModifyValue;
      // A plain Modify trigger is mapped to ModifyOnce; any other trigger name is kept as is,
      // compared case-insensitively.
      destValue.Trigger = varValueStorage.TriggerName.Equals(PreDefinedTrigger.Modify.ToString(), StringComparison.InvariantCultureIgnoreCase)
        ? PreDefinedTrigger.ModifyOnce.ToString()
        : varValueStorage.TriggerName;
      destValue.Format = GetPasteFormat(destLine, varValueStorage.InputString);
      destLine.CheckValuesImplicitelyForJob = false;
      destValue.UserValue = FixInputString(varValueStorage.RefId, varValueStorage.InputString);
      destLine.CheckValuesImplicitelyForJob = true;
      destValue.Format = destLine.DefaultFormat;
      AfterAssigningModifyValueContext(sourceStorage, varValueStorage, destValue);
    }

    /// <summary>
    /// Defines subclass specific actions after assigning the values context for the modify job.
    /// </summary>
    /// <param name="sourceStorage">the source storage</param>
    /// <param name="sourceUserValueStorage">the source storage for the modify user values</param>
    /// <param name="destValue">The destination value.</param>
    protected virtual void AfterAssigningModifyValueContext(IVarLineStorage sourceStorage, IVarValueStorage sourceUserValueStorage, VarValue destValue)
    {
      // The reverse of force: a force table never keeps modify checked.
      if (TargetTable is VarTableForceExtension)
      {
        destValue.Checked = false;
      }
      else
      {
        destValue.Checked = sourceUserValueStorage.CheckedIntention;
      }
    }

    private void AssignMonitorValueContext(IVarValueStorage sourceValueStorage, VarLine destLine)
    {
      if (sourceValueStorage == null)
      {
        return;
      }
      destLine.ForceCreationOfUnderlayingObjects();

      var destValue = (VarValue)destLine.MonitorValue;
      destValue.Trigger = sourceValueStorage.TriggerName;
      destValue.Checked = sourceValueStorage.CheckedIntention;
      destValue.Format = destLine.DefaultFormat;
    }

    /// <summary>
    /// Address resolution: tag string first, then plain address string, else an empty tag.
    /// </summary>
    private void CopyFromStorageToVarline(IVarLineStorage sourceStorage, VarLine destLine)
    {
      var destVarAddress = destLine.Address;
      if (!string.IsNullOrEmpty(sourceStorage.DisplayTagString))
      {
        destVarAddress.SetTagString(sourceStorage.DisplayTagString);
        
        // Special case .SetTagString accepts legacy source addresses, we have to validate if the resulting destination address tag string equales the source 
        if (!string.IsNullOrEmpty(sourceStorage.DisplayAddressString) && !sourceStorage.DisplayAddressString.ToLowerInvariant().Contains("p#"))
        { 
          if(!destVarAddress.IsValid)
          {
            // The tag is cleared first so the second SetTagString does not combine with the stale
            // result.
            destVarAddress.SetTagString(string.Empty);
            destVarAddress.SetTagString(sourceStorage.DisplayAddressString);
          }
          else if(!destVarAddress.IsSymbolicAccessOnly && !destVarAddress.Address.ToLowerInvariant().Contains(sourceStorage.DisplayAddressString.ToLowerInvariant()))
          {
             destVarAddress.SetTagString(string.Empty);
             destVarAddress.SetTagString(sourceStorage.DisplayAddressString);
          }
        }
      }
      else if (!string.IsNullOrEmpty(sourceStorage.DisplayAddressString))
      {
        destVarAddress.SetAddressString(sourceStorage.DisplayAddressString);
      }
      else
      {
        destVarAddress.SetTagString(string.Empty);
      }

      destLine.DefaultFormat = sourceStorage.Format;
      destLine.Mute = sourceStorage.Mute;
      destLine.IsCommentLine = sourceStorage.IsCommentLine;

      // The comment is copied culture by culture into a new attribute in the target context rather
      // than sharing the source attribute.
      if (sourceStorage.Comment != null && !sourceStorage.Comment.IsEmpty(null))
      {
        var sourceAttribute = sourceStorage.Comment;
        var destAttribute = VatCommentFactory.CreateCommentAttribute(destLine.Table.Storage.CoreObject.Context, false);
        var languages = sourceStorage.Comment.GetAllCultures();
        foreach (System.Globalization.CultureInfo culture in languages)
        {
          destAttribute[culture] = sourceAttribute[culture];
        }
        destLine.Storage.Comment = destAttribute;
      }
      AssignVarValueContext(sourceStorage, destLine);
    }

    /// <summary>
    /// Converts input string derived from legacy formats to new canonical form.
    /// </summary>
    /// <param name="refId">the referenc type id</param>
    /// <param name="inputString">the original input string</param>
    /// <returns>the new input string</returns>
    private string FixInputString(int refId, string inputString)
    {
      if(string.IsNullOrEmpty(inputString))
      {
        return inputString;
      }
   
      // A string needs to be wrapped into two apotsrophes
      if (inputString.Contains("'"))
      {
        return inputString;
      }

      // We assume that this string is already in the correct format
      if (inputString.Contains("#"))
      {
        return inputString;
      }

      if(TargetTable.IdentAccess.InputStringUtilities.IsAFloatingPointNumber(inputString))
      {
        return inputString;
      }

      if (inputString.Equals("true", StringComparison.InvariantCultureIgnoreCase) || inputString.Equals("false", StringComparison.InvariantCultureIgnoreCase))
      {
        return inputString;
      }

      // Char data type as well as all other unsigned integer data types can be identified here.
      if(refId != 0 && refId != -1)
      {
        return "10#" + inputString;
      }
      // Should be INT already.
      return inputString;
    }

    /// <summary>
    /// True/false text uses the TrueOrFalse format only when the target address supports it;
    /// otherwise, and for all other input, the line's default format is used.
    /// </summary>
    private static Format GetPasteFormat(VarLine destLine, string inputString)
    {
      if (string.IsNullOrEmpty(inputString))
      {
        return destLine.DefaultFormat;
      }
      
      // bool values - we need a special case here as interpreting a bool via string is size dependent:
      // pasting "True" to an address that supports the true/false format keeps it interpreted as a bool value.
      if (inputString.Equals("true", StringComparison.InvariantCultureIgnoreCase) || inputString.Equals("false", StringComparison.InvariantCultureIgnoreCase))
      {
        var supportedFormats = destLine.Address.SupportedFormats;
        if (supportedFormats.Contains(Format.TrueOrFalse))
        {
          return Format.TrueOrFalse;
        }
      }

      return destLine.DefaultFormat;
    }
  }
  #endregion class StorageListCopyPasteHandler
}
