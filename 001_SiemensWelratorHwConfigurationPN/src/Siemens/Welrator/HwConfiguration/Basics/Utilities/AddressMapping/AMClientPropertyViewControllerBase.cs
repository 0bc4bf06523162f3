using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping
{
    /// <summary>
    /// The base of the property page controllers that show an address mapping (an address map client's grid):
    /// the view context they were opened in, and whether the page is read-only by its environment.
    /// </summary>
    public abstract class AMClientPropertyViewControllerBase : PropertyViewControllerBase
    {
        protected AMClientPropertyViewControllerBase(IConfigBase configObject, string controlPrefix, string dialogId, IList<string> treeAnchors, IServiceProvider viewContextProvider)
            : base(configObject, controlPrefix, dialogId, treeAnchors)
        {
            ViewContextProvider = viewContextProvider;
        }

        /// <summary>The services of the view the page is shown in (e.g. its working context).</summary>
        public IServiceProvider ViewContextProvider { get; }

        /// <summary>Whether the page is read-only because of its environment (e.g. a library or a shared part).</summary>
        public bool IsEnvironmentalReadOnly { get; set; }

        /// <summary>The images of the grid's rows, as the view offers them.</summary>
        public IImageProvider ImageProvider => ViewContextProvider?.GetService(typeof(IImageProvider)) as IImageProvider;
    }
}
