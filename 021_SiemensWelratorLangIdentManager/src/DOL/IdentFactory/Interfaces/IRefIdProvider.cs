/*
 * Holds a settable current reference id and hands out new ids.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    internal interface IRefIdProvider
    {
        int ActRefId { get; set; }
    
        int GetNewRefId(); 
    }
}
