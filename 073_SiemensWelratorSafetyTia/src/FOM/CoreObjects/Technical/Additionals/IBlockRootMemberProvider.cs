/*
 * Extends IInterface with a single get-only view of a block's root member, from which member data
 * can be reached.
 */
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.ObjectFrame.EngineeringServices.Containment;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    internal interface IBlockRootMemberProvider : IInterface
    {
        IMemberDataView RootMember { get; }
    }
}
