using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG.Exchange
{
    /// <summary>
    /// common interface between FLDInstruction and FLDIndirectCall FLD net members
    /// </summary>
    public interface IExchangePartForFLG
    {
        /// <summary>
        /// Wires refer to this part by this UId, so it has to be unique in the net.
        /// </summary>
        bool AddUId(int uId);
        bool AddGate(string gate);
        /// <summary>
        /// Applies only where the target supports deactivated ENO generation, as shown by
        /// FLDTargetFlag.
        /// </summary>
        bool AddDisableENO(bool disableENO);
        bool AddCommentId(int commentId);
        /// <summary>
        /// The cardinality sets how many pins the template variable expands to.
        /// </summary>
        bool AddTemplateCardinality(string variableName, int cardinality);

        /// <summary>
        /// API v4 only. Template variables with operations can occur with automation datatypes.
        /// Now the square brackets tags() with 'AUTO' as operand are used to specify already in the instruction, which datatype should be Auto.<br/>
        /// <b>Note</b>The AddTemplateOperation() therfore supports <b>only</b> the specification of normal datatypes. <br/>
        /// For an API V4 network use this method only for 'normal' datatypes for automation dataypes (full automation or partial automation) use AddTemplateType() instad.
        /// </summary>
        /// <param name="variableName">the name of the variable</param>
        /// <param name="operation">the operation</param>"
        bool AddTemplateOperation(string variableName, string operation);

        /// <summary>
        /// API v4 only.<br/>
        /// <i> 20-03-26: There is currently no product UI use that creates network elements with datatype automation operands. However, as this API extension exists and there are changes
        /// in the implementation that prepare the compiler and code emitter to be able to deal with this and thus to be able to take messages due
        /// to this potential automation operands into account, it's a good idea to mention at least the most important information, which is that
        /// this set operation must not(!) be applied on non-automation datatype operands, such as 'Int'; for this the other standard 'set' operation
        /// AddTemplateOperation() should be used. For more information about what the semantics of TmpOut and Auto automation datatypes is and maybe
        /// even an example will be given in the future.</i>
        /// </summary>
        /// <param name="variableName">variable name of the AutoType</param>
        /// <param name="ost">software type which should be set for the AutoType</param>
        /// <param name="isAuto">full automation if true, partial automation if false. <br/></param>
        bool AddTemplateType(string variableName, ISplSwType ost, bool isAuto);
        /// <summary>
        /// The valid flag is stored separately, so an equation can be kept in the net while it is
        /// invalid.
        /// </summary>
        bool AddEquation(bool valid, string equation);
        /// <summary>
        /// Start marks the first view info entry; heigth and width are sizes, and xpos and ypos are
        /// the position.
        /// </summary>
        bool AddViewInfo(bool start, int heigth, int width, int xpos, int ypos);
        bool AddNegationForConnection(string pinName);
        bool AddInvisibleForConnection( string pinName);
    }
}
