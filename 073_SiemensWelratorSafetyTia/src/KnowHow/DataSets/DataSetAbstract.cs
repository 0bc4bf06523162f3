#region NameSpaces

using System;

using Siemens.Welrator.Safety.Interface.KnowHow.DataSets;
using Siemens.Welrator.Safety.Interface.KnowHow.Readers;

#endregion

namespace Siemens.Welrator.Safety.Tia.KnowHow.DataSets
{
   /// <summary>
   /// Abstract base class for all data sets
   /// </summary>
   internal abstract class DataSetAbstract : IDataSetBase
   {
      #region Accessor / Mutator
      /// <summary>
      /// Returns the knowhow reader for the knowhow xml.
      /// </summary>
      private IKnowHowReader KnowHowReader {get; set;}
      /// <summary>
      /// Returns true if Data is ready to use.
      /// </summary>
      public bool IsMemberDataReady {get; private set; }
      /// <summary>
      /// Returns true if xml sets the member variables.
      /// </summary>
      private bool IsXmlDataRead {get; set; }
      #endregion

      #region Construction
      /// <summary>
      /// Constructor for DataSetAbstract
      /// </summary>
      protected DataSetAbstract()
      {
         // Both flags start false, so the first CreateDataSetMembers call skips freeing.
         IsMemberDataReady = false;
         IsXmlDataRead     = false;
      }
      #endregion

      #region public Methods

      /// <summary>
      /// Fills all the datastructures in the data sets with data.
      /// Reads in xml if data sets allows it.
      /// </summary>
      public void CreateDataSetMembers()
      {
         // A repeated call first frees existing members and drops the reader, so data is rebuilt
         // from scratch rather than merged.
         if (IsMemberDataReady)
         {
            FreeDataSetMembers();
         }

         // If the subclass reports failure, no reader is selected and IsXmlDataRead keeps its
         // previous value; after a free it is false.
         IsMemberDataReady = OnCreateDataSetMembers();

         if (IsMemberDataReady)
         {
            KnowHowReader = OnSelectReader();
            
            if (KnowHowReader != null)
            {
               // The reader fills this data set through the IDataSetBase interface; a failed read
               // throws, but IsMemberDataReady stays true.
               IsXmlDataRead = KnowHowReader.Read(this);
               
               if (!IsXmlDataRead)
               {
                  throw new InvalidOperationException("The reader could not initialize the given dataset!");
               }
            }
            else
            {
               // no xml reader -> no xml stream for this dataset
               IsXmlDataRead = true;
            }
         }
      }
      #endregion

      #region private Virtual Methods
      /// <summary>
      /// Clears all datastructures in the data sets.
      /// </summary>
      private void ClearDataSetMembers()
      {
         // Subclass clearing runs only when data was ready, but OnFreeDataSetMembers below runs on
         // every free.
         if (IsMemberDataReady)
         {
            OnClearDataSetMembers();
            IsMemberDataReady = false;
         }
      }
      /// <summary>
      /// Frees the datastructures in the data sets.
      /// </summary>
      private void FreeDataSetMembers()
      {
         ClearDataSetMembers();
         OnFreeDataSetMembers();
         IsXmlDataRead     = false;
         KnowHowReader     = null;
      }
      #endregion

      #region Protected virtual (abstract) Event handling
      /// <summary>
      /// Creates all member structures within the data set implementation.
      /// </summary>
      /// <returns>True if data are ready, otherwise False.</returns>
      protected abstract bool OnCreateDataSetMembers();
      /// <summary>
      /// Clears the member structures.
      /// </summary>
      protected abstract void OnClearDataSetMembers();
      /// <summary>
      /// Frees the member structures.
      /// </summary>
      protected abstract void OnFreeDataSetMembers();
      /// <summary>
      /// Selects the appropriate reader for the data set.
      /// </summary>
      /// <returns>The reader for the data set, or null if the data set has no xml.</returns>
      protected abstract IKnowHowReader OnSelectReader();
      #endregion
   }
}
