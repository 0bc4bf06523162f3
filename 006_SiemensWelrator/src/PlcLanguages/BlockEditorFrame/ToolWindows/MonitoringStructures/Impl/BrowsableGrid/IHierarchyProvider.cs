using System.ComponentModel;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid
{
    /// <summary>
    /// Tree navigation for the grid; Parent is null only at the root.
    /// </summary>
    internal interface IHierarchyProvider
    {
        /// <summary>
        /// <c>true</c> when there are children available, otherwise <c>false</c>
        /// </summary>
        /// <remarks>A call shall be a fast operation since it is heavily used in the grid. To keep the amount of recursive
        /// checks small it is a good idea to check only the upper two levels of the members.</remarks>
        [Category("Hierarchical Navigation")]
        [DisplayName("Has Childrens")]
        bool HasChildren
        {
            get;
        }


        /// <summary>
        /// Returns the parent of the current element or <c>null</c> when you are the root of the hierarchy.
        /// </summary>
        [Category("Hierarchical Navigation")]
        [DisplayName("Parent")]
        IBrowsable Parent
        {
            get;
        }


        /// <summary>
        /// The children of this object.
        /// </summary>
        [Category("Hierarchical Navigation")]
        [DisplayName("Children")]
        IBrowsableCollection Children
        {
            get;
        }
    }
}
