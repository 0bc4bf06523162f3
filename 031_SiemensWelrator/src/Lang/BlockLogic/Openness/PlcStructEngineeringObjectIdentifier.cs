using System;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Openness.Mapper.ObjectIdentifier;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// Implements the <see cref="IEngineeringObjectIdentifier"/> for Plc structs
   /// </summary>
   internal class PlcStructEngineeringObjectIdentifier : IEngineeringObjectIdentifier
   {
      private readonly IBrowsable m_PlcStructBrowsable;

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="plcStructBrowsable"><see cref="PlcStructWrapper"/> using which this <see cref="PlcStructEngineeringObjectIdentifier"/> instance was instantiated</param>
      internal PlcStructEngineeringObjectIdentifier(IBrowsable plcStructBrowsable)
      {
         m_PlcStructBrowsable = plcStructBrowsable ?? throw new ArgumentNullException("plcStructBrowsable");
      }

      /// <summary>
      /// Returns Guid.Empty when the struct is deleted, is not a business logic object or has no
      /// core object, so callers must treat an empty Guid as "not resolvable".
      /// </summary>
      Guid IEngineeringObjectIdentifier.GetIdentifier()
      {
         // We return till the point core object can be accessed without null reference by IBrowsableProvider.GetEngineeringObject
         if (!m_PlcStructBrowsable.IsDeleted)
         {
            // A PlcStructWrapper qualifies here because it implements IBusinessLogicObject and
            // exposes the wrapped core object.
            var businessLogicObject = m_PlcStructBrowsable as Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject;
            if (businessLogicObject != null && businessLogicObject.CoreObject != null)
            {
               return businessLogicObject.CoreObject.Guid;
            }
         }

         return Guid.Empty;
      }
   }
}
