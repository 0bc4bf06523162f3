namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Instructions
{
    /// <summary>
    /// No member has an explicit value, so numbering follows position. Inserting a member shifts
    /// every later value; appending does not.
    /// </summary>
    public enum RegisterBehavior
    {
        //Use only
        READ,
        //Def Only
        WRITE,    
        //Use and Def
        READ_WRITE,
        //Use if no operands
        READ_IF_NULL_OPERAND,
        //Def, but only with one operand
        WRITE_WITH_AR1,
        WRITE_WITH_AR2,
        //Def, but only without operand
        WRITE_WITH_ACCU1,
        WRITE_WITH_ACCU2,
        WRITE_WITH_ACCU3,
        WRITE_WITH_ACCU4,
        //Use and Def, but only without operand
        READ_WRITE_WITH_ACCU1,
        READ_WRITE_WITH_ACCU2,
        READ_WRITE_WITH_ACCU3,
        READ_WRITE_WITH_ACCU4
    }
}
