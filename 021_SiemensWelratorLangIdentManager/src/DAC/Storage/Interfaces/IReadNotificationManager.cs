/*
 * Offers only Subscribe and Unsubscribe, neither of which takes arguments or returns a result.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces
{
   internal interface IReadNotificationManager
   {
      void Subscribe();

      void Unsubscribe();
   }
}
