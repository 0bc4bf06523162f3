/*
 * Keeps one progress dialog per resource name in a hashtable. Generate returns the cached dialog
 * or creates and stores a new one. Remove releases the dialog and drops its entry. Attach
 * registers this instance as the IProgressDialogService, and PostAttach runs the base setup before
 * creating the dialog helper for this type.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.CommandHandling;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Dialog;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls.WizardBase;
using Siemens.Welrator.Hmi.Utah.Common.UIInterfaces;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// Generate and execute Progress Dialog.
	/// </summary>
	[UtahSnapInService]
	[StartupAttribute(ProjectTargets.None, StartupAttribute.StartupOptions.HasToBeLoadedBefore)]
	[UtahGlobal]
	public class ProgressDialogServiceUtah : ProgressDialogService
	{
		/// <summary>
		/// Maps each resource name to its IProgressDialog. Entries leave only through Remove.
		/// </summary>
		private Hashtable allProgressDialogs = new Hashtable(1);

		public ProgressDialogServiceUtah() : base()
		{
		}

		public override void Remove(string resourceName, Type destinationID)
		{
			IProgressDialog pgdlg = null ;
			
			IResource tmpResource = null ; 

			if (allProgressDialogs.ContainsKey (resourceName))
			{
				pgdlg = (IProgressDialog)allProgressDialogs[resourceName] ; 
				
				if ( null != pgdlg )
				{
					tmpResource = pgdlg as IResource ;
					
					if (null != tmpResource )
					{
						// Release is called only when the dialog also implements IResource. The
						// entry is removed either way.
						tmpResource.Release () ; 
					}
				}

				allProgressDialogs.Remove(resourceName);
			}
		}

		/// <returns>IProgressDialog object</returns>
		public override object Generate(string resourceName, string descriptionFile)
		{
			IProgressDialog dlg = null;
			// An empty name gives null and nothing is cached.
			if ("" != resourceName)
			{
				if (false == allProgressDialogs.Contains(resourceName))
				{
					dlg = new ProgressDialog(resourceName);
					// Calling Generate("Load", …) twice returns the same dialog, because the
					// second call finds the entry stored here.
					allProgressDialogs[resourceName] = dlg;
				}
				else
				{
					dlg = allProgressDialogs[resourceName] as IProgressDialog;
				}
			}
			return dlg;
		}

		public override void PostAttach()
		{
			base.PostAttach ();

			// Created after base.PostAttach, replacing any helper assigned earlier.
			dlgHelper = new ProgressDialogHelper(GetType());
		}

		/// <summary>
		/// Attach
		/// </summary>
		public override bool Attach(IContext context)
		{
			// The base Attach is not called. The context is stored directly in the inherited
			// field.
			this.context = context;
			if (this.context != null)
			{
				this.context.AddService(typeof(IProgressDialogService), this);
			}
			return true;
		}
	}
}
