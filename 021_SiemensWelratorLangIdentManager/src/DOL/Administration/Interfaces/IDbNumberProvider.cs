/*
 * Supplies an item's DB number as an unsigned integer.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces {
    interface IDbNumberProvider {
        uint GetDbNumber();
    }
}
