using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>Provides common functions for GRAPH block logic.</summary>
    public static class GraphUtilities
    {
        /// <summary>Gets graph init service.</summary>
        /// <param name="codeBlock">code block</param>
        /// <returns>graph init service</returns>
        public static IGraphInitService GetGraphInitService(this ICodeBlock codeBlock)
        {
            // The service has to be initialized with the block before use, so callers always get
            // it ready.
            IGraphInitService service = codeBlock.CoreObject.LoadDlc<IGraphInitService>("GraphBlockLogic.GraphInitService");
            service.Init(codeBlock);
            return service;
        }

        /// <summary>Gets graph BIS Builder service.</summary>
        /// <param name="codeBlock">code block</param>
        /// <returns>graph BIS Builder service</returns>
        public static IGraphBISBuilder GetGraphBISBuilder(this ICodeBlock codeBlock)
        {
            var service = codeBlock.GetLanguageService<IGraphBISBuilder>();
            service.Init(codeBlock);
            return service;
        }

        /// <summary>Gets graph online service.</summary>
        /// <param name="codeBlock">code block</param>
        /// <returns>graph online service</returns>
        public static IGraphOnlineService GetGraphOnlineService(this ICodeBlock codeBlock)
        {
            // Unlike the BIS builder, this service is returned without Init.
            return codeBlock.GetLanguageService<IGraphOnlineService>();
        }

        /// <summary>Gets the graph text list manager.</summary>
        /// <param name="codeBlock">The code block.</param>
        /// <returns>graph text list manager</returns>
        public static IGraphTextListManager GetGraphTextListManager(this ICodeBlock codeBlock)
        {
            // A new text list manager is created for the block on every call.
            var factory = codeBlock.CoreObject.LoadDlc<IGraphTextListManagerFactory>("GraphBlockLogic.GraphTextListManagerFactory");
            return factory.CreateGraphTextListManagerForBlock(codeBlock);
        }
    }
}
