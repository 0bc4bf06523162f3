/*
 * Keeps the collision links of one line for one job, force or modify, in two directions: the other
 * lines whose addresses collide with this line, and the lines that hold this line as one of their
 * collisions. UpdateCollisions rebuilds the first set from the reported collisions. For each
 * colliding line, it also registers this line as affected through that line's address, using
 * ForceCheckedCollisions or ModifyCheckedCollisions as the job selects. UpdateAffectedLines and
 * RemoveCollisions undo those links on the other side. DeleteAffectedLinesOld uses the
 * affected-lines snapshot to drop this line from the other lines' collision snapshots. A job other
 * than Force or Modify touches no other line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal class VatCollisionHandler : IVatCollisionHandlerInternal
    {
        #region member
        //helps to identify collision carer/causer in the force list
        private IVarLineInternal m_VarLine;
        /// <summary>
        /// Chooses which of an address's two bookkeeping objects, ForceCheckedCollisions or
        /// ModifyCheckedCollisions, every cross-link goes through. It also chooses which value
        /// UpdateCollisions reads from the line.
        /// </summary>
        private VatJob m_Job;
        /// <summary>
        /// Created lazily by UpdateCollisions and set back to null by RemoveCollisions, so it may
        /// be null between those calls.
        /// </summary>
        private VatCollisionCollection m_Collisions;
        //all of my collision causer/carer
        private IList<IVarLineInternal> m_AffectedLines;

        //for Delete Processing
        private IList<IVarLineInternal> m_AffectedLinesOld;
        /// <summary>
        /// Snapshot of the colliding lines taken before they are cleared or removed. Another line's
        /// DeleteAffectedLinesOld removes this line's entries from it.
        /// </summary>
        private IList<IVarLineInternal> m_CollisionsOld;
        #endregion

        #region properties
        public bool HasCollisions
        {
            get
            {
                if ((m_Collisions != null) && (m_Collisions.Count > 0))
                {
                    return true;
                }
                return false;
            }
        }

        public VatCollisionCollection Collisions
        {
            get
            {
                return m_Collisions;
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, so edits through it change this handler's
        /// collisions directly.
        /// </summary>
        public Dictionary<IVarLineInternal, ModifyCollision> CollisionsDictionary
        {
            get
            {
                if (m_Collisions != null)
                {
                    return m_Collisions.VatCollisions;
                }
                return null;
            }
        }

        public IList<IVarLineInternal> CollisionsOld
        {
            get
            {

                return m_CollisionsOld;
            }
        }

        public bool HasAffectedLines
        {
            get
            {
                if ((m_AffectedLines == null) || (m_AffectedLines.Count == 0))
                {
                    return false;
                }

                return true;
            }
        }

        public IList<IVarLineInternal> AffectedLines
        {
            get
            {
                return m_AffectedLines;
            }
        }

        /// <summary>
        /// Copies the affected lines into a new array and returns null when there is no list.
        /// </summary>
        public IVarLine[] AffectedLinesArray
        {
            get
            {
                if (AffectedLines == null)
                {
                    return null;
                }


                IVarLine[] varLines = new IVarLine[AffectedLines.Count];

                for (int affectedLineNdx = 0; affectedLineNdx < AffectedLines.Count; affectedLineNdx++)
                    varLines[affectedLineNdx] = AffectedLines[affectedLineNdx];

                return varLines;
            }
        }

        public IList<IVarLineInternal> AffectedLinesOld
        {
            get
            {

                return m_AffectedLinesOld;
            }
        }
        #endregion

        #region constructor/destructor
        public VatCollisionHandler(IVarLineInternal line, VatJob job)
        {
            m_VarLine = line;
            m_Job = job;
        }
        #endregion

        #region IVatCollisionHandlerInternal Members

        /// <summary>
        /// Precondition for new links: the line's value for this job must exist and be checked.
        /// Otherwise the method returns with the old collisions already cleared and unlinked,
        /// leaving the line without collisions.
        /// </summary>
        public void UpdateCollisions(ModifyCollision[] modifyCollisions)
        {
            //Obtain collision lines and update them if needed
            if (m_Collisions == null)
            {
                m_Collisions = new VatCollisionCollection(m_VarLine);
            }

            #region remove related affected lines from collisions
            if (m_Collisions.Count > 0)
            {
                // Keeps the previous colliding lines as the old snapshot before they are cleared.
                // When there were none, the earlier snapshot stays as it was.
                m_CollisionsOld = new List<IVarLineInternal>(m_Collisions.VarLines);
                // Each read of VarLines builds a new list from the dictionary keys. The loop
                // therefore copies once per step, but the entries stay unchanged until Clear
                // below.
                for (int i = 0; i < m_Collisions.VarLines.Count; i++)
                {
                    // Lines that are being deleted or are already deleted are skipped, so no link
                    // is removed through their addresses.
                    if ((!m_Collisions.VarLines[i].IsDeleting) && (!m_Collisions.VarLines[i].IsDeleted))
                    {
                        if (m_Job == VatJob.Force)
                        {
                            ((IVarAddressInternal)m_Collisions.VarLines[i].Address).ForceCheckedCollisions.RemoveAffectedLine(m_VarLine);
                        }
                        else if (m_Job == VatJob.Modify)
                        {
                            ((IVarAddressInternal)m_Collisions.VarLines[i].Address).ModifyCheckedCollisions.RemoveAffectedLine(m_VarLine);
                        }
                    }
                }

                m_Collisions.Clear();
            }
            #endregion

            if (modifyCollisions == null || modifyCollisions.Length == 0)
            {
                return;
            }

            // The explicit cast throws InvalidCastException if the job's value is not a VarValue.
            VarValue varValue = (VarValue)m_VarLine.GetValue(m_Job);

            if (varValue == null)
            {
                return;
            }

            if (!varValue.Checked)
            {
                return;
            }


            #region loop through all foursome collisions
            // Entries without an address, or whose location is not a VarLine, are skipped. The
            // line itself is not filtered out, so it can appear among its own collisions.
            for (int ndx = 0; ndx < modifyCollisions.Length; ndx++)
            {
                ModifyCollision collision = modifyCollisions[ndx];

                if (collision.address == null)
                {
                    continue;
                }

                VarLine tmpVarLine = collision.address.Location as VarLine;
                if (tmpVarLine == null)
                {
                    continue;
                }

                if (!(tmpVarLine.Table is VarTableForceStatus))
                {                         // add only if forced (dt or unit does not force)
                    // The link is made on both sides. The colliding line enters this line's
                    // collisions, and this line enters that line's affected lines for the same
                    // job.
                    m_Collisions.Add(tmpVarLine, collision.collision);
                    
                    if (m_Job == VatJob.Force)
                    {
                        tmpVarLine.Address.ForceCheckedCollisions.AddAffectedLine(m_VarLine);
                    }
                    else if (m_Job == VatJob.Modify)
                    {
                        tmpVarLine.Address.ModifyCheckedCollisions.AddAffectedLine(m_VarLine);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Removes this line from the collisions of every line that lists it, keeps a snapshot of
        /// those lines, and empties the list. Nothing happens when the list is absent or empty.
        /// </summary>
        public void UpdateAffectedLines()
        {
            if ((m_AffectedLines == null) || (m_AffectedLines.Count == 0))
            {
                return;
            }

            // The snapshot is taken before the loop, and deleting or disposed lines are then taken
            // out of it. DeleteAffectedLinesOld therefore only visits lines still alive.
            m_AffectedLinesOld = new List<IVarLineInternal>(m_AffectedLines);
            // The count is read once into ndx. The list is not changed inside the loop; only the
            // snapshot is.
            for (int ndx = m_AffectedLines.Count, i = 0; i < ndx; i++)
            {
                IVarLineInternal temp = m_AffectedLines[i];
                if (temp == null)
                {
                    continue;
                }

                if (!temp.IsDeleting && !temp.IsDisposed)
                {
                    if (m_Job == VatJob.Force)
                    {
                        ((IVarAddressInternal)m_AffectedLines[i].Address).ForceCheckedCollisions.RemoveCollision(m_VarLine);
                    }
                    else if (m_Job == VatJob.Modify)
                    {
                        ((IVarAddressInternal)m_AffectedLines[i].Address).ModifyCheckedCollisions.RemoveCollision(m_VarLine);
                    }
                }
                else
                {
                    m_AffectedLinesOld.Remove(temp);
                }
            }


            // Clear keeps the list object, so HasAffectedLines becomes false but AffectedLines
            // stays non-null.
            m_AffectedLines.Clear();
        }

        /// <summary>
        /// Does nothing unless UpdateAffectedLines, RemoveCollisions or RemoveAffectedLine has
        /// filled the snapshot of affected lines. For each living line in it, this line is taken
        /// out of that line's old collision snapshot, and the snapshot is then dropped.
        /// </summary>
        public void DeleteAffectedLinesOld()
        {
            if ((AffectedLinesOld == null) || (AffectedLinesOld.Count == 0))
            {
                return;
            }

            IList<IVarLineInternal> linesOld = AffectedLinesOld;

            for (int ndx = 0; ndx < linesOld.Count; ndx++)
            {
                IVarLineInternal lineOld = linesOld[ndx];

                if (lineOld == null)
                {
                    continue;
                }

                if (lineOld.IsDeleting || lineOld.IsDeleted)
                {
                    continue;
                }

                IVarAddressInternal address = (IVarAddressInternal)lineOld.Address;

                if (m_Job == VatJob.Force)
                {
                    if (
                        (address.ForceCheckedCollisions.CollisionsOld != null) &&
                             (address.ForceCheckedCollisions.CollisionsOld.Contains(m_VarLine)))
                    {
                        address.ForceCheckedCollisions.CollisionsOld.Remove(m_VarLine);
                    }
                }
                else if (m_Job == VatJob.Modify)
                {
                    if (
                        (address.ModifyCheckedCollisions.CollisionsOld != null) &&
                             (address.ModifyCheckedCollisions.CollisionsOld.Contains(m_VarLine)))
                    {
                        address.ModifyCheckedCollisions.CollisionsOld.Remove(m_VarLine);
                    }
                }
            }

            // Dropping the snapshot makes a second call a no-op until another update fills it
            // again.
            m_AffectedLinesOld = null;

        }

        /// <summary>
        /// Tears down both directions for this line. It removes this line from the affected lists
        /// of the lines it collides with, and from the collisions of the lines affected by it.
        /// Afterwards m_Collisions and m_AffectedLines are null.
        /// </summary>
        public void RemoveCollisions()
        {
            if ((Collisions != null) && (Collisions.Count > 0))
            {
                //remove collision references in cross referenced lines;
                IList<IVarLineInternal> tmp = Collisions.VarLines;
                // VarLines returns a new list, so this snapshot is separate from tmp. The other
                // lines' affected lists are edited directly here, so their old affected snapshots
                // are left unchanged.
                m_CollisionsOld = Collisions.VarLines;
                for (int ndx = 0; ndx < tmp.Count; ndx++)
                {
                    IVarLineInternal collisionTmp = tmp[ndx];

                    if (collisionTmp == null)
                    {
                        continue;
                    }

                    if (collisionTmp.IsDeleting || collisionTmp.IsDeleted)
                    {
                        continue;
                    }

                    IVarAddressInternal collisionAddress = (IVarAddressInternal)collisionTmp.Address;

                    if (m_Job == VatJob.Force)
                    {
                        if (
                            (collisionAddress.ForceCheckedCollisions.AffectedLines != null) &&
                             (collisionAddress.ForceCheckedCollisions.AffectedLines.Contains(m_VarLine)))
                        {
                            collisionAddress.ForceCheckedCollisions.AffectedLines.Remove(m_VarLine);
                        }
                    }
                    else if (m_Job == VatJob.Modify)
                    {
                        if (
                            (collisionAddress.ModifyCheckedCollisions.AffectedLines != null) &&
                                (collisionAddress.ModifyCheckedCollisions.AffectedLines.Contains(m_VarLine)))
                        {
                            collisionAddress.ModifyCheckedCollisions.AffectedLines.Remove(m_VarLine);
                        }
                    }
                }
                // With the collection set to null, HasCollisions is false, and a later
                // UpdateCollisions creates a new one.
                m_Collisions = null;
            }


            if ((AffectedLines != null) && (AffectedLines.Count > 0))
            {
                //remove affected line references in all cross references;
                IList<IVarLineInternal> tmp = AffectedLines;
                // The snapshot is the same list object as m_AffectedLines, not a copy. It survives
                // because only the field is set to null below.
                m_AffectedLinesOld = AffectedLines;
                for (int ndx = 0; ndx < tmp.Count; ndx++)
                {
                    IVarLineInternal affectedLinesTmp = tmp[ndx];

                    if (affectedLinesTmp == null)
                    {
                        continue;
                    }

                    // Only lines being deleted are skipped here; unlike the loop above, a line
                    // already marked deleted is still unlinked.
                    if (affectedLinesTmp.IsDeleting)
                    {
                        continue;
                    }

                    IVarAddressInternal affectedAddress = (IVarAddressInternal)affectedLinesTmp.Address;

                    // Goes through RemoveCollision on the other line, so that line takes its own
                    // old collision snapshot before this line is removed.
                    if (m_Job == VatJob.Force)
                    {
                        if ((affectedAddress.ForceCheckedCollisions.Collisions != null) &&
                                (affectedAddress.ForceCheckedCollisions.Collisions.VatCollisions != null) &&
                                    (affectedAddress.ForceCheckedCollisions.Collisions.VatCollisions.ContainsKey(m_VarLine)))
                        {
                            affectedAddress.ForceCheckedCollisions.RemoveCollision(m_VarLine);
                        }
                    }
                    else if (m_Job == VatJob.Modify)
                    {
                        if ((affectedAddress.ModifyCheckedCollisions.Collisions != null) &&
                                (affectedAddress.ModifyCheckedCollisions.Collisions.VatCollisions != null) &&
                                    (affectedAddress.ModifyCheckedCollisions.Collisions.VatCollisions.ContainsKey(m_VarLine)))
                        {
                            affectedAddress.ModifyCheckedCollisions.RemoveCollision(m_VarLine);
                        }
                    }
                }
            }
            m_AffectedLines = null;
        }

        /// <summary>
        /// Adds a line at most once, with List.Contains deciding equality.
        /// </summary>
        public void AddAffectedLine(IVarLineInternal line)
        {
            if (m_AffectedLines == null)
            {
                m_AffectedLines = new List<IVarLineInternal>();
            }

            if (!m_AffectedLines.Contains(line))
            {
                m_AffectedLines.Add(line);
            }
        }

        /// <summary>
        /// Does nothing if the list is absent or does not contain the line. Otherwise the whole
        /// list, including the line, is copied as the new snapshot before the removal, and it
        /// replaces any earlier snapshot.
        /// </summary>
        public void RemoveAffectedLine(IVarLineInternal line)
        {
            if (m_AffectedLines == null)
            {
                return;
            }

            if (!m_AffectedLines.Contains(line))
            {
                return;
            }

            if (m_AffectedLinesOld != null)
            {
                m_AffectedLinesOld.Clear();
                m_AffectedLinesOld = null;
            }
            m_AffectedLinesOld = new List<IVarLineInternal>(m_AffectedLines);

            m_AffectedLines.Remove(line);
        }

        /// <summary>
        /// The snapshot is taken only when none exists. A pending snapshot is kept until
        /// DeleteAffectedLinesOld or another line's processing consumes it, so the earliest state
        /// is preserved.
        /// </summary>
        public void RemoveCollision(IVarLineInternal line)
        {
            if (m_Collisions == null)
            {
                return;
            }

            if (!m_Collisions.VatCollisions.ContainsKey(line))
            {
                return;
            }

            if (m_CollisionsOld == null)
            {
                m_CollisionsOld = new List<IVarLineInternal>(m_Collisions.VarLines);
            }

            // Removes from the live dictionary of the collection, so HasCollisions drops to false
            // once the last entry goes.
            m_Collisions.VatCollisions.Remove(line);
        }
        #endregion
    }
}
