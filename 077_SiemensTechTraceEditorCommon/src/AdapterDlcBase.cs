/*
 * Base class for IDlc adapters: the explicit IDlc members check that the object is not yet
 * detached, store or clear the working context, and then call protected virtual hooks that
 * subclasses override. Detach runs OnDetach, then clears the context and sets IsDetached. After
 * that, any Attach, PostAttach, PreDetach, Detach or Clone call throws ObjectDisposedException.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.TechTrace.Editor.Common
{
	abstract class AdapterDlcBase : IDlc
	{
		protected bool IsDetached { get; private set; }

		protected IWorkingContext WorkingContext { get; private set; }

		IWorkingContext IDlc.WorkingContext { get { return this.WorkingContext; } }

		PreDetachResults IDlc.CanUnload { get { return PreDetachResults.OK; } }

		string IDlc.ClassName { get { return this.GetType().FullName; } }

		bool IDlc.Attach (IWorkingContext workingContext)
		{
			ExceptionHelper.ThrowIfNull (workingContext, "workingContext");
			this.CheckForDetach();


			// The context is stored before OnAttach so the hook can read WorkingContext; a second
			// Attach before Detach simply replaces it.
			this.WorkingContext	= workingContext;

			return this.OnAttach();
		}

		void IDlc.PostAttach ()
		{
			this.CheckForDetach();

			this.OnPostAttach();
		}

		void IDlc.PreDetach ()
		{
			this.CheckForDetach();

			this.OnPreDetach();
		}

		void IDlc.Detach ()
		{
			this.CheckForDetach();

			this.OnDetach();

			this.WorkingContext	= null;
			this.IsDetached = true;
		}

		IDlc IDlc.Clone (IWorkingContext workingContext)
		{
			ExceptionHelper.ThrowIfNull (workingContext, "workingContext");
			this.CheckForDetach();

			return this.OnClone (workingContext);
		}

		protected virtual bool OnAttach ()
		{
			return true;
		}

		protected virtual void OnPostAttach ()
		{
		}

		protected virtual void OnPreDetach ()
		{
		}

		protected virtual void OnDetach ()
		{
		}

		protected virtual IDlc OnClone (IWorkingContext workingContext)
		{
			return null;
		}

		protected void CheckForDetach ()
		{
			if (this.IsDetached == true)
				throw new ObjectDisposedException (this.GetType ().FullName + " has already been disposed.");
		}
	}
}
