using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;



namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.DLC
{
   /// <summary>
   ///  Adapter implementing the  DLC IOperandTypeStringConverter to adapt a IFLGOperandTypeStringConverter exposed via the DLC for providing it to the deserialization mechanism
   /// </summary>
   /// <!-- This class is used over a dependency container. Therefore it has to implement a interface -->
   /// <since version="V18">Private</since>
   internal class OperandTypeStringConverterAdapter: IOperandTypeStringConverter
   {
      /// <summary>
      /// Holds the IFLGOperandTypeStringConverter
      /// </summary>
      private readonly IFLGOperandTypeStringConverter m_Converter;

      /// <summary>
      /// Constructor of <see cref="OperandTypeStringConverterAdapter"/>
      /// </summary>
      /// <param name="converter">IFLGOperandTypeStringConverter that will be used for the IOperandTypeStringConverter.</param>
      /// <because>Activator type must be public</because>
      public OperandTypeStringConverterAdapter(IFLGOperandTypeStringConverter converter)
      {
         // A null converter is rejected so that the forwarding members need no null check.
         if (converter == null)
         {
            throw new ArgumentNullException(nameof(converter));
         }

         // Only the four conversions that the FLG interface also offers are forwarded; all other
         // members throw.
         m_Converter = converter;
      }

      #region OperandTypeStringConverter

      /// <summary>
      /// Gets the <see cref="ISplSwType"/> for the <paramref name="operandTypeString"/>.
      /// </summary>
      /// <param name="operandTypeString">Type as string which is to be converted to a <see cref="ISplSwType"/>.</param>
      /// <returns>The <see cref="ISplSwType"/> or <c>null</c> in case the <paramref name="operandTypeString"/> cannot be converted</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetOperandSoftwareType(string operandTypeString)
      {
         // Unconvertible strings give whatever the wrapped converter returns, which its contract
         // says is null.
         return m_Converter.GetOperandSoftwareType(operandTypeString);
      }

      /// <summary>
      /// Gets the <see cref="TypeClass"/> for the <paramref name="operandTypeString"/>.
      /// </summary>
      /// <param name="operandTypeString">Type as string which is to be converted.</param>
      /// <returns>The <see cref="TypeClass"/> or <see cref="TypeClass.None"/> in case the <paramref name="operandTypeString"/> cannot be converted</returns>
      /// <since version="V18">Private</since>
      public TypeClass GetOperandType(string operandTypeString)
      {
         return m_Converter.GetOperandType(operandTypeString);
      }

      /// <summary>
      /// Gets the string representation of a <see cref="ISplSwType"/>.
      /// </summary>
      /// <param name="operandSoftwareType">Operand software type that is to be converted to a string (eg. Pointer, Any, Bool, Char, Byte, Word, DWord,...).</param>
      /// <returns>The string representation of the <paramref name="operandSoftwareType"/> or <c>null</c> for not supported/unknown <see cref="ISplSwType"/>.</returns>
      /// <since version="V18">Private</since>
      public string GetString(ISplSwType operandSoftwareType)
      {
         return m_Converter.GetString(operandSoftwareType);
      }

      /// <summary>
      /// Gets the string representation of the <see cref="TypeClass"/>.
      /// </summary>
      /// <param name="operandType">Operand type that is to be converted to a string (eg. Bool, Int, Float,...).</param>
      /// <returns>The string representation of the operandType or <c>null</c> for <see cref="TypeClass.None"/>.</returns>
      /// <since version="V18">Private</since>
      public string GetString(TypeClass operandType)
      {
         return m_Converter.GetString(operandType);
      }

      /// <summary>
      /// Not supported by this adapter.
      /// </summary>
      /// <param name="operandType">Type as TypeClass which is to be converted to a <see cref="ISplSwType"/>.</param>
      /// <returns>Never returns</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetOperandSoftwareType(TypeClass operandType)
      {
         // The FLG interface has no TypeClass to ISplSwType conversion, so this adapter cannot
         // provide one; callers must not reach it.
         throw new NotSupportedException();
      }

      /// <summary>
      /// Not supported by this adapter.
      /// </summary>
      /// <param name="typeString">Type as string which is to be converted.</param>
      /// <returns>Never returns</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetSplType(string typeString)
      {
         // Named-type resolution is not available through the FLG interface, so any call here
         // fails.
         throw new NotSupportedException();
      }

      /// <summary>
      /// Not supported by this adapter.
      /// </summary>
      /// <param name="operandType">Type which is to be converted.</param>
      /// <returns>Never returns</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetSplType(TypeClass operandType)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// Not supported by this adapter.
      /// </summary>
      /// <param name="ost">Type as ISplSwType which is to be converted</param>
      /// <returns>Never returns</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetSplType(ISplSwType ost)
      {
         throw new NotSupportedException();
      }

      /// <summary>
      /// Not supported by this adapter.
      /// </summary>
      /// <param name="type">Name of the type as TypeClass which is to be converted to a <see cref="ISplSwType"/>.</param>
      /// <param name="number">Number e.g. of the length of ANY type. 0 indicates that a number has not been specified.</param>
      /// <param name="name">Name for UDT.</param>
      /// <returns>Never returns</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetSplType(TypeClass type, uint number, string name)
      {
         // This overload also takes a number and a name, but it throws before reading any
         // argument, so their values never matter.
         throw new NotSupportedException();
      }

      #endregion OperandTypeStringConverter
   }
}
