using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.Services.AutoCompletion
{   
    /// <summary>
    /// Represents the API of the auto-completion support.
    /// </summary>
    public interface IAutoCompletionSupport
    {
        /// <summary>
        /// Solution provider for auto-completion service. Never null.
        /// </summary>
        IAutoCompletionSolutionProvider SolutionProvider { get;  }  
        
        /// <summary>
        /// A type converter which should be used. Never null.
        /// </summary>
        TypeConverter TypeConverter { get; }

        /// <summary>
        /// A listener for back-informing about the selected solution.
        /// </summary>
        ISelectedSolutionListener SelectedSolutionListener { get; }
                
        /// <summary>
        /// This options object can be used for customizing the service.
        /// </summary>
        IAutoCompletionOptions Options { get; }

        /// <summary>
        /// Gets the finish provider for the auto-completion service for the supplied text box.
        /// Only for internal use to support SelectedSolutionListener and workarounds for PVSW-23637, PVSW-26941
        /// </summary>
        /// <param name="textBox">The supplied text box.</param>
        /// <returns>The finish provider.</returns>
        IAutoCompletionFinishProvider GetFinishProvider(TextBox textBox);

    }
    
    /// <summary>
    /// Provides a factory for <see cref="IAutoCompletionSupport"/> implementations.
    /// </summary>
    public interface IAutoCompletionSupportFactory
    {
        /// <summary>
        /// Creates an AutoCompletionSupport for the given reference block
        /// </summary>
        /// <param name="referenceBlock">reference block to configure the supports behavior, capabilities etc.</param>
        /// <returns>an instance of type <see cref="IAutoCompletionSupport"/></returns>
        IAutoCompletionSupport Create(IBlock referenceBlock);
        
        /// <summary>
        /// Factory method for auto completion support for a supplied instruction service.
        /// </summary>
        /// <param name="controllerTarget">a valid controller target or a default controller target. Must not be null</param>
        /// <returns>an instance of type <see cref="IAutoCompletionSupport"/></returns>
        IAutoCompletionSupport Create(Automation.ObjectFrame.ICoreObject controllerTarget);
    }
    
}
