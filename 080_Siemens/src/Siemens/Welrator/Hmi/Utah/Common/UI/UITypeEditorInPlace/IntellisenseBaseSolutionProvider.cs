using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Dynamics;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Text;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Base class for providers of auto-completion solutions.
	/// </summary>
	public abstract class IntellisenseBaseSolutionProvider : IAutoCompletionSolutionProvider
	{

        #region Fields

        /// <summary>
        /// The TypeDescriptorContext in which we are working on.
        /// (This is necessary to ascertain the Type of the edited property).
        /// </summary>
        protected ITypeDescriptorContext typeDescriptorContext = null;

        /// <summary>
        /// This variable can be used to overwrite the autoCompletionType
        /// received through the IAutoCompletionSolutionProvider interface and
        /// the type received through the typeDescriptorContext.
        /// (This is very helpful for the plugTo Action where we do not have the type infomation
        /// available in our subcontrols but rather a parameter involving two different types).
        /// </summary>
        protected System.Type autoCompletionType = null;

        /// <summary>
        /// Here the AutoCompletion Provider is called back.
        /// Contains parameters off the type HmiObjectManager that
        /// determine whether a Solution is to be accepted (valid) or not.
        /// </summary>
        private IHmiObjectMemberSelector additionalSelector = null;

        /// <summary>
        /// Array that contains the PropertyValidCallback objects through
        /// which the objects of the type whose properties are to checked.
        /// </summary>
        IPropertyValid[] solutionValidCallback = null;

        /// <summary>
        /// Can be used to remember the actual private variable.
        /// This way we know if the filter has changed and the list has to
        /// be refreshed.
        /// </summary>
        private string filterString = null;

        #endregion Fields

        public event EventHandler SolutionsAvailable;
		#region IAutoCompletionSolutionProvider Members

        /// <summary>
        /// The Type that is accepted as Solution by the derived class.
        /// This Type may override the Type provided by the TypeDescriptorContext.
        /// This override can be necessary e.g. for the PlugTo-Action.
        /// </summary>
        public virtual System.Type CompletionType
        {
            set
            {
                // Only a real change triggers OnCompletionTypeChanged, so repeated assignment of
                // the same type does not reload solutions.
                if (value != this.autoCompletionType)
                {
                    this.autoCompletionType = value;
                    OnCompletionTypeChanged(this.autoCompletionType);
                }
            }
        }

        ITypeDescriptorContext IAutoCompletionSolutionProvider.TypeDescriptorContext
        {
            set
            {
                // Reference comparison; assigning the same context again does not notify derived
                // classes.
                if ( (value != this.typeDescriptorContext) )
                {
                    this.typeDescriptorContext = value;
                    this.OnTypeDescriptorContextChanged( this.typeDescriptorContext );
                }
            }
        }

        IHmiObjectMemberSelector IAutoCompletionSolutionProvider.AdditionalSelector
        {
            set
            {
                this.additionalSelector = value;
            }
        }

        IPropertyValid[] IAutoCompletionSolutionProvider.SolutionValidCallback 
        {
            set
            {
                // The callbacks are kept only if at least one entry is non-null; an array of only
                // nulls, an empty array or null all store null. When kept, the whole array is
                // stored, nulls included.
                this.solutionValidCallback = null;
                if ( null != value && 0 < value.Length)
                {
                    for (int i = 0; i < value.Length;i++)
                    {
                        if ( null != (value[i]) )
                        {
                            this.solutionValidCallback = value;
                            break;
                        }
                    }
                }
            }
        }

		int IAutoCompletionSolutionProvider.Count
		{
			get
			{
                return this.DoGetSolutionCount();
			}
		}

        IAutoCompleteSolution IAutoCompletionSolutionProvider.this[int index]
        {
            get
            {
                // Out-of-range indexes give null instead of throwing; the count is queried again
                // on each access, so it reflects the current solution list.
                if (0 <= index && index < this.DoGetSolutionCount())
                {
                    return this.DoGetSolution(index);
                }
                else
                {
                    return null;
                }
            }
        }

		void IAutoCompletionSolutionProvider.FreeResources()
		{
			this.DoFreeResources();
		}

        string IAutoCompletionSolutionProvider.Filter
        {
            set
            {
                if (filterString != value)
                {
                    filterString = value;
                    // Notified only when the filter text actually differs; null and empty count as
                    // different.
                    OnFilterStringChanged(filterString);
                }
            }
        }

		#endregion

        /// <summary>
        /// Utility method that returns the Screen Item the IAnimationView is working on.
        /// </summary>
        /// <param name="sourceObject">The sourceObject that is tested if it is an IAnimationView.</param>
        /// <param name="context">The context that should be used. If this parameter is null the context service is tried to accquire</param>
        /// <returns>Returns the Screen Item the IAnimationView is currently working on.
        /// Returns null if no Screen Item is currently selected or no IContext is available.
        /// 
        /// The sourceObject parameter is not an IAnimationView.</returns>
        internal static IHmiObject IHMIObjectFromAnimation(object sourceObject, IContext context)
        {
            if (sourceObject is IAnimationView)
            {
                HmiObjectHandle hmiObjHndl = ((IAnimationView)sourceObject).SelectedObject;
                // An empty handle yields null without looking up a context.
                if (!hmiObjHndl.IsEmpty)
                {
                    IContext cntxt = context;
                    // The given context takes priority; the source object is asked for one only
                    // when none was passed.
                    if (null == cntxt && sourceObject is System.IServiceProvider)
                    {
                        cntxt = ((System.IServiceProvider)sourceObject).GetService(typeof(IContext)) as IContext;
                    }
                    if (null != cntxt)
                    {
                        return hmiObjHndl.GetHmiObject(cntxt);
                    }
                }
            }

            return null;
        }

        #region Internal Methods

        protected virtual void OnSolutionsAvailable()
        {
            // Copying the delegate to a local first would keep a handler removed between check and
            // call from causing a null call.
            if (this.SolutionsAvailable != null)
                this.SolutionsAvailable(this, new EventArgs());
        }

        #endregion

        #region Protected Methods

        protected virtual void DoFreeResources()
		{
			// Empty here
			// Overwrite if neccessary
		}

        /// <summary>
        /// Derived classes may overwrite this method to react if the TypeDescriptorContext changes
        /// </summary>
        /// <param name="newTypeDescriptorContext">newTypeDescriptorContext</param>
        protected virtual void OnTypeDescriptorContextChanged(ITypeDescriptorContext newTypeDescriptorContext)
        {
            // Empty here
            // Overwrite if neccessary
        }

        /// <summary>
        /// Try to ascertain which type should be shown in the Completer.
        /// If internal Type variable (autoCompletionType) not null
        /// return that type otherwise try to ascertain from TypeDescriptorContext.
        /// </summary>
        /// <returns>When no special Type is requested null is returned</returns>
        protected virtual System.Type RequestedCompletionType()
        {
            // An explicitly set completion type overrides whatever the descriptor context says.
            if (null != this.autoCompletionType)
            {
                return this.autoCompletionType;
            }

            if (null != this.typeDescriptorContext && null != this.typeDescriptorContext.PropertyDescriptor)
            {
                // For handle properties the declared type says nothing about the target, so the
                // type is taken from the handle currently stored in the instance.
                if (typeof(HmiObjectHandle) == this.typeDescriptorContext.PropertyDescriptor.PropertyType)
                {
                    if (null != this.typeDescriptorContext.Instance)
                    {
                        object propValue = this.typeDescriptorContext.PropertyDescriptor.GetValue(this.typeDescriptorContext.Instance);
                        if (null != propValue)
                        {
                            // A property value that is not a handle, or a missing instance, falls
                            // through and gives null.
                            if (typeof(HmiObjectHandle) == propValue.GetType())
                            {
                                return ((HmiObjectHandle)propValue).HmiType;
                            }
                        }
                    }
                }
                else
                {
                    return this.typeDescriptorContext.PropertyDescriptor.PropertyType;
                }
            }

            return null;
        }
        #endregion

		#region Internal Methods for derived Classes

        /// <summary>
        /// Retrieve the IContext.
        /// </summary>
		protected IContext IContext
		{
			get
			{
                IContext context = null;
                // The context is looked up in order: from the instance as an HMI object, then
                // through its component site, then through the instance as a service provider; the
                // first non-null result wins.
                if (null != this.typeDescriptorContext && null != this.typeDescriptorContext.Instance)
                {
                    IHmiObject hmiObj = this.typeDescriptorContext.Instance as IHmiObject;
                    if (null != hmiObj)
                    {
                        context = hmiObj.Context;
                    }
                    if (null == context)
                    {
                        IComponent component = this.typeDescriptorContext.Instance as IComponent;
                        if (null != component)
                        {
                            ISite site = component.Site;
                            if (null != site)
                            {
                                context = site.GetService(typeof(IContext)) as IContext;
                            }
                        }
                    }
                    if (null == context)
                    {
                        System.IServiceProvider svcPrv = this.typeDescriptorContext.Instance as System.IServiceProvider;
                        if (null != svcPrv)
                        {
                            context = svcPrv.GetService(typeof(IContext)) as IContext;
                        }
                    }
                }
                return context;
			}
		}

        protected IHmiObjectMemberSelector AdditionalSelector
        {
            get
            {
                return this.additionalSelector;
            }
        }

        protected IPropertyValid[] SolutionValidCallback
        {
            get
            {
                return this.solutionValidCallback;
            }
        }

        protected string FilterString
        {
            get
            {
                return this.filterString;
            }
        }

        /// <summary>
        /// Called when completion type has changed.
        /// Derived classes can override to react and reload the solution list.
        /// Parameter newType might be null if no CompletionType is available.
        /// </summary>
        /// <param name="newType">The new type of the completion list.</param>
        protected abstract void OnCompletionTypeChanged(Type newType);

        /// <summary>
        /// Called when the filter has changed
        /// Derived classes can override to react and reload the solution list.
        /// </summary>
        /// <param name="newFilterString">The new filter string for the completion list.</param>
        protected abstract void OnFilterStringChanged(string newFilterString);

        /// <summary>
        /// Called to return the concrete Solution object at the given index.
        /// The size of the collection is given through the property Count.
        /// </summary>
        /// <param name="indexOfSolution">Index of the Solution Object</param>
        /// <returns>Returns the concrete Solution Object at this index.
        /// Returns null if index is out of range.</returns>
        protected abstract IAutoCompleteSolution DoGetSolution(int indexOfSolution);

        /// <summary>
        /// Called to retrieve the number of items available in the Solution List.
        /// </summary>
        /// <returns>Returns the current count of available Solution items in this Provider.</returns>
        protected abstract int DoGetSolutionCount();

        #endregion

    } // End of IntellisenseSoltionProvider
}
