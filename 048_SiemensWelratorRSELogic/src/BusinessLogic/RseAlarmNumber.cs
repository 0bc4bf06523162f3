/*
 * Assigns each error text list id within an alarm category a numeric alarm number and a postfix
 * for its category name. The first RseAlarmNumber built for a category becomes that category's
 * record: it takes the default number and registers itself with the RseAlarmManager. Later
 * instances for the same category look their id up in that record. If the id is new, they draw a
 * fresh number from the manager, add it to the record and store the record again. In every case an
 * instance keeps the record's index dictionary, and GetPostFixCategoryName reads that dictionary.
 */
namespace Siemens.Welrator.Rse.Logic.BusinessLogic
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
    using Siemens.Welrator.SystemDiagnosis.Sdel;
    using System.Globalization;

    internal class RseAlarmNumber
    {
        /// <summary>
        /// This offset is added to every number drawn from the manager's free-number counters. It
        /// is not added to the default number that the first entry of a category receives.
        /// </summary>
        public const uint c_AlarmNumberOffset = 0x60001B58;

        /// <summary>
        /// Only the category's first instance keeps this map; later instances set their own to
        /// null, so only the category record answers GetAlarmNumber.
        /// </summary>
        private Dictionary<int, uint> m_DictionaryErrorTextListIDAlarmNumber;   //Key = ErrorTextListId
        /// <summary>
        /// Holds the 1-based insertion position of each id in the category. Later instances point
        /// to the first instance's dictionary object, so they also see entries added after they
        /// were built.
        /// </summary>
        private Dictionary<int, uint> m_DictionaryErrorTextListIDIndex;         //Key = ErrorTextListId
        private uint m_DefaultAlarmNumber;
        private uint m_AlarmNumber;

        /// <summary>
        /// A null manager or an errorTextListID below 1 throws before any state is set.
        /// </summary>
        public RseAlarmNumber(RseAlarmManager rseAlarmManager, uint defaultAlarmNumber, AlarmCategoryTypeId categoryId, int errorTextListID)
        {
            if (rseAlarmManager == null)
            {
                throw new System.ArgumentNullException("rseAlarmManager");
            }
            if (errorTextListID < 1)
            {
                throw new System.ArgumentOutOfRangeException("errorTextListID");
            }
            m_DefaultAlarmNumber = defaultAlarmNumber;
            m_DictionaryErrorTextListIDAlarmNumber = new Dictionary<int, uint>();
            m_DictionaryErrorTextListIDIndex = new Dictionary<int, uint>();
            // The dictionaries must exist before this call, because the not-found branch calls Add
            // on this instance's own dictionaries.
            CalculateAlarmNumber(rseAlarmManager, categoryId, errorTextListID);
        }

        private void CalculateAlarmNumber(RseAlarmManager rseAlarmManager, AlarmCategoryTypeId categoryId, int errorTextListID)
        {
            // 1. Find Category
            RseAlarmNumber rseAlarmNumberCategory = rseAlarmManager.GetCategory(categoryId);
            // A missing category makes this instance the category record, so its own dictionaries
            // receive the first entry at index 1.
            if (rseAlarmNumberCategory == null)
            {
                // 2.1   Not found -> create category & add alarmNumber
                m_AlarmNumber = m_DefaultAlarmNumber;
                Add(errorTextListID, m_AlarmNumber);
                rseAlarmManager.InsertCategory(categoryId, this);
            }
            else
            {
                //  2.2   found -> check if ErrorText already present
                int tmpAlarmNumber = rseAlarmNumberCategory.GetAlarmNumber(errorTextListID);
                if (tmpAlarmNumber == -1)
                {
                    // 2.2.1    not present -> add alarmNumber
                    m_DictionaryErrorTextListIDAlarmNumber = null;
                    if (IsStandardMessage(categoryId))
                    {
                        m_AlarmNumber = rseAlarmManager.GetNextFreeStandardAlarmNumber() + c_AlarmNumberOffset;
                    }
                    else
                    {
                        m_AlarmNumber = rseAlarmManager.GetNextFreeAlarmNumber() + c_AlarmNumberOffset;
                    }
                    // Add cannot meet a duplicate key here, because the lookup just returned -1.
                    // Example: a record that holds id 4 at index 1 gets id 9 at index 2.
                    rseAlarmNumberCategory.Add(errorTextListID, m_AlarmNumber);
                    rseAlarmManager.UpdateCategory(categoryId, rseAlarmNumberCategory);
                    m_DictionaryErrorTextListIDIndex = rseAlarmNumberCategory.m_DictionaryErrorTextListIDIndex;
                }
                else
                {
                    // 2.2.2    present -> return alarmNumber
                    m_AlarmNumber = (uint)tmpAlarmNumber;
                    m_DictionaryErrorTextListIDIndex = rseAlarmNumberCategory.m_DictionaryErrorTextListIDIndex;
                }
            }
        }

        /// <summary>
        /// This is a flag test, so a category value that combines several flags counts as standard
        /// if the Standard bit is among them.
        /// </summary>
        private static bool IsStandardMessage(AlarmCategoryTypeId categoryId)
        {
            return (categoryId & AlarmCategoryTypeId.AlarmCategoryStandard) != 0;
        }

        private void Add(int errorTextListID, uint alarmNumber)
        {
            m_DictionaryErrorTextListIDAlarmNumber.Add(errorTextListID, alarmNumber);
            int numberOfEntries = m_DictionaryErrorTextListIDAlarmNumber.Count;
            // The index is the entry count right after the add, so the first id gets 1, the second
            // gets 2, and so on.
            m_DictionaryErrorTextListIDIndex.Add(errorTextListID, (uint)numberOfEntries);
        }

        public uint AlarmNumber { get { return m_AlarmNumber; } }

        /// <summary>
        /// Returns -1 when the id is absent or this instance's map is null; callers treat -1 as
        /// "not present".
        /// </summary>
        private int GetAlarmNumber(int errorTextListID)
        {
            int result;
            if (m_DictionaryErrorTextListIDAlarmNumber != null && m_DictionaryErrorTextListIDAlarmNumber.ContainsKey(errorTextListID))
            {
                uint tmp;
                m_DictionaryErrorTextListIDAlarmNumber.TryGetValue(errorTextListID, out tmp);
                result = (int)tmp;
            }
            else
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string for an unknown id and for the category's first entry. For later
        /// entries it returns "_" plus the position minus one in uppercase hex.
        /// </summary>
        internal string GetPostFixCategoryName(int errorTextListID)
        {
            string extension = "";
            if (m_DictionaryErrorTextListIDIndex.ContainsKey(errorTextListID))
            {
                uint index;
                if (m_DictionaryErrorTextListIDIndex.TryGetValue(errorTextListID, out index))
                {
                    // Example: index 2 becomes "_1", and index 17 becomes 16, which gives "_10".
                    if (index > 1)
                    {
                        index--;                                    //Presentation starts with 0
                        extension = "_" + index.ToString("X", CultureInfo.InvariantCulture);
                    }
                }
            }
            return extension;
        }
    }
}
