using System;
using System.Drawing;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>
	/// An HMI project opened inside the workbench project: the project, its context, the router of its
	/// commands and the icon of its tree item.
	/// </summary>
	public class IntegratedUtahProject
	{
		private readonly IHmiProject project;
		private readonly ICommandRouter commandRouter;
		private readonly Icon projectIcon;

		public IntegratedUtahProject(IHmiProject project, ICommandRouter commandRouter, Icon projectIcon)
		{
			this.project = project;
			this.commandRouter = commandRouter;
			this.projectIcon = projectIcon;
		}

		public IHmiProject Project
		{
			get { return this.project; }
		}

		public IContext ProjectContext
		{
			get { return this.project != null ? this.project.ProjectContext : null; }
		}

		public ICommandRouter CommandRouter
		{
			get { return this.commandRouter; }
		}

		public Icon ProjectIcon
		{
			get { return this.projectIcon; }
		}
	}
}
