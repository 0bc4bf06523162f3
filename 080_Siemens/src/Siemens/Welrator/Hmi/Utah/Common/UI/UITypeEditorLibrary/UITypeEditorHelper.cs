/*
 * Static helpers that find the device, context or HMI object behind an arbitrary object passed to
 * a type editor. IContextFromObject and IHmiObjectFromObject try the same sources in the same
 * order. They first try the object itself as IHmiObject, then its component site as IUtahSite,
 * then that site's service lookup, and last the object itself as an IServiceProvider. The first
 * non-null result wins, and both return null for null input or when every source fails.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    internal static class UITypeEditorHelper
    {
        /// <summary>
        /// Creates device object from IHmiObject interface
        /// </summary>
        /// <param name="hmiObject">object reference</param>
        internal static IHmiDevice IHmiDeviceFromHMIObject(IHmiObject hmiObject)
        {
           // Null when the input is null or when its Device is not an IHmiDevice.
           if(hmiObject != null)
                return hmiObject.Device as IHmiDevice;
            return null;
        }

        /// <summary>
        /// Creates context from IHmiObject interface, IComponent interface or if is IServiceProvider,
        /// exactly for TypeDescriptorContext, PropertyGridAdapter, MultiLanguageString
        /// </summary>
        /// <param name="sourceObject">object reference</param>
        /// <returns>context interface</returns>
        internal static IContext IContextFromObject(object sourceObject)
        {
            IContext iContext = null;
            if (sourceObject != null)
            {
                IHmiObject iHmiObject = sourceObject as IHmiObject;
                if (iHmiObject != null)
                {
                    // An IHmiObject with a null Context does not stop the search; the component
                    // and service-provider sources are still tried.
                    iContext = iHmiObject.Context;
                }
                if (iContext == null)
                {
                    IComponent sourceComponent = sourceObject as IComponent;
                    if (sourceComponent != null)
                    {
                        if (sourceComponent.Site != null)
                        {
                            IUtahSite hmiSite = sourceComponent.Site as IUtahSite;
                            if ((hmiSite != null) && (hmiSite.HmiObject != null))
                            {
                                // The site's HmiObject is asked for its Context; if that is null,
                                // the site itself is queried for an IContext service.
                                iContext = hmiSite.HmiObject.Context;
                            }
                            if (iContext == null)
                            {
                                ISite site = sourceComponent.Site;
                                if (site != null)
                                {
                                    iContext = site.GetService(typeof(IContext)) as IContext;
                                }
                            }
                        }
                    }
                }
                // The service-provider lookup also runs for objects that are not components or
                // whose site gave no context.
                if (iContext == null)
                {
                    IServiceProvider sourceServiceProvider = sourceObject as IServiceProvider;
                    if (sourceServiceProvider != null)
                    {
                        iContext = sourceServiceProvider.GetService(typeof(IContext)) as IContext;
                    }
                }
            }
            return iContext;
        }

        /// <summary>
        /// Creates HmiObject from IServiceProvider, IComponent interface or if is IHmiObject
        /// exactly for TypeDescriptorContext, PropertyGridAdapter, MultiLanguageString
        /// </summary>
        /// <param name="sourceObject">object reference</param>
        /// <returns>hmi object interface</returns>
        internal static IHmiObject IHmiObjectFromObject(object sourceObject)
        {
            IHmiObject hmiObject = null;
            if (sourceObject != null)
            {
                // An object that is itself an IHmiObject is returned as is, and no other source is
                // tried.
                hmiObject = sourceObject as IHmiObject;
                if (hmiObject == null)
                {
                    IComponent sourceComponent = sourceObject as IComponent;
                    if (sourceComponent != null)
                    {
                        if (sourceComponent.Site != null)
                        {
                            IUtahSite hmiSite = sourceComponent.Site as IUtahSite;
                            if ((hmiSite != null) && (hmiSite.HmiObject != null))
                            {
                                hmiObject = hmiSite.HmiObject;
                            }
                            if (hmiObject == null)
                            {
                                ISite site = sourceComponent.Site;
                                if (site != null)
                                {
                                    hmiObject = site.GetService(typeof(IHmiObject)) as IHmiObject;
                                }
                            }
                        }
                    }
                    // Reached both for components whose site gave nothing and for objects that are
                    // not components at all.
                    if (hmiObject == null)
                    {
                        IServiceProvider sourceServiceProvider = sourceObject as IServiceProvider;
                        if (sourceServiceProvider != null)
                        {
                            hmiObject = sourceServiceProvider.GetService(typeof(IHmiObject)) as IHmiObject;
                        }
                    }
                }
            }
            return hmiObject;
        }
    }
}
