using System.Collections;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What the open dialog shows of a project file: its name, icon, path, the start infos of the
	/// applications that open it, and the integrations (e.g. STEP7) it belongs to.
	/// </summary>
	public interface IProjectFileInfo
	{
		string[] Integration { get; }
		string DisplayName { get; }
		Icon FileIcon { get; }
		string File { get; }
		IDictionary StartInfos { get; }
	}
}
