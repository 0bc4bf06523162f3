/*
 * Builds a call tree from a coded tree through a tree builder.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces
{
    internal interface ICallTree
    {
        /// <summary>
        /// Build fills the WinForms TreeView it is given and returns a sequence of F-blocks.
        /// </summary>
        IEnumerable<IFBlock> Build (IDlc treeBuilder, ICodedTree codedTree, TreeView callerTree);
    }
}
