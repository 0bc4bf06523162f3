/*
 * Extends the code block call wrapper for library blocks with a version Guid and a method that
 * presets the called code block.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	public interface ILibBlockCallWrapper : ICodeBlockCallWrapper
	{
		Guid VersionGuid { get; }
		void PreSetCalledCodeBlock(IFCodeBlock block);
	}
}
