using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Platform.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// TIS part of classic MDD information.
    /// </summary>
    public interface IMDDClassicServiceTis: IMDDServiceTis
    {
        /// <summary>
        /// Gets the number of code address trigger.
        /// </summary>
        /// <value>The number of code address trigger.</value>
        byte NumberOfCodeAddressTrigger { get; }
        /// <summary>
        /// Gets the result segmentation.
        /// </summary>
        /// <value>The result segmentation.</value>
        byte ResultSegmentation { get; }
        /// <summary>
        /// Gets the request segmentation.
        /// </summary>
        /// <value>The request segmentation.</value>
        byte RequestSegmentation { get; }
        /// <summary>
        /// Gets a value indicating whether [process or test mode via SDB0].
        /// </summary>
        /// <value><c>true</c> if [process or test mode via SDB0]; otherwise, <c>false</c>.</value>
        bool ProcessOrTestModeViaSdb0 { get; }
        /// <summary>
        /// Gets a value indicating whether [block status in recursive calls].
        /// </summary>
        /// <value><c>true</c> if [block status in recursive calls]; otherwise, <c>false</c>.</value>
        bool BlockStatusInRecursiveCalls { get; }

    }
} 
