using System;
using System.Collections;
using System.Security;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// This class is used to create simple const value objects with hidden dependency management
    /// </summary>
    [UtahManagerAttribute]
    [UtahLocal]
    public class ConstValueManager : HmiObjectManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConstValueManager() : base(TypeResolver.ConstValue)
        {
        }

        public override IHmiObject CreateHmiObject(HmiObjectHandle parent,
                                                    string name,
                                                    IDictionary initData,
                                                    CopyOptions options,
                                                    Guid id,
                                                    Type subType)
        {
            // Default locally is not allowed for const value,
            // i.e. we can't copy/cut+paste constValues, tags and areapointer
            if (CopyOptions.Default == options)
            {
                return null;
            }

            return base.CreateHmiObject(parent, name, initData, options, id, subType);
        }

        public override Type AllowHmiTypeForAllOtherHmiTypesAsParent()
        {
            // Const values accept any other HMI type as parent.
            return HmiType;
        }
    }
}
