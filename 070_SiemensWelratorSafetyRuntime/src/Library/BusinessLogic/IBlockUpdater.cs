/*
 * Sets a block's number, refreshes its loadable binary and offers an IDisposable lockout scope.
 */
using System;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
	internal interface IBlockUpdater
	{
		IDisposable LockoutTimestampAndCompileStateChanges();
		void SetBlockNumber(int number);
		void UpdateLoadableBinary();
	}
}
