/*
 * Callback for Es2rtSaveFinished that receives only whether the saved runtime objects linked.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.ES2RT.Interfaces
{
	public delegate void Es2rtSaveFinishedEventHandler(bool linkResult);
}
