using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Dependency
{
	/// <summary>
	/// Required interface for dependency update,
	/// an operation that calculates all required and possible modification to a FLD made necessary by the change of some dependencies
	/// </summary>
	internal interface IFLDNetDependencyUpdate
	{
		/// <summary>
		/// ErrorLogger at time of DependencyUpdate is not the one used on the level above, because the Dependency update is made on a copy of the original FLD (for safety reasons) which has
		/// a different error logger.
		/// You should not use this ErrorLogger, it is like the current one not bound to a BlockInterface.
		/// </summary>
		/// <param name="errorLoggerProvider"></param>
		void ReplaceErrorLogger( Func<IErrorLogger> errorLoggerProvider );
	}
}
