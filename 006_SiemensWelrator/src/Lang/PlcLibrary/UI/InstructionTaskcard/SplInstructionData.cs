/*
 * Carries one library instruction through the clipboard as an array of six strings.
 * SplInstructionData holds the command, the argument pair and three library ids, and converts to
 * and from that array. SplInstructionDataFormatter either receives the data through SetData and
 * writes it in FillDataObject, or reads it back in Attach from a transport container, then exposes
 * it through ISplInstructionData. The interface type serves as the clipboard format key in both
 * directions.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
   internal class SplInstructionData : ISplInstructionData
   {
      public string                     CommandID               { get; set; }
      public string                     ArgumentKey             { get; set; }
      public string                     ArgumentValue           { get; set; }
      public PlcLibElementTypeId        TypeGuid                { get; set; }
      public PlcLibElementVersionId     VersionGuid             { get; set; }
      public PlcLibraryId               LibraryGuid             { get; set; }

      /// <summary>
      /// Fixed order: command, key, value, type id, version id, library id. FromStringArray reads
      /// the same indices, so both must change together.
      /// </summary>
      public string[] ToStringArray()
      {
         return new[] { CommandID, ArgumentKey, ArgumentValue, TypeGuid.ToString(), VersionGuid.ToString(), LibraryGuid.ToString() };
      }

      /// <summary>
      /// Rejects null and any length other than six. The three ids are rebuilt from their strings
      /// by their constructors, so a round trip depends on those accepting what ToString produced.
      /// </summary>
      public static SplInstructionData FromStringArray(string[] data)
      {
         if(data == null)
         {
            throw new ArgumentNullException(nameof(data));
         }

         if(data.Length != 6)
         {
            throw new ArgumentException("Array has wrong length.", nameof(data));
         }

         return new SplInstructionData
                {
                   CommandID = data[0], ArgumentKey = data[1], ArgumentValue = data[2],
                   TypeGuid = new PlcLibElementTypeId(data[3]), VersionGuid = new PlcLibElementVersionId(data[4]), LibraryGuid = new PlcLibraryId(data[5])
                };
      }
   }

   internal class SplInstructionDataFormatter : AbstractFormatter, ISplInstructionData, ISplInstructionDataFormatterInternal
   {
      internal static readonly Type ClipboardFormatType = typeof(ISplInstructionData);

      private SplInstructionData m_Data;

      /// <summary>
      /// Returns false without writing when attached to a remote data object or when no data object
      /// can be obtained. Otherwise it writes the array and stamps the project compatibility
      /// version onto the same object.
      /// </summary>
      protected override bool FillDataObject()
      {
         if(IsAttachedToRemoteDataObject)
         {
            return false;
         }

         var dataObject = GetCreateDataObject();
         if(dataObject == null)
         {
            return false;
         }
         WriteData();
         var compatibilityHandler = new ProjectCompatibilityHandler(WorkingContext);
         compatibilityHandler.SetCompatibilityVersionToDataObject(dataObject);

         return true;
      }

      /// <summary>
      /// Returns 1 only when the container comes from a compatible installation and carries the
      /// format, and int.MaxValue in every other case.
      /// </summary>
      public override int CanAttach(System.Windows.Forms.IDataObject transportContainer)
      {
         if (!IsFromCompatibleInstallation(transportContainer))
         {
            return int.MaxValue;
         }
         if (transportContainer != null && transportContainer.GetDataPresent(ClipboardFormatType))
         {
            return 1;
         }

         return int.MaxValue;
      }

      public override IDlc Clone(Automation.Basics.IWorkingContext workingContext)
      {
         CheckForDetach(nameof(Clone));

         if(workingContext == null)
         {
            throw new ArgumentNullException(nameof(workingContext));
         }
         // The clone is attached to the given context but is not given m_Data, so it holds no
         // instruction until SetData or a read.
         IDlc dlcForAttach = new SplInstructionDataFormatter();
         dlcForAttach.Attach(workingContext);

         return dlcForAttach;
      }

      public override void Attach(System.Windows.Forms.IDataObject transportContainer)
      {
         base.Attach(transportContainer);
         // ReadData uses DataObject, so it runs after the base attach.
         ReadData();
      }

      /// <summary>
      /// These dereference m_Data, which stays null until SetData or a successful ReadData, so
      /// reading them earlier throws NullReferenceException.
      /// </summary>
      string                       ISplInstructionData.CommandID      => m_Data.CommandID;
      string                       ISplInstructionData.ArgumentKey     => m_Data.ArgumentKey;
      string                       ISplInstructionData.ArgumentValue    => m_Data.ArgumentValue;
      PlcLibElementTypeId          ISplInstructionData.TypeGuid       => m_Data.TypeGuid;
      PlcLibElementVersionId       ISplInstructionData.VersionGuid      => m_Data.VersionGuid;
      PlcLibraryId                 ISplInstructionData.LibraryGuid      => m_Data.LibraryGuid;

      void ISplInstructionDataFormatterInternal.SetData(SplInstructionData data)
      {
         m_Data = data;
      }

      private void WriteData()
      {
         var dataObject = GetCreateDataObject();
         if(dataObject == null)
         {
            throw new InvalidOperationException("No data object available to write instructions to.");
         }
         var data = m_Data.ToStringArray();
         dataObject.SetData(ClipboardFormatType, data);
      }

      /// <summary>
      /// Leaves m_Data unchanged when there is no data object, the format is absent or the payload
      /// is null. A payload of the wrong length throws from FromStringArray.
      /// </summary>
      private void ReadData()
      {
         if(DataObject == null)
         {
            return;
         }

         if(!DataObject.GetDataPresent(ClipboardFormatType))
         {
            return;
         }

         var clipboardData = (string[])DataObject.GetData(ClipboardFormatType);
         if(clipboardData == null)
         {
            return;
         }

         m_Data = SplInstructionData.FromStringArray(clipboardData);
      }
   }
}
