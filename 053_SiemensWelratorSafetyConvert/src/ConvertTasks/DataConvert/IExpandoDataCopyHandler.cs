using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    /// <summary>
    /// Each method returns true only when data were actually copied, so callers can tell whether
    /// the block changed.
    /// </summary>
    public interface IExpandoDataCopyHandler
    {
        /// <summary>
        /// Add expando attributes to fIlassociation attribute set
        /// <para>this method support converting attribute set to both experimental or final version </para>
        /// </summary>
        /// <typeparam name="T">The type of attribute set</typeparam>
        /// <param name="fBlock">failsafe block</param>
        /// <param name="expandoToAttributeSetMapping">key value pair that key is expando name,value is attribute set property name</param>
        /// <returns>if converted or not</returns>
        bool CopyExpandoToFBlockInfoAttributeSet<T>(IFBlock fBlock,
            IDictionary<string, string> expandoToAttributeSetMapping) where T : class, IAttributeSet;

        /// <summary>
        /// Add expando attributes to FailsafeInfo attribute set
        /// </summary>
        /// <param name="fBlock"></param>
        /// <returns></returns>
        bool CopyExpandoToFailSafeInfo(IFBlock fBlock);

        /// <summary>
        /// Copy runtime group information from expandos to a comment line on a block reference
        /// </summary>
        /// <param name="fCpu">The cpu.</param>
        /// <returns>True, if the block is converted.</returns>
        bool CopyExpandoToRuntimegroupInfo(IFCpu fCpu);
    }
}
