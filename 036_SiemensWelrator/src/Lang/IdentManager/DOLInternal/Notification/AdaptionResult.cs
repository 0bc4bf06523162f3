/*
 * Wraps a dictionary from network id to the operand updates needed in that network. The event
 * collector's transform method produces results of this shape.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Notification
{
    /// <summary>
    /// Maps networks to their to be adapted operand usages.
    /// </summary>
    public sealed class AdaptionResult
    {
        [NotNull]
        public Dictionary<int, List<OperandUpdateInfo>> Data { get; }

        public AdaptionResult([NotNull] Dictionary<int, List<OperandUpdateInfo>> data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            Data = data;
        }

        #region Static Members

        /// <summary>
        /// Shared instance with an empty dictionary. Callers must not add to Empty.Data, because
        /// that one dictionary is seen by every user of Empty.
        /// </summary>
        public static readonly AdaptionResult Empty = new AdaptionResult(new Dictionary<int, List<OperandUpdateInfo>>());

        #endregion
    }
}
