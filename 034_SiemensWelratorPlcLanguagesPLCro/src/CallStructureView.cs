using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;

using Siemens.Automation.FrameApplication;
using Siemens.Automation.DomainServices.ChangeManagement;
using Siemens.Welrator.PlcLanguages.PLCrossRef.BasicImplementation;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Instances are the views, that embed a CallStructureControl.
    /// Hence, they are realized by deriving from the CrossRefView class of the BasicImplementation,
    /// that provides basic implementation of the interfaces required 
    /// for an implementation of a View, embedding a ...Control.
    /// </summary>
    internal sealed class CallStructureView : CrossRefView<CallStructureControl>
    {
        /// <summary>
        /// The base receives the settings path under which this view's options are kept, so the
        /// trailing slash is part of the key prefix.
        /// </summary>
        public CallStructureView()
            : base ( "PlcLanguages/PLCrossRef/CallStructure/ViewOptions/" )
        {
        }
    }
}
