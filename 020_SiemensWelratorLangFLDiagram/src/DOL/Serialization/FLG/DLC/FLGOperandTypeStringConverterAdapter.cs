using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.Serialization.FLG;
using System;



namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLG.DLC
{
   /// <summary>
   /// Adapter implementing the ICSharp IOperandTypeStringConverter and holding the according DLC interface to provide it to client code
   /// </summary>
   /// <since version="V18">Private</since>
   internal class FLGOperandTypeStringConverterAdapter: IFLGOperandTypeStringConverter
   {
      /// <summary>
      /// Holds the IOperandTypeStringConverter
      /// </summary>
      private readonly IOperandTypeStringConverter m_Converter;

      /// <summary>
      /// Constructor of <see cref="FLGOperandTypeStringConverterAdapter"/>
      /// </summary>
      /// <param name="converter">IOperandTypeStringConverter that will be used for the IFLGOperandTypeStringConverter.</param>
      /// <because>Activator type must be public</because>
      public FLGOperandTypeStringConverterAdapter(IOperandTypeStringConverter converter)
      {
         // A null converter is rejected here so that every forwarded call can dereference it
         // without checking.
         if (converter == null)
         {
            throw new ArgumentNullException(nameof(converter));
         }

         // Every member forwards to this converter unchanged, so null results and TypeClass.None
         // results pass straight through.
         m_Converter = converter;
      }

      /// <summary>
      /// Gets the adapted IOperandTypeStringConverter
      /// </summary>
      /// <since version="V18">Private</since>
      public IOperandTypeStringConverter Converter
      {
         // The dependency resolver reads this property to get the original converter back instead
         // of wrapping the adapter again.
         get => m_Converter;
      }

      /// <summary>
      /// Gets the <see cref="ISplSwType"/> for the <paramref name="operandTypeString"/>.
      /// </summary>
      /// <param name="operandTypeString">Type as string which is to be converted to a <see cref="ISplSwType"/>.</param>
      /// <returns>The <see cref="ISplSwType"/> or <c>null</c> in case the <paramref name="operandTypeString"/> cannot be converted</returns>
      /// <since version="V18">Private</since>
      public ISplSwType GetOperandSoftwareType(string operandTypeString)
      {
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
   }
}
