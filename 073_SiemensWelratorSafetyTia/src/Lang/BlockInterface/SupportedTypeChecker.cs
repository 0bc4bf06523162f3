using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;

namespace Siemens.Welrator.Safety.Tia.Lang.BlockInterface
{
   /// <summary>
   /// Decides which data types a failsafe-compliant UDT member may use.
   /// </summary>
   internal class SupportedTypeChecker : ISupportedTypeChecker
   {
      private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
      private readonly IFailsafeKnowHowFactory m_KnowHowFactory;

      public SupportedTypeChecker(IFailsafeObjectFactory failsafeObjectFactory, IFailsafeKnowHowFactory knowHowFactory)
      {
         m_FailsafeObjectFactory = failsafeObjectFactory;
         m_KnowHowFactory = knowHowFactory;
      }

      /// <summary>
      /// Types other than UDT, or with no external object, fail before the failsafe object factory
      /// is asked.
      /// </summary>
      public bool IsFailsafeUdt(ISupportedType checkType)
      {
         // Check if the type is a failsafe compliant udt
         return checkType.OperandType == TypeClass.Udt
                && checkType.ExternalObject != null
                && m_FailsafeObjectFactory.TryCreate(checkType.ExternalObject, out IUdt udt)
                && udt.IsFailsafeCompliant;
      }

      /// <summary>
      /// Checks if the type is supported by failsafe or it is a failsafe udt
      /// </summary>
      public bool IsFailsafeUdtSupportedDataType(ISupportedType checkType)
      {
         // Blockparameter in 'Failsafe Function Blocks' do not allow these data types
         return checkType.OperandType != TypeClass.DB_ANY
                && checkType.OperandType != TypeClass.VARIANT
                && checkType.OperandType != TypeClass.VOID
                && (this.m_KnowHowFactory.FailsafeKnowHow.CanUseDataType(checkType.OperandType) || IsFailsafeUdt(checkType));
      }
   }
}
