/*
 * Exposes the structural constant that an implementing object is based on.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage.StructuralConstants;

namespace Siemens.Welrator.Lang.BlockInterface.Common._TypeDataImpl
{
    internal interface IStructuralConstantProvider
    {
        IStructuralConstant BaseConstant { get; }
    }
}
