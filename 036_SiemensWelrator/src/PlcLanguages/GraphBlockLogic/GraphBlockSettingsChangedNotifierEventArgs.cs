using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Event args to be used in <see cref="GraphBlockSettingsChangedNotifier"/>, it holds information about the block which changed, so clients can check whether they are interested in the events for a specific block.
    /// </summary>
    public class GraphBlockSettingsChangedNotifierEventArgs : EventArgs
    {
        /// <summary>
        /// CodeBlock member variable gets the changed code block.
        /// </summary>
        private ICodeBlock m_CodeBlock;

        /// <summary>
        /// Initializes an instance of the <see cref="GraphBlockSettingsChangedNotifierEventArgs"/> class.
        /// </summary>
        /// <param name="codeBlock">code block.</param>
        public GraphBlockSettingsChangedNotifierEventArgs(ICodeBlock codeBlock)
        {
            // Subscribers use this block to filter events, and null is not rejected.
            m_CodeBlock = codeBlock;
        }

        /// <summary>
        /// Gets the attribute <see cref="m_CodeBlock"/> which is the changed code block.
        /// </summary>
        public ICodeBlock CodeBlock => m_CodeBlock;
    }
}
