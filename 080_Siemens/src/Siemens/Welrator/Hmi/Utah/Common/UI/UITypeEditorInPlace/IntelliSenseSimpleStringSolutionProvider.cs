using System;
using System.ComponentModel;
using System.Collections;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// A solutionprovider for simple string autocompletion
	/// </summary>
	public class IntelliSenseSimpleStringSolutionProvider : IntellisenseBaseSolutionProvider
	{
		/// <summary>
		/// Validity callbacks run only on collections with fewer than this many entries; larger
		/// ones give no solutions while callbacks are set.
		/// </summary>
		private const int MaxCallbackCheck				= 500;
		private IHmiObjectCollection autoCompletionHMIObjectCollection;
		int[] indexToObjectCollectionEntryMap;

		private string compatiblePropertyName;


		private IntelliSenseSimpleStringSolutionProvider()
		{
		}

		public IntelliSenseSimpleStringSolutionProvider(string propertyName)
		{
			compatiblePropertyName = propertyName;
		}

		/// <summary>
		/// A utililty method which returns a filled collection according to the current
		/// filter string using the additional selector
		/// </summary>
		/// <param name="managerHost">the manager host</param>
		/// <param name="context">the current context</param>
		/// <param name="objOnDevice">the current whiteside object</param>
		/// <param name="newFilterString">the new filter string</param>
		private void UpdateSolutionCollection(IManagerHost managerHost, IContext context, Object objOnDevice, String newFilterString)
		{
			// -------------------------------------------------------------------
			// part one: check if we need a new collection -----------------------
			// -------------------------------------------------------------------

			// Get The IHmiObjectCollection for the complete object. New Filterstring is not considered

			// determine the requested type
			IHmiObjects hmiObjects = null;
			// Worked out before the cache check so a cached collection of another type is thrown
			// away.
			Type requestedType = RequestedCompletionType();

			// determine current IHmiObject - needed to find out the device for selector DeviceFilter
			IHmiObject hmiObject = null;
			if (null != objOnDevice)
			{
				// Falls back to a plain object conversion when the instance is not an animation.
				hmiObject = IntellisenseBaseSolutionProvider.IHMIObjectFromAnimation(objOnDevice, context);

				if (null == hmiObject)
				{
					hmiObject = Common.Utils.Helpers.HmiObjectHelper.IHmiObjectFromObject(objOnDevice);
				}
			}

			// AdditionalSelector may be null; without a filter string it then stays null.
			MemberSelector hmiTypeSelector = AdditionalSelector as MemberSelector;

			// set the filter-string (this must be set permanently for asynchronous solution update )
			if (null != newFilterString && String.Empty != newFilterString)
			{
				// Matches the typed text against the property named at construction.
				LikeFilter likeFilter = new LikeFilter(compatiblePropertyName, newFilterString);
				if (null == hmiTypeSelector)
				{
					// Without an additional selector a new one is built, so the like filter always
					// has a selector to go into.
					hmiTypeSelector = new MemberSelector(new ExcludeFilter(false, false, true), likeFilter, null);
				}
				else
				{
					hmiTypeSelector.AddFilter(likeFilter);
				}
			}


			// A cached collection is kept when its type still matches; only its member selector is
			// replaced.
			if (null != autoCompletionHMIObjectCollection && autoCompletionHMIObjectCollection.HmiType == requestedType)
			{
				// there is already a collection, the only problem is that the
				// filter may have to be changed
				if (null != hmiObject)
				{
					// Limits solutions to objects on the same device as the edited object.
					DeviceFilter deviceFilter = new DeviceFilter(hmiObject.Device, hmiObject.HmiType, "AutoCompletion_SolutionProvider");
					if (null == hmiTypeSelector)
					{
						hmiTypeSelector = new MemberSelector(new ExcludeFilter(false, false, true), deviceFilter, null);
					}
					else
					{
						hmiTypeSelector.AddFilter(deviceFilter);
					}
				}
				autoCompletionHMIObjectCollection.MemberSelector = hmiTypeSelector;
			}
			else
			{
				// forget about the current collection and get a new one
				if (null != autoCompletionHMIObjectCollection)
				{
					// The old collection is disposed before the field is cleared, so its handles
					// are released.
					autoCompletionHMIObjectCollection.Dispose();
					autoCompletionHMIObjectCollection = null;
				}

				// requested type may be undefined
				if (null != requestedType)
				{
					// requested type is not undefined
					hmiObjects = managerHost[requestedType];
					if (null != hmiObjects)
					{
						// only implicit filter for device
						if (null != hmiObject)
						{
							DeviceFilter deviceFilter = new DeviceFilter(hmiObject.Device, hmiObject.HmiType, "AutoCompletion_SolutionProvider");
							if (null == hmiTypeSelector)
							{
								hmiTypeSelector = new MemberSelector(new ExcludeFilter(false, false, true), deviceFilter, null);
							}
							else
							{
								hmiTypeSelector.AddFilter(deviceFilter);
							}
						}

						// The collection is built from the selector alone; the filter string is
						// carried by the selector.
						autoCompletionHMIObjectCollection = hmiObjects.GetHmiObjectCollection(null, hmiTypeSelector);
					}
				}
			}
		}

		/// <summary>
		/// This method gets called when the filter string has changed
		/// The current context, manager host and whiteside object are retrieved and 
		/// provided as arguments to the UpdateSolutionCollection method.
		/// </summary>
		/// <param name="newFilterString">the new filter string</param>
		protected override void OnFilterStringChanged(String newFilterString)
		{
			// Reset the availability of more sophisticated filter
			indexToObjectCollectionEntryMap = null;

			// Without a context the cached collection is released and no solutions stay available.
			IContext context = IContext;
			if (null != context)
			{
				// retrieve underlying IManagerHost
				IManagerHost managerHost = context.GetService(typeof(IManagerHost)) as IManagerHost;
				if (null != managerHost)
				{
					// Any failure while rebuilding drops the collection, so later counts come back
					// as zero.
					try
					{
						// call the UpdateSolutionCollection method
						UpdateSolutionCollection(managerHost, context, typeDescriptorContext.Instance, FilterString); 
					}
					catch 
					{
						if (null != autoCompletionHMIObjectCollection)
						{
							autoCompletionHMIObjectCollection.Dispose();
							autoCompletionHMIObjectCollection = null;
						}
					}
				}
			}
			else
			{
				if (null != autoCompletionHMIObjectCollection)
				{
					autoCompletionHMIObjectCollection.Dispose();
					autoCompletionHMIObjectCollection = null;
				}
			}

			// fire the base class method which eventually raises the SolutionsAvailable event
			base.OnSolutionsAvailable();
		}

		/// <summary>
		/// This method returns the HMI object type which should be asked for completion.
		/// </summary>
		/// <returns>the requested type</returns>
		protected override Type RequestedCompletionType()
		{
			// An explicitly set completion type wins; otherwise the type comes from the edited
			// instance.
			Type requestedType = autoCompletionType;
			if (null == requestedType && null != typeDescriptorContext && null != typeDescriptorContext.Instance)
			{
				IHmiObject instanceAsHmiObject = typeDescriptorContext.Instance as IHmiObject;
				if (null != instanceAsHmiObject)
				{
					// HMI objects report their HMI type rather than their CLR type.
					requestedType = instanceAsHmiObject.HmiType;
				}
				else
				{
					requestedType = typeDescriptorContext.Instance.GetType();
				}
			}
			return requestedType;
		}

		/// <summary>
		/// This method gets called when the context has changed.
		/// </summary>
		/// <param name="newTypeDescriptorContext">the new context</param>
		protected override void OnTypeDescriptorContextChanged(ITypeDescriptorContext newTypeDescriptorContext)
		{
			// it is important to clear all Handles in case a new context is provided, because the Handles
			// relate to objects which belonged to another irevocably disposed context and therefore inaccessible.
			if (null != autoCompletionHMIObjectCollection)
			{
				// Handles from the old context cannot be used, so the cache must be dropped.
				autoCompletionHMIObjectCollection.Dispose();
				autoCompletionHMIObjectCollection = null;
			}
		}

		/// <summary>
		/// This method gets called when the type for which solutions should be raised,
		/// has changed.
		/// </summary>
		/// <param name="newType">the new type</param>
		protected override void OnCompletionTypeChanged(Type newType)
		{
			// The cached collection is of the old type and has to be rebuilt.
			if (null != autoCompletionHMIObjectCollection)
			{
				autoCompletionHMIObjectCollection.Dispose();
				autoCompletionHMIObjectCollection = null;
			}
		}

		/// <summary>
		/// Returns the number of solutions, restricted by the validity callbacks if there are any.
		/// </summary>
		/// <returns>the number of solutions in this provider</returns>
		protected override int DoGetSolutionCount()
		{
			int solutionCount = 0;
			if (null != autoCompletionHMIObjectCollection && 0 < autoCompletionHMIObjectCollection.Count)
			{
				try
				{
					solutionCount = autoCompletionHMIObjectCollection.Count;
					if (null != SolutionValidCallback)
					{
						int collectionCount = autoCompletionHMIObjectCollection.Count;
						solutionCount = 0;	// init
						// The index map is built at most once per filter string;
						// OnFilterStringChanged resets it to null.
						if (null == indexToObjectCollectionEntryMap && MaxCallbackCheck > collectionCount)
						{
							ArrayList validIndices = new ArrayList(collectionCount);
							IPropertyValid[] callbackArray = SolutionValidCallback;
							String propertyName = null;
							// Without a property name no entry is checked, so the count stays
							// zero.
							if (null != typeDescriptorContext && null != typeDescriptorContext.PropertyDescriptor)
							{
								propertyName = typeDescriptorContext.PropertyDescriptor.Name;
							}
							if (null != propertyName)
							{
								for(int i = 0; i < collectionCount; i++)
								{
									IHmiObject hmiObject = autoCompletionHMIObjectCollection[i];
									bool validHmiObject = (null != hmiObject);
									if(validHmiObject)
									{
										// Every non-null callback must accept the object; the
										// first rejection ends the check. Null callbacks leave the
										// result unchanged.
										for (int iCb = 0; iCb < callbackArray.Length; iCb++)
										{
											IPropertyValid propertyValid = callbackArray[iCb];
											if (null != propertyValid)
											{
												validHmiObject = propertyValid.IsValid(propertyName, hmiObject.Handle);
											}
											if (!validHmiObject)
											{
												break;
											}
										}
									}
									if(validHmiObject)
									{
										validIndices.Add(i);
									}
								}
							}
							// An empty map is left null, so the next count tries the check again.
							if (0 < validIndices.Count)
							{
								indexToObjectCollectionEntryMap = new int[validIndices.Count];
								// Example: 5 entries with entries 1 and 3 valid give the map {1,
								// 3} and a count of 2.
								validIndices.CopyTo(indexToObjectCollectionEntryMap);
							}
						}
						if (null != indexToObjectCollectionEntryMap)
						{
							solutionCount = indexToObjectCollectionEntryMap.Length;
						}
					}
				}
				catch(System.SystemException)
				{
					// A system exception clears the map so the next call starts over.
					solutionCount = 0;
					indexToObjectCollectionEntryMap = null;
				}
			}
			return solutionCount;
		}

		/// <summary>
		/// This method returns the wanted solution. The container is asked
		/// for solutions after the ShowDropDownList() method gets called.
		/// </summary>
		/// <param name="index">the index of the requested solution</param>
		/// <returns>the solution at the requested index</returns>
		protected override IAutoCompleteSolution DoGetSolution(int index)
		{
			IAutoCompleteSolution autoCompleteSolution = null;
			if (null != autoCompletionHMIObjectCollection && 0 < autoCompletionHMIObjectCollection.Count)
			{
				if (null != SolutionValidCallback)
				{
					// With callbacks set, the index is a position in the valid-index map, not in
					// the collection.
					if (null != indexToObjectCollectionEntryMap && index < indexToObjectCollectionEntryMap.Length)
					{
						try
						{
							int collectionEntryIndex = indexToObjectCollectionEntryMap[index];
							// Guards against the collection having shrunk since the map was built.
							if (collectionEntryIndex < autoCompletionHMIObjectCollection.Count)
							{
								string attributeValue = String.Empty;
								object handleObject = autoCompletionHMIObjectCollection[collectionEntryIndex];
								if (null != handleObject)
								{
									// use the handle
									try
									{
										// The value is read by reflection from a string property
										// named as the compatible property.
										System.Reflection.PropertyInfo propInfo = handleObject.GetType().GetProperty(compatiblePropertyName, typeof(string));
										if (null != propInfo)
										{
											// A non-string or missing value yields null; a missing
											// property leaves an empty string.
											attributeValue = propInfo.GetValue(handleObject, null) as string;
										}
									}
									catch(System.Exception)
									{
									}
								}
								// A solution is returned even when no value could be read.
								autoCompleteSolution = new IntelliSenseSimpleStringolution(attributeValue);
							}
						}
						catch(System.SystemException)
						{
							autoCompleteSolution = null;
						}
					}
				}
				else if (index < autoCompletionHMIObjectCollection.Count)
				{
					string attributeValue = String.Empty;
					object handleObject = autoCompletionHMIObjectCollection[index];
					if (null != handleObject)
					{
						// use the handle
						try
						{
							System.Reflection.PropertyInfo propInfo = handleObject.GetType().GetProperty(compatiblePropertyName, typeof(string));
							if (null != propInfo)
							{
								attributeValue = propInfo.GetValue(handleObject, null) as string;
							}
						}
						catch(System.Exception)
						{
						}
					}
					autoCompleteSolution = new IntelliSenseSimpleStringolution(attributeValue);
				}
			}
			return autoCompleteSolution;
		}

		/// <summary>
		/// The provider has to free the collection if solutions are not any more required
		/// </summary>
		protected override void DoFreeResources()
		{
			if (null != autoCompletionHMIObjectCollection)
			{
				autoCompletionHMIObjectCollection.Dispose();
				autoCompletionHMIObjectCollection = null;
			}
		}
	}
}
