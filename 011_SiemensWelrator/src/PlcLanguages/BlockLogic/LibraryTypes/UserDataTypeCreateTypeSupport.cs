using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Type;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Model.Blocks;
using System;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
   /// <summary>
   /// Implements the <see cref="Siemens.Automation.CommonServices.Library.Support.Instance.ICreateTypeSupport"/> for a <see cref="Siemens.Automation.CommonServices.Library.IInstanceObject"/>
   /// </summary>
   public class UserDataTypeCreateTypeSupport : CreateTypeSupportBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="UserDataTypeCreateTypeSupport" /> class.
      /// </summary>
      /// <param name="userDataTypeInstanceLogicObject">The user data type instance logic object.</param>
      /// <exception cref="System.ArgumentNullException">userDataTypeInstanceLogicObject</exception>
      public UserDataTypeCreateTypeSupport(IInstanceObject userDataTypeInstanceLogicObject)
            : base(userDataTypeInstanceLogicObject)
      {

      }

      /// <summary>
      /// Gets the name.
      /// </summary>
      /// <returns>The name.</returns>
      public override string GetName()
      {
         // Library type data keeps a dotted name, and only the last segment is used as the type
         // name, so "A.B.MyType" becomes "MyType".
         if (InstanceObject.CoreObject.GetAttributeSet<IGeneralBlockSourceData>().BlockLanguage == ProgrammingLanguage.IecPlLibraryTypeData)
         {
            // A name without a dot is returned whole.
            string name = InstanceObject.CoreObject.GetAttributeSet<Siemens.Automation.ObjectFrame.ICoreAttributes>().Name.Split('.').Last();
            return name;
         }

         return base.GetName();
      }

      /// <summary>
      /// Gets the version creator.
      /// </summary>
      public override IVersionCreator GetVersionCreator()
      {
         // Must stay in line with UserDataTypeTypeSupportProvider, which returns the same creators
         // for the same type.
         return new UserDataTypeVersionCreator();
      }

      /// <summary>
      /// Gets the type creator.
      /// </summary>
      public override ITypeCreator GetTypeCreator()
      {
         return new UserDataTypeTypeCreator();
      }
   }
}
