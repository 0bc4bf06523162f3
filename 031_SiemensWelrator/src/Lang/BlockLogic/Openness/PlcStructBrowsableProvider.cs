using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Openness.Mapper;
using Siemens.Automation.Openness.State;
using System;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   /// <summary>
   /// Implementation of the <see cref="IBrowsableProvider"/> for plc structs
   /// </summary>
   internal class PlcStructBrowsableProvider : IBrowsableProvider
   {
      private readonly Lazy<IEngineeringState> m_EngineeringState;
      private const string s_UdtModelType = "Siemens.Simatic.Lang.Model.Blocks.UserTypeData.UDT";


      /// <summary>
      /// Constructor with common <see cref="IEngineeringState">core runtime</see> for openness
      /// </summary>
      /// <param name="engineeringState">Lazy instance of <see cref="IEngineeringState"/></param>
      public PlcStructBrowsableProvider(Lazy<IEngineeringState> engineeringState)
      {
         if (engineeringState == null)
         {
            throw new ArgumentNullException("engineeringState");
         }
         m_EngineeringState = engineeringState;
      }

      bool IBrowsableProvider.TryGetBrowsable(IBrowsable inputBrowsable, IBrowsableTypeInfo browsableTypeInfo,
         string browsableTypeHint, out IBrowsable browsable)
      {
         browsable = null;

         // In migration mode no wrapper is handed out, so the raw browsable stays as it is; the
         // null check below is skipped in that case.
         if (m_EngineeringState.Value.MigrationMode)
         {
            return false;
         }

         if (inputBrowsable == null)
         {
            throw new ArgumentNullException("inputBrowsable", "inputBrowsable must not be null");
         }

         // Only the stored UDT model type is wrapped; an exact, case-sensitive match is required,
         // so derived or renamed types pass through unchanged.
         if (inputBrowsable.GetBrowsableType().TypeName != s_UdtModelType)
         {
            return false;
         }

         // PLC struct is exported as optional IBrowsable with not existing BrowsableTypeInfo
         browsable = new PlcStructWrapper(inputBrowsable);
         return true;
      }
   }
}
