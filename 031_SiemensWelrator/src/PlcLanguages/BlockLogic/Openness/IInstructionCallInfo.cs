using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// This interface defines common methods of an instruction call info.
    /// In addition you can clone the instruction call info.
    /// </summary>
    interface IInstructionCallInfo
    {
        /// <summary>
        /// This function sets the CommentListBeforeToken which sets the 
        /// comments after LocalVariableName and before the value.
        /// </summary>
        IList<CommentGOpns> CommentListBeforeToken { get; set; }

        /// <summary>
        /// Test if comment list before token is defined.
        /// </summary>
        bool IsCommentListBeforeTokenDefined { get; set; }

        /// <summary>
        /// This function defines an instruction token class after 
        /// the constructor was called. (Only commands)
        /// </summary>
        TokenOpns Token { get; set; }

        /// <summary>
        /// Test if token is defined.
        /// </summary>
        bool IsTokenDefined { get; set; }

        /// <summary>
        /// This function defines the comment list after instruction.
        /// </summary>
        IList<CommentGOpns> CommentListAfterToken { get; set; }

        /// <summary>
        /// Test if comment list after token is defined.
        /// </summary>
        bool IsCommentListAfterTokenDefined { get; set; }

        /// <summary>
        /// This function defines the instance. (Only Multi instance calls)
        /// </summary>
        InstanceOpns Instance { get; set; }

        /// <summary>
        /// Test if instance is defined.
        /// </summary>
        bool IsInstanceDefined { get; set; }

        /// <summary>
        /// This function defines the parameter list. (Only blocks)
        /// </summary>
        IList<ParameterOpns> ParameterList { get; set; }

        /// <summary>
        /// Test if parameter list is defined.
        /// </summary>
        bool IsParameterListDefined { get; set; }
    }
}
