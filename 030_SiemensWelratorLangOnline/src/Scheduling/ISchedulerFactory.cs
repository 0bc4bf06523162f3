/*
 * Creates either a first-in-first-out scheduler or a thread-pool scheduler.
 */
namespace Siemens.Welrator.Lang.Online.Scheduling;
internal interface ISchedulerFactory
{
    IOnlineCommandScheduler CreateFirstInFirstOutScheduler();
    IOnlineCommandScheduler CreateThreadPoolScheduler();
}
