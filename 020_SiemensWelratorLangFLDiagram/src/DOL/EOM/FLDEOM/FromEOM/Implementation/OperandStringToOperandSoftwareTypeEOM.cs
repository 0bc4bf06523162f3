/*
 * Turns an operand type string into a software type through the injected converter. For a
 * non-blank string whose result has class Unknown and the name "Unknown" in any case, it rebuilds
 * the type through the compatibility wrapper factory from the same class, Rid and name.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation
{
    using System;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.API.TypeSystem;

  class OperandStringToOperandSoftwareTypeEOM
  {
    private IOperandTypeStringConverter m_OperandTypeConverter ;
 
    public OperandStringToOperandSoftwareTypeEOM(IOperandTypeStringConverter operandTypeConverter)
    {
        if (operandTypeConverter == null) throw new ArgumentNullException("operandTypeConverter");
        //----------------------------------------------------------------
        m_OperandTypeConverter = operandTypeConverter;
    }

    public ISplSwType GetOperandSoftwareType(string operandType)
    {
        // The converter is called even for null or whitespace input; its result is returned
        // unchanged in that case.
        var type = m_OperandTypeConverter.GetOperandSoftwareType(operandType); 
        if (String.IsNullOrWhiteSpace(operandType) == false)
        {
        if ( type.TypeClass == TypeClass.Unknown )
        {
            if (String.Equals(TypeClass.Unknown.ToString(), type.Name, StringComparison.OrdinalIgnoreCase))
            {
                //we need to create the SplSwType via the compatibility wrapper as we do not have the feedback
                type = SplTypes.GetCompatibilityWrapperFactory().CreateType(type.TypeClass, type.Rid, type.Name);
            }
        }
        }

        return type; 
    }
  }

}
