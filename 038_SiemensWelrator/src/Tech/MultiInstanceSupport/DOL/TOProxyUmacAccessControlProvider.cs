using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.Utility;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.TechnologicalService;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// This class is an ACP mapping provider for the TechnologicalDataBlockProxyData.
    /// This mapping will use access control information from the symbol table only.
    /// So, only the symbol table will be loading to perform user management operations
    /// for this type in the project tree UI by users without administration rights.
    /// </summary>
    /// <remarks>
    /// The name of the product shows up in the security facet if at least one object with different
    /// root object then the current project is selected in the project tree.
    /// </remarks>
    internal class TOProxyUmacAccessControlProvider : IAcpMappingProvider
    {
        /// <summary>
        /// For a given command the affected operations (object[,property[,subProperty]) must be returned.
        /// This method implements <see cref="IAcpMappingProvider.GetAcpOperationInfo"/>.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <returns>The affected operations</returns>
        public IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }
            var operationInfos = new List<AcpOperationInfo>();

            // Only the first command object decides the root object, so a command with no objects
            // yields no operations.
            if (!command.CommandObjects.IsNullOrEmpty())
            {
                var rootObj = GetAcpRootObject(command.CommandObjects[0]);
                // Objects that are not core objects give the empty root and add no operation.
                if (!rootObj.Equals(AcpRootObject.Empty))
                {
                    var operation = new AcpOperation(command.CommandID, null);
                    operationInfos.Add(new AcpOperationInfo(rootObj, operation));
                }
            }

            return operationInfos;
        }

        private static AcpRootObject GetAcpRootObject(object acpRootCoreObject)
        {
            ICoreObject obj = acpRootCoreObject.GetInterface<ICoreObject>();
            if (obj != null)
            {
                return new AcpRootObject(GetObjectType(obj));
            }

            return AcpRootObject.Empty;
        }

        private static string GetObjectType(ICoreObject acpRootCoreObject)
        {
             // The type name is the block data type with the subtype of the object appended, so
             // rights can be checked for each subtype.
             return TechnologicalDataBlockData.FullName + acpRootCoreObject.GetSubtype();
        }
    }
}
