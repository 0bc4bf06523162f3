/*
 * Describes an expression ident through two read-allowed values: a fixed integer UID and an
 * optional integer constant, which is the only writable member.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident {
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

    /// <summary>
    /// An operand ident that stands for an expression, keyed by its BRIVOBEX UID.
    /// </summary>
    public interface IExpression : IOperand {
        [ReaderMode_ReadAllowedAttribute]
        [UseCase(UseCaseName = "GET_BRIVOBEX_UID", UseCaseDescription = "As a client I will get the internal BRIVOBEX UID.", Requirement = "IExpression_Data", RequirementDescription = "Data to represent a Expression ident.")]
        int BRIVOBEX_UID {
            get;
        }

        [ReaderMode_ReadAllowedAttribute]
        [UseCase(UseCaseName = "GET_SET_ConstantValue", UseCaseDescription = "As a client I will get or set the constant value that is covered by the expression ident.", Requirement = "IExpression_Data", RequirementDescription = "Data to represent a Expression ident.")]
        int? ConstantValue {
            get;
            set;
        }
    }
}
