using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Automation.Features;
using Siemens.Welrator.Lang.Common.Attributes;
using Siemens.Welrator.Lang.Model.OOP;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface used to handle MethodBlock specific methods, such as retrieving ClassBlockInformation
    /// </summary>
    public interface IMethodBlock : IPlusCodeBlock
    {
        /// <summary>
        /// Gets the class block - the context in which this method block was created.
        /// </summary>
        /// <value>The class block.</value>
        IClassBlock ClassBlock { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is virtual.
        /// </summary>
        /// <value><c>true</c> if this instance is virtual; otherwise, <c>false</c>.</value>
        bool Virtual { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is override.
        /// </summary>
        /// <value><c>true</c> if this instance is override; otherwise, <c>false</c>.</value>
        bool Override { get; }

        /// <summary>
        /// Gets the method access level.
        /// </summary>
        Accessibility Accessibility { get; }
    }
}
