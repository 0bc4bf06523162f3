/*
 * Extends the public operand with private and internal ident access, a settable type and data type
 * reference id, and a comparison against a type name.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   internal interface IOperandPrivate : IOperand, IIdentPrivate, IIdentInternal
   {
      IImType ImType { get; set; }

      int DataTypeReferenceId { get; set; }

      Boolean IsTypeNameDifferent(String typeName);
   }
}
