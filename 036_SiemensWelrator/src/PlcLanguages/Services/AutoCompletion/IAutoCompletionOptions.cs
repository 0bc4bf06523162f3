using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.Services.AutoCompletion
{   
    /// <summary>
    /// Options used by the auto-completion service.
    /// </summary>
    public interface IAutoCompletionOptions
    {               
        /// <summary>
        /// The kind of solutions to display 
        /// </summary>
        SearchKind Scope { get; set; }
        
        /// <summary>
        /// Gets the allowed data types.
        /// </summary>
        IPinTypeCollection AllowedTypes { get; }

        /// <summary>
        /// Gets or sets some custom solutions, which should be used exclusively for this service
        /// </summary>
        IList<IAutoCompletionCustomSolution> CustomSolutions { get; set; }
    }
}
