/*
 * Carries display text for one operand (name, absolute name, type, section, constant value and
 * comment), plus flags for being local and being a constant.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic
{
    public interface IOperandDisplayInfo
    {
        string DisplayName { get; }

        string AbsoluteName { get; }

        string DisplayType { get; }

        bool IsLocal { get; }

        string DisplaySection { get; }

        bool IsConstant { get; }

        string DisplayConstantValue { get; }

        string Comment { get; }
    }
}
