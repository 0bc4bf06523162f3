/*
 * A constant value exposed as display text and init info, with an Invalidate operation.
 */
namespace Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst
{
    using Siemens.Welrator.PlcLanguages.PLInterface;

    public interface IConstantValue
    {
        string DisplayString { get; }

        IInitInfo InitInfo { get; }

        void Invalidate();
    }
}
