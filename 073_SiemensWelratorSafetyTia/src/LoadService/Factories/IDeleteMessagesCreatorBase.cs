/*
 * Adds no members to IMessagesCreatorBase; it only names a narrower type.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    internal interface IDeleteMessagesCreatorBase : IMessagesCreatorBase
    {
    }
}
