/*
 * Records, for one line, which other lines collide with it, keyed by line and holding each line's
 * debug data address together with the kind of collision. Add replaces an existing entry for the
 * same line, and adding NoCollision removes the line instead. The dictionary is created in the
 * constructor, so Clear and lookups find it present. VarLines and ModifyCollisions return new
 * lists on every call, so a loop that reads them repeatedly builds a fresh copy each time. GetLine
 * finds a line by its collision kind.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// This class implements the collection of modify or force collisions and its causer lines.
    /// It needs additionally the line itself we are talking about.
    /// Basically the line itself is the causer line of a collision, but we need it additionally
    /// to track special car condition for forcing, because if forcing the line itself shows up in
    /// the collision list as a collision, precisely as a marginal collision.
    /// </summary>
    internal class VatCollisionCollection
    {
        #region member
        private IVarLineInternal m_VarLine;
        /// <summary>
        /// Holds at most one collision per line, because the line is the key.
        /// </summary>
        private Dictionary<IVarLineInternal, ModifyCollision> m_VatCollisions;
        #endregion

        #region properties
        internal IVarLineInternal VarLine
        {
            get { return m_VarLine; }
       
        }

        internal Dictionary<IVarLineInternal, ModifyCollision> VatCollisions
        {
            get { return m_VatCollisions; }
           
        }

        /// <summary>
        /// Builds a new list from the keys on each read, so changes to the returned list do not
        /// reach the dictionary.
        /// </summary>
        internal IList<IVarLineInternal> VarLines
        {
            get
            {
                if (m_VatCollisions != null)
                {
                    return new List<IVarLineInternal>(m_VatCollisions.Keys);
                }
                return null;
            }
        }

        internal IList<ModifyCollision> ModifyCollisions
        {
            get
            {
                if (m_VatCollisions != null)
                {
                    return new List<ModifyCollision>(m_VatCollisions.Values);
                }
                return null;
            }
        }

        /// <summary>
        /// Returns 0 rather than failing when the dictionary is absent.
        /// </summary>
        internal int Count
        {
            get
            {
                if (m_VatCollisions != null)
                {
                    return m_VatCollisions.Count;
                }
                return 0;
            }
        }
        #endregion
        #region constructor/destructor
        internal VatCollisionCollection(IVarLineInternal line)
        {
            m_VarLine = line;
            InitializeLists();
        }
        #endregion

        #region interface
        internal bool Add(VarLine line, AddressCollision collision)
        {

            // A line without a debug data address is rejected with false and nothing changes,
            // because the stored collision needs that address.
            if (line == null || line.Address == null || line.Address.DebugDataAddress == null)
            {
                return false;
            }

            if (!InitializeLists())
            {
                return false;
            }

            if (collision != AddressCollision.NoCollision)
            {
                // Dictionary.Add throws on a duplicate key, so an existing entry is removed first,
                // and the new collision replaces the old one.
                if (m_VatCollisions.ContainsKey(line))
                {
                    Remove(line);
                }

                ModifyCollision modifyCollision = new ModifyCollision();
                modifyCollision.address = line.Address.DebugDataAddress;
                modifyCollision.collision = collision;
                m_VatCollisions.Add(line, modifyCollision);
            }
            else
            {
                // NoCollision means the line no longer collides, so any entry for it is dropped,
                // and the call still returns true.
                Remove(line);
            }
            return true;
        }

        internal bool Remove(VarLine line)
        {
            if (line == null)
            {
                return false;
            }

            if (m_VatCollisions == null)
            {
                return false;
            }

            // A line that is not present counts as removed, so false comes only from a null line
            // or a missing dictionary.
            if (!m_VatCollisions.ContainsKey(line))
            {
                return true;
            }

            return m_VatCollisions.Remove(line);
        }

        internal void Clear()
        {
            m_VatCollisions.Clear();
        }

        /// <summary>
        /// Returns the first line whose collision equals the given kind, or null if none matches.
        /// Dictionary order is not defined, so which of several matching lines is returned is not
        /// fixed.
        /// </summary>
        internal IVarLine GetLine(AddressCollision addressCollision)
        {
            IVarLine varLine = null;

            if ((m_VatCollisions != null) && (m_VatCollisions.Count > 0))
            {
                foreach (KeyValuePair<IVarLineInternal, ModifyCollision> item in m_VatCollisions)
                {
                    AddressCollision AddressCollision = item.Value.collision;
                    if (addressCollision == AddressCollision)
                    {
                        varLine = item.Key;
                        break;
                    }
                }
            }

            return varLine;
        }
        #endregion

        #region help functions
        /// <summary>
        /// Creates the dictionary only once and always reports true, so existing entries survive
        /// repeated calls.
        /// </summary>
        private bool InitializeLists()
        {
            if (m_VatCollisions == null)
            {
                m_VatCollisions = new Dictionary<IVarLineInternal, ModifyCollision>();
            }
            return true;
        }
        #endregion
    }
}
