using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base
{
    /// <summary>
    /// Holds the level and column fixed when the node was wrapped and caches the text built by the
    /// subclass.
    /// </summary>
    internal abstract class BaseNodePrinter : INodePrinter
    {
        #region Fields

        private readonly int m_Level;
        private readonly int m_Column;
        private IList<string> m_OutputText;

        #endregion

        #region Constructor

        protected BaseNodePrinter(int level, int column)
        {
            m_Level = level;
            m_Column = column;
        }
        #endregion
        #region Public Methods

        // abstract methods to be overriden by subclasses
        #region INodePrinter Members

        /// <summary>
        /// Gets OutputText.
        /// </summary>
        /// <returns>An IList<string></returns>
        protected abstract IList<string> GenerateOutputText();

        #endregion

        #endregion

        #region Properties

        // abstract properties to be overriden by subclasses
        #region INodePrinter Members
        /// <summary>
        /// Printable string representation of the node
        /// </summary>
        public IList<string> OutputText
        {
            get
            {
                // The text is built on first read and cached, so later changes to the node are not
                // shown. A null result is not cached, so GenerateOutputText runs again on the next
                // read.
                return m_OutputText ?? (m_OutputText = GenerateOutputText());
            }
        }


        /// <summary>
        /// Gets printer node for DOLNode.SonFirst
        /// </summary>
        public abstract INodePrinter First { get; }

        /// <summary>
        /// Gets printer node for DOLNode.SonLast
        /// </summary>
        public abstract INodePrinter Last { get; }

        /// <summary>
        /// Gets printer node for DOLNode.Left
        /// </summary>
        public abstract INodePrinter Left { get; }

        /// <summary>
        /// Gets printer node for DOLNode.Right
        /// </summary>
        public abstract INodePrinter Right { get; }

        /// <summary>
        /// Gets printer node for DOLNode.Parent
        /// </summary>
        public abstract INodePrinter Parent { get; }

        /// <summary>
        /// Gets Level.
        /// </summary>
        /// <returns>An int</returns>
        public int Level
        {
            get {
                return m_Level;
            }
        }

        /// <summary>
        /// Gets Column.
        /// </summary>
        /// <returns>An int</returns>
        public int Column
        {
            get {
                return m_Column;
            }
        }
        #endregion

        #endregion
    }
}
