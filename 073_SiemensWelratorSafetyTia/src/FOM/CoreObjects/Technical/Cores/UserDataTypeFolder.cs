/*
 * Folder of user data types, fixed to the DataTypesUser folder type. It exposes its contents
 * either as UDTs, shallow or with the deep flag, or as generic failsafe objects, all through the
 * base class's GetAggregatedElements.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.MemberPermissions;
using Siemens.Automation.ObjectFrame.UserGroup;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Access;
using Siemens.Welrator.Safety.Interface.FOM.Services;
using System.Collections;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class UserDataTypeFolder : Folder, IUserDataTypeFolder
    {
        public UserDataTypeFolder(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory, IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory) :
            base(coreObject, failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory, FailsafeProgramFolderType.DataTypesUser)
        {
        }

        public IEnumerable<IUdt> Udts => GetAggregatedElements<IUdt>();

        /// <summary>
        /// Differs from Udts only by passing true to GetAggregatedElements.
        /// </summary>
        public IEnumerable<IUdt> UdtsDeep => GetAggregatedElements<IUdt>(true);

        /// <summary>
        /// Same aggregation as Udts, but requested as IFObject rather than IUdt.
        /// </summary>
        public IEnumerable<IFObject> FObjects => GetAggregatedElements<IFObject>();
    }
}
