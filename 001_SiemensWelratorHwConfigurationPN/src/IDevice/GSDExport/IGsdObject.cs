/*
 * Models GSD export nodes as a tree: each node has an Id and a Location, writes itself as XML and
 * holds its children by category.
 */
using System.Collections.Generic;
using System.Xml;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.GSDExport
{
    /// <summary>
    /// Keys used to file children in AddChild and to fetch them with Children.
    /// </summary>
    enum ChildType
    {
        Dap,
        Module,
        Submodule,
        Interface,
        Port
    }
    internal interface IGsdObject
    {
        string Id { get; }
        int Location { get; }
        void CreateXml(XmlTextWriter writer);
        void AddChild(IGsdObject obj, ChildType type);        
        ICollection<IGsdObject> Children(ChildType type);  
    }
}
