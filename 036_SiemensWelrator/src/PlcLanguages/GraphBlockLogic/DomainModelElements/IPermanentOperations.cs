using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// Pre or post operations of the block, kept as networks. With no networks the operation counts
    /// as disabled.
    /// </summary>
    public interface IPermanentOperations : IContainCoreText
    {
        IDictionary<CultureInfo, string> Title { get; set; }
        IDictionary<CultureInfo, string> Comment { get; set; }

        /// <summary>
        /// List of all CompileUnits for PermanentOperations. 
        /// Using more then one CompileUnit is suitable for PreOperation.
        /// If no CompileUnits are present PermanentOperation is implicitly disabled.
        /// 
        /// Will be removed, please use PermanentOperationNetworks instead
        /// </summary>
        [System.Obsolete("Will be removed, please use PermanentOperationNetworks instead.", false)]
        IList<ICompileUnit> PermanentOperationList { get; }

        /// <summary>
        /// Use this in place of the obsolete list.
        /// </summary>
        IList<ILadFbdNetwork> PermanentOperationNetworks { get; }

        /// <summary>
        /// Appends a new network in the given language and returns its compile unit.
        /// </summary>
        ICompileUnit AppendPermanentOperation(NetworkLanguageType networkLanguage);

        ICoreText GetTitleAsCoreText();
    }
}
