using System;
using System.Resources;
using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Registered as a global snap-in service, yet it creates no tooltip resources.
    /// </summary>
    [UtahSnapInService]
    [UtahGlobal]
    public class TooltipGenerator : IResourceGenerator, ILoadable
    {
        /// <summary>
        /// if the tool bar generator is already handled or not
        /// </summary>
        private bool handled;

        /// <summary>
        /// ctor
        /// </summary>
        public TooltipGenerator()
        {
        }

        /// <summary>
        /// generate the specific resource instance
        /// </summary>
        /// <param name="descriptionFile">xml file to describle the resource</param>
        public object Generate(string descriptionFile)
        {
           // Always null; callers must expect no resource from this generator.
           return null;
        }

        /// <summary>
        /// generate the specific resource instance
        /// </summary>
        public object Generate(string resourceName, string descriptionFile)
        {
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty array.
        /// </summary>
        public IResource[] Generate(IContext commandContext, System.Resources.ResourceManager rm, System.Data.DataSet dataSet)
        {
            return null;
        }

        /// <summary>
        /// generate the specific resource instance
        /// </summary>
        public object Generate(string resourceName, string parentName, CommandEventHandler handler, string descriptionFile)
        {
            // Forwards to the description-file overload, so it returns null too.
            return this.Generate(descriptionFile);
        }

        /// <summary>
        /// remove the specific resource
        /// </summary>
        /// <param name="resourceToRemove">resource to be removed</param>
        public void Remove(IResource resourceToRemove)
        {
        }

        /// <summary>
        /// remove the specific resource
        /// </summary>
        public void Remove(string resourceName, Type destinationID)
        {
        }

        /// <summary>
        /// attach the service and do not instatiate the specific resource
        /// </summary>
        /// <param name="context">Utah context</param>
        public bool Attach(IContext context)
        {
            // Returning false reports that attaching did not take place.
            return false;
        }

        /// <summary>
        /// called after attaching a service
        /// </summary>
        public void PostAttach()
        {
            // The field is only read here and never set, so it stays false.
            _ = handled;
        }

        /// <summary>
        /// Gets called before detaching from the parent. Use this to make sure
        /// the subservices are not required anymore and hence can be detached.
        /// </summary>
        /// <param name="canCloseQuery">
        /// Indicates whether a close query was performed – for permission check.</param>
        /// <returns>PreDetachResult object</returns>
        public PreDetachResult PreDetach(bool canCloseQuery)
        {
            // The service holds nothing, so detaching needs no preparation.
            return PreDetachResult.NotNeeded;
        }

        /// <summary>
        /// called before detaching a service
        /// </summary>
        public void Detach()
        {
        }
    }
}
