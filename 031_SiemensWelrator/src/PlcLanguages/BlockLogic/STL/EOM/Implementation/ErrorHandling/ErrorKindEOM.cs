using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling
{
    /// <summary>
    /// Enum for all possible error kinds
    /// </summary>
    /// 
    /// Naming Convention
    /// 1st Part of Enum: general error Part
    /// 2nd Part: instance specific error part
    internal enum ErrorKindEOM
    {
        // none/unknown
        None,
        /// <summary>
        /// Undef sits beside None and is a separate value from it.
        /// </summary>
        Undef,

        // General error Part
        StatementListCompilerXml,

        // Statement instance specific error Part

        DuplicatedUId,
        
        // Template instance specific error Part
        TemplateCompilerNotSet,

        // Ident instance specific error Part
        IdentCreationError,

        // Call Instance specific error Part
        UserCallAndInstruction,
        /// <summary>
        /// Pairs with UserCallAndInstruction: a call needs exactly one of the two.
        /// </summary>
        NoUserCallOrInstruction,
        NoLibraryParameterFound,
        UnsupportedTemplateParameterValue,
        MissingTemplateParameter,
        UnsupportedTemplateParameter,
        TemplateParameterDefinedMultipleTimes,
        ActualParameterDefinedMultipleTimes,

        // Call Info Instance specific error Part
        CallInfoIsUnexpected,

        // Operand Instance specific error Part
        UnexpectedOperandCount,
        UnsupportedOperand,
        UnexpectedAccess,

        // Comment Instance specific error Part
        UnexpectedCommentCount,
        CommentPositionClash,
        
        // Label Instance specific error Part
        LabelUnexpected,
        
        // Instance DB Instance specific error Part
        UnexpectedInstanceDb,
        
        /// <summary>
        /// The members from here on carry no group comment and follow the naming convention by name
        /// alone.
        /// </summary>
        LinkedObjectNotFound,

        LineCommentDefinedMultiple,

        InvalidTemplateValueCombination,

        /// <summary>
        /// The instance for a call cannot be resolved.
        /// </summary>
        TheInstanceForACallCanNotBeResolved,

        // Unsupported Operation
        UnsupportedOperation
    }
}
