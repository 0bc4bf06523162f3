using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Instance;
using Siemens.Automation.CommonServices.Library.Support.Type;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   /// <summary>
   /// Provides the create type support for an UserDataType <see cref="IInstanceObject"/>
   /// </summary>
   public class UserDataTypeInstanceSupportProvider : ByCopyInstanceSupportProviderBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="UserDataTypeInstanceSupportProvider"/> class.
      /// </summary>
      /// <param name="userDataTypeInstanceLogicObject">The user data type instance logic object.</param>
      /// <exception cref="System.ArgumentNullException">userDataTypeInstanceLogicObject</exception>
      public UserDataTypeInstanceSupportProvider(UserDataTypeInstanceLogicObject userDataTypeInstanceLogicObject)
            : base(userDataTypeInstanceLogicObject)
      { }

      /// <summary>
      /// Gets the create type support for an UserDataType
      /// </summary>
      /// <returns>
      /// a <see cref="ICreateTypeSupport" />
      /// </returns>
      public override ICreateTypeSupport GetCreateTypeSupport()
      {
         // A new support object is created on every call, bound to this provider's instance
         // object.
         return new UserDataTypeCreateTypeSupport(InstanceObject);
      }
   }
}
