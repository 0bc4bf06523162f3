using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.ManagerServices;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Services.Enum;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
    /// <summary>
    /// Wraps a member write so that one write can be skipped after the whole group has been
    /// written; the flag is one-shot and clears itself on the skipped write.
    /// </summary>
    public class TextObjectAttribute : ObjectAttribute
    {
        private bool writetoallmembers = false;

        public TextObjectAttribute(object obj, string memberName) : base(obj, memberName)
        {
			
        }
 
        /// <summary>
        /// Writes the value to the member, unless the write is to be
        /// skipped once because all group members are written; in that
        /// case the flag is reset.
        /// </summary>
        /// <param name="obj"></param>
        public override void WriteAttribute(Object obj)
        {
            // While the flag is set the value is not written to this member, and the next write
            // goes through again.
            if (ShouldWriteToAllGroupMembers == false)
            {
                base.WriteAttribute (obj);
            }
            else
            {
                ShouldWriteToAllGroupMembers = false;
            }		

        }

        /// <summary>
        /// Set this before a write that must not reach the single member; it is reset by the next
        /// WriteAttribute call.
        /// </summary>
        public bool ShouldWriteToAllGroupMembers 
        { 
            get
            {
                return writetoallmembers;
            }
            set
            {
                writetoallmembers = value;
            }
        }

    }
}
