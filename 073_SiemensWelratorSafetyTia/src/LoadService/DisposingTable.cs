using System.Collections.Generic;

// <summary>
// Namespace of the class DisposingTable
// </summary>
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    #region Imports




    #endregion


    //ncrunch: no coverage start - because of safty-way testing logic ...
    /// <summary>
    /// Class DisposingTable describes a table combining 2 keys and a disposing flag
    /// m_Table... dictionary <PrimaryKey, dict<SecondaryKey, DisposingFlag>>
    /// </summary>
    internal class DisposingTable<T1, T2>
    {

        #region Fields

        /// <summary>
        /// The m_ Table
        /// </summary>
        private readonly Dictionary<T1, Dictionary<T2, bool>> m_Table;

        /// <summary>
        /// A Secondary key list
        /// </summary>
        private readonly List<T2> m_PredefinedSecondaryKeys;


        /// <summary>
        /// Initializes a new instance of the <see cref="DisposingTable{T1, T2}"/> class.
        /// </summary>
        public DisposingTable() : this(new List<T2>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisposingTable{T1, T2}"/> class.
        /// </summary>
        /// <param name="preSecondaryKeys"></param>
        private DisposingTable(IEnumerable<T2> preSecondaryKeys)
        {
            // The table starts empty, so IsAllDisposed is true until at least one pair is marked
            // initialized.
            m_Table = new Dictionary<T1, Dictionary<T2, bool>>();
            // The predefined keys are copied, so later changes to the caller's sequence do not
            // affect new rows.
            m_PredefinedSecondaryKeys = new List<T2>(preSecondaryKeys);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether [is all values are disposed].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is all disposed]; otherwise, <c>false</c>.
        /// </value>
        public bool IsAllDisposed
        {
            // A pair only counts once it has been set; a pair that was never set is not checked at
            // all, so an empty table reports true.
            get
            {
                //loop through primary keys
                foreach (T1 primaryKey in GetPrimaryKeys())
                {
                    //loop through secondary keys
                    foreach (T2 secondaryKey in GetSecondaryKeys(primaryKey))
                    {
                        if (!IsDisposed(primaryKey, secondaryKey))
                        {
                            // The first pair still marked initialized ends the scan.
                            return false;
                        }
                    }
                }
                return true;
            }
        }
        #endregion

        #region Methods private

        /// <summary>
        /// Gets all primary keys.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<T1> GetPrimaryKeys()
        {
            return m_Table.Keys;
        }

        /// <summary>
        /// Gets all secondary keys.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns></returns>
        private IEnumerable<T2> GetSecondaryKeys(T1 primaryKey)
        {
            if (m_Table.ContainsKey(primaryKey))
            {
                return m_Table[primaryKey].Keys;
            }
            // An unknown primary key yields an empty sequence instead of throwing.
            return new List<T2>();
        }

        /// <summary>
        /// Determines whether the specified primary key value is disposed for that secondary key value.
        /// </summary>
        /// <param name="primaryKey">The primary key.</param>
        /// <param name="secondaryKey">The secondary key.</param>
        /// <returns></returns>
        private bool IsDisposed(T1 primaryKey, T2 secondaryKey)
        {
            // A missing primary or secondary key reads as not disposed.
            return (m_Table.ContainsKey(primaryKey) && m_Table[primaryKey].ContainsKey(secondaryKey) && m_Table[primaryKey][secondaryKey]);
        }
        #endregion

        #region Methods public

        /// <summary>
        /// Sets the primary key\secondary key combination to be disposed.
        /// </summary>
        /// <param name="primaryKey">The  primary key.</param>
        /// <param name="secondaryKey">The secondary key.</param>
        public void SetDisposed(T1 primaryKey, T2 secondaryKey)
        {
            if (!m_Table.ContainsKey(primaryKey))
            {
                m_Table.Add(primaryKey, new Dictionary<T2, bool>());
                // A new row is seeded with every predefined secondary key as initialized before
                // the requested key is set, so IsAllDisposed also waits for those keys.
                CreateSecondaryKeys(primaryKey);
            }

            // Setting an existing pair overwrites its flag; setting it again is harmless.
            if (m_Table[primaryKey].ContainsKey(secondaryKey))
            {
                m_Table[primaryKey][secondaryKey] = true;
            }
            else
            {
                m_Table[primaryKey].Add(secondaryKey, true);
            }
        }

        /// <summary>
        /// Sets the primary key\secondary key combination to be initialized.
        /// </summary>
        /// <param name="primaryKey">The  primary key.</param>
        /// <param name="secondaryKey">The secondary key.</param>
        public void SetInitialized(T1 primaryKey, T2 secondaryKey)
        {
            if (!m_Table.ContainsKey(primaryKey))
            {
                m_Table.Add(primaryKey, new Dictionary<T2, bool>());
                CreateSecondaryKeys(primaryKey);
            }

            if (m_Table[primaryKey].ContainsKey(secondaryKey))
            {
                // Initialized is stored as false, the same value a predefined key gets when its
                // row is created.
                m_Table[primaryKey][secondaryKey] = false;
            }
            else
            {
                m_Table[primaryKey].Add(secondaryKey, false);
            }
        }

        private void CreateSecondaryKeys(T1 primaryKey)
        {
            // With the public constructor the predefined list is always empty, so no keys are
            // seeded.
            if (this.m_PredefinedSecondaryKeys.Count > 0)
            {
                foreach (T2 predefinedSecondaryKey in this.m_PredefinedSecondaryKeys)
                {
                    m_Table[primaryKey].Add(predefinedSecondaryKey, false);
                }
            }
        }
        #endregion
    }
    //ncrunch: no coverage end - because of safty-way testing logic ...
}
