/*
 * Block wrapper for user data types. The private constructor forces creation through
 * CreateUserType, which first adds three attribute-set types to the initializer. Block class, type
 * string and the non-optimized flag are fixed. The type category is Custom for user-library types,
 * System when an IsDerivedFrom link exists, and Standard otherwise. The block number is read from
 * IGeneralBlockSourceData.
 */
using System;
using Siemens.Welrator.Lang.IPI.Common;
using Siemens.Welrator.Lang.IPI.UserType;
using Siemens.Welrator.Lang.MC7plus.Meta;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockInterface.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Ipi
{
    internal class UserType : WellKnownBlock
    {
        #region construction

        private UserType(CoreObjectAccess.Initializer initializer)
            : base(initializer)
        {
        }

        public static UserType CreateUserType(CoreObjectAccess.Initializer initializer)
        {
            // These attribute sets must be registered on the initializer before the base
            // constructor runs, which is why they are added before construction.
            initializer.AttributeSetTypes.Add(typeof(ITimestampData));
            initializer.AttributeSetTypes.Add(typeof(ICoreTypeObjectAttributes));
            initializer.AttributeSetTypes.Add(typeof(IObjectOriginInfoData));
            return new UserType(initializer);
        }
        #endregion construction

        public override BlockClass BlockClass
        {
            get { return BlockClass.UserType; }
        }

        public override string BlockTypeString
        {
            get { return (IpiBlockType.UserType).AsString(); }
        }

        public override bool IsOptimizedBlock
        {
            get { return false; }
        }

        public override TypeCategoryEnum GetTypeCategory()
        {
            // The library check comes first, so a user-library type is Custom even if it also has
            // a derived-from link.
            if (IsUserLibType)
            {
                return TypeCategoryEnum.Custom;
            }

            // An existing IsDerivedFrom link marks the type as System, and a missing one as
            // Standard.
            ICoreObject typeEntry = GetLinkedObject(Siemens.Automation.ObjectFrame.CoreObject.IsDerivedFrom);
            if (typeEntry == null)
            {
                return TypeCategoryEnum.Standard;
            }

            return TypeCategoryEnum.System;
        }

        public override int GetNumber()
        {
            // The number is read through the attribute set on every call rather than being stored.
            return this.As<IGeneralBlockSourceData>().Number;
        }
    }
}
