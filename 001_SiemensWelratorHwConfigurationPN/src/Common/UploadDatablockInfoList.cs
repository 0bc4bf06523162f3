using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    #region Class UploadDatablockInfoList

    /// <summary>
    /// Contains information on datablocks and datasets recognized during parameter upload.
    /// </summary>
    internal class UploadDatablockInfoList
    {
        /// <summary>
        /// Keeps blocks in the order AddBlock was called; SetDatablocksToObjects assigns them in
        /// that order.
        /// </summary>
        List<UploadDatablockInfo> m_List = new List<UploadDatablockInfo>();


        /// <summary>
        /// Gets a readonly collection of UploadDatablockInfo-Objects
        /// </summary>
        internal IEnumerable<UploadDatablockInfo> Elements
        {
            // Returns the list itself, not a copy, so a caller that casts it back to a list can
            // change it.
            get { return m_List; }
        }


        /// <summary>
        /// Adds the passed datablock to the list. The following info is filled in by the call:
        ///   - Slot
        ///   - Subslot
        ///   - Datablock
        /// All other information has to be filled in by calling SetDatablockInfo
        /// </summary>
        /// <param name="slot"></param>
        /// <param name="subslot"></param>
        /// <param name="datablock">contains the extracted datablock with the parameter data of the submodule</param>
        internal void AddBlock(int slot, int subslot, byte[] datablock)
        {
            UploadDatablockInfo dbi = new UploadDatablockInfo();
            dbi.Slot = slot;
            dbi.Subslot = subslot;
            dbi.Datablock = datablock;
            // Reads a 16-bit value at byte offset 4 of the block as the dataset number, so the
            // block must be at least 6 bytes long; a null block fails here before anything is
            // added.
            dbi.DatasetNumber = Transformator.Read16(datablock, 4);
            m_List.Add(dbi);
        }


        internal void SetDatablocksToObjects()
        {
            foreach (UploadDatablockInfo dbi in m_List)
            {
                // Blocks with no assigner set are skipped and stay unassigned; running this twice
                // assigns the others again.
                if (dbi.AssignDatasetToObject != null)
                {
                    dbi.AssignDatasetToObject(dbi);
                }
            }
        }
    }

    #endregion

    #region Class UploadDatablockInfo

    /// <summary>
    /// Contains information, where to pass an uploaded datablock
    /// </summary>
    internal class UploadDatablockInfo
    {
        #region Properties

        /// <summary>
        /// Gets/sets the physical slot of the discovered module.
        /// </summary>
        public int Slot { get; set; }


        /// <summary>
        /// Gets/sets the subslot number of the discovered submodule.
        /// </summary>
        public int Subslot { get; set; }


        /// <summary>
        /// Gets/sets the target interface, to which the dataset should be assigned.
        /// </summary>
        public ICoreObject Target { get; set; }


        /// <summary>
        /// Gets/sets the read datablock
        /// </summary>
        public byte[] Datablock { get; set; }


        /// <summary>
        /// Contains the dataset number to which the datablock should be assigned.
        /// </summary>
        public int DatasetNumber { get; set; }

        #endregion


        /// <summary>
        /// <para>
        /// Delegate type for the DatablockInfo.AssignDatasetToObject method.
        /// </para>
        /// <para>
        /// Each object creator defines their own method to assign datasets to the target object.
        /// Client methods decide to which objects uploaded datablocks to assign.
        /// </para>
        /// </summary>
        /// <param name="dbi"></param>
        public delegate void AssignDatasetToObjectDelegate(UploadDatablockInfo dbi);


        /// <summary>
        /// Interface object creators must define this method and pass it from the DB parser to the client.
        /// The client decides where to call this method to initiate the data assignment.
        /// </summary>
        public AssignDatasetToObjectDelegate AssignDatasetToObject;
    }


    #endregion
}
