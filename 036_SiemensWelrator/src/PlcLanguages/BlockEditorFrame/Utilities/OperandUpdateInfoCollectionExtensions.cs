/*
 * Merges lists of operand update infos, keyed by integer, into a target collection, and provides a
 * dictionary-backed collection type for them. Add walks each source key, creates an empty list in
 * the target when the key is missing, then appends the source items. Existing target entries are
 * therefore extended, never replaced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    public static class OperandUpdateInfoCollectionExtensions
    {
        public static void Add(this IOperandUpdateInfoCollection targetOperandUpdateInfoCollection, IOperandUpdateInfoCollection sourceOperandUpdateInfoCollection)
        {
            // Both arguments are checked before iterating, so a null argument throws before the
            // target is changed.
            if (sourceOperandUpdateInfoCollection == null)
                throw new ArgumentNullException("sourceOperandUpdateInfoCollection");

            if (targetOperandUpdateInfoCollection == null)
                throw new ArgumentNullException("targetOperandUpdateInfoCollection");

            foreach (KeyValuePair<int, List<OperandUpdateInfo>> kvp in sourceOperandUpdateInfoCollection)
            {
                List<OperandUpdateInfo> operandUpdateInfoList;

                // Example: target {1:[a]} merged with source {1:[b], 2:[c]} becomes {1:[a, b],
                // 2:[c]}.
                if (!targetOperandUpdateInfoCollection.TryGetValue(kvp.Key, out operandUpdateInfoList))
                {
                    operandUpdateInfoList = new List<OperandUpdateInfo>();
                    targetOperandUpdateInfoCollection[kvp.Key] = operandUpdateInfoList;
                }

                // Items are copied into a target-owned list, so the source's list objects are
                // never stored in the target, although the items themselves are shared.
                operandUpdateInfoList.AddRange(kvp.Value);
            }
        }
    }

    [Serializable]
    public class OperandUpdateInfoCollection : Dictionary<int, List<OperandUpdateInfo>>, IOperandUpdateInfoCollection
    {
        public OperandUpdateInfoCollection()
        {
        }

        /// <summary>
        /// Serialization constructor that lets the serializable dictionary subclass restore its
        /// entries when deserialized.
        /// </summary>
        protected OperandUpdateInfoCollection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Copies the key/value pairs, but each value list is the same object as in the given
        /// dictionary.
        /// </summary>
        public OperandUpdateInfoCollection(IDictionary<int, List<OperandUpdateInfo>> dictionary)
            : base(dictionary)
        {
        }
    }
}
