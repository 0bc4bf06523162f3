using System;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
    /// <summary>
    /// The numeric order of these kinds is relied on elsewhere and must not change.
    /// </summary>
    internal enum TypeInfoMemberKind
    {
        // WARNING: This order has an effect at OMS.BE, seams (GetExpectedMemberTypeData), see Issue 96337
        Scalar = 0,
        String = 1,
        Struct = 2,
        MultiInst = 3,
        ArrayOfScalar = 4,
        ArrayOfString = 5,
        ArrayOfStruct = 6,
        ArrayOfMultiInst = 7
    }
}
