/*
 * Numbers the interconnection roles from 0 to 21; None and Undefined are the only names that share
 * a value (0), so a role stored as 0 appears under either name.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues
{
    /// <summary>Values of the Pn Mrp Interconnection Role attribute.</summary>
    public enum PnMrpInterconnectionRole
    {
        None = 0,
        Undefined = 0,
        AcPrim = 1,
        AcPrimCoupled = 2,
        AcSec = 3,
        Client = 4,
        ClientWithMPost = 5,
        Manager = 6,
        ManagerAuto = 7,
        ManagerWithFallback = 8,
        MimAc = 9,
        NotPartOfAnMrpInterconnection = 10,
        NotSelected = 11,
        PC = 12,
        PCC = 13,
        PM = 14,
        SCC = 15,
        TestClient = 16,
        MrpInterconnectionManager = 17,
        MrpInterconnectionPrimaryClient = 18,
        MrpInterconnectionPrimaryCoupledClient = 19,
        MrpInterconnectionSecondaryCoupledClient = 20,
        /// <summary>
        /// Differs from NotPartOfAnMrpInterconnection only in letters and case, yet the two are
        /// distinct values, 21 and 10.
        /// </summary>
        NotPartOfAMrPInterconnection = 21
    }
}
