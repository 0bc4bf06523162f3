namespace Siemens.Welrator.PlcLanguages.StatementTextEditor
{
    /// <summary>
    /// Enumerates all possible types of segments which can be checked/created by and 
    /// recognized by the IXTXSegment based STXSyntaxChecker component.
    /// </summary>
    public enum SegmentType {
        /// <summary>
        /// Members have implicit values counted from 0 in declaration order. Add new members only
        /// at the end so existing values do not shift.
        /// </summary>
        Error,
        Unknown,
        Whitespace,
        CommentBlock, LineComment,
        Identifier, StructuringKeyword, ReservedWord, LanguageOperation, StandardFunction, PartialKeyword, SKZ, Constant, AbsoluteOperand, LabelTarget, Operation, FormalPara,
        Icon,
        Modifier,
        LinkingWord,
        TemplateParameter
    }


}
