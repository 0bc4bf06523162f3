/*
 * Declares one event whose arguments are BlockTypeChangedEventArgs.
 */
using System;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IBlockTypeChanged
	{
		event EventHandler<BlockTypeChangedEventArgs> BlockTypeChanged;
	}
}
