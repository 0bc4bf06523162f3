/*
 * Holds one comment as a CoreTextAttribute together with a struct member name and an Mlc id
 * string. Further ICommentInfo nodes nest in a Queue, so children come out in the order they were
 * enqueued.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface ICommentInfo
    {
        CoreTextAttribute Comment { get; set; }

        string StructMemberName { get; set; }

        string MlcId { get; set; }

        Queue<ICommentInfo> Children { get; }
    }
}
