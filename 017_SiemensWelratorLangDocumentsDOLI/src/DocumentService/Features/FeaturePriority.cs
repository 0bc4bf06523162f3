/*
 * Integer ranks for feature kinds; ObjectFrameTransaction is 2, ServiceSynchronizationFeature 3,
 * following ThreadSynchronization.
 */
namespace Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Features
{
	internal enum FeaturePriority
	{
		None = 0,
		ThreadSynchronization = 1,
		ObjectFrameTransaction,
		ServiceSynchronizationFeature,

		NameValidation = 50,
		Predicate = 100,
	}
}
