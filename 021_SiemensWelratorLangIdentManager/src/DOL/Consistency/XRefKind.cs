/*
 * Classifies a cross reference as operand, index or type.
 */
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency {
    enum XRefKind {

        Operand,
        Index,
        Type
    }
}
