using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOLInternal.Rename
{
    /// <summary> Object containing the result of a renaming operation </summary>
    public readonly struct IdentManagerRenameResult
    {
        /// <summary> Whether the rename operation was successful </summary>
        public bool IsRenameSuccessful { get; }

        /// <summary>
        /// For each network, which operands are affected and need to be updated in order for the rename to take effect.
        /// If IsRenameSuccessful is false, this list is empty
        /// </summary>
        public IDictionary<int, List<OperandUpdateInfo>> UpdateInfos { get; }

        /// <summary>
        /// The dictionary is kept by reference, not copied, and null is not rejected here.
        /// </summary>
        public IdentManagerRenameResult(bool isRenameSuccessful, IDictionary<int, List<OperandUpdateInfo>> updateInfos)
        {
            this.IsRenameSuccessful = isRenameSuccessful;
            this.UpdateInfos = updateInfos;
        }
    }
}
