using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The BackgroundLoadInfo type is used internally for background load to
	/// store result statistics and to sort the types for background load according
	/// to their kind.
	/// </summary>
	public class BackgroundLoadInfo 
	{
		public enum BackgroundLoadResult
		{
			Unhandled = 0,			// Unhandled case (never happens) 
			Loaded,					// Successfully loaded n objects
			NoLoadAlreadyInternal,	// Avoid recursive load (internal error)					
			NoLoadNotNecessary,		// Load not necessary (when - i.e. - all objects already loaded)							
			NoLoadInvokeRequired,	// Background load had to be stopped due to required invoke
			NoLoadNoManagerInstance,// Load did not take place due to missing manager instance
			Exception				// Load did not take case due to exception
		}

		internal string typeName;
		internal int sortOrder;
		internal ulong memoryLimitMB;
		/// <summary>
		/// Starting batch size for a load step; numberOfObjectsUpperLimit caps it and targetTime is
		/// the budget per step in milliseconds.
		/// </summary>
		internal int numberOfObjects = 100;							// We try to load that many objects
		internal int numberOfObjectsUpperLimit = 100;				// Number of objects to be loaded in one step maximum (unless objects/second are below the target)
		internal int targetTime = 40;								// Target time for load operation in milliseconds
		internal long numberOfObjectsLoaded;
		private List<int> objectsLoadedPerIteration = new List<int>();
		internal BackgroundLoadResult result;

		public BackgroundLoadInfo(string typeName)
		{
			this.typeName = typeName;
		}

		public List<int>  ObjectsLoadedPerIteration
		{
			get 
			{
				// The field is initialized at construction, so this guard only recreates the list
				// if it has been set to null.
				if (objectsLoadedPerIteration == null)
				{
					objectsLoadedPerIteration = new List<int>();
				}
				return objectsLoadedPerIteration;
			}
		}

		/// <summary>
		/// Equality compares only typeName, so two entries for the same type are equal whatever
		/// their statistics; the cast throws for a non-BackgroundLoadInfo argument and typeName
		/// must not be null.
		/// </summary>
		public override bool Equals(object o)
		{
            return typeName == ((BackgroundLoadInfo)o).typeName;
		}

		public override int GetHashCode()
		{
			return typeName.GetHashCode();
		}

	}
}
