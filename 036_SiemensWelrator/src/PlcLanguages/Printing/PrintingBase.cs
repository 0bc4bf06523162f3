using System;
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Printing.Client;
using Siemens.Automation.CommonServices.Printing.Content;
using Siemens.Automation.CommonServices.Printing.Service;
using Siemens.Automation.CommonServices.Printing.Service.ClientImpl;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Controls.WindowlessFramework.LanguageServices;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System.Windows.Forms;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.SettingsService;

namespace Siemens.Welrator.PlcLanguages.Printing
{
    public abstract class PrintingBase : DlcBaseWithServices, IDocumentationContentExtractor
    {
        public const string DocumentSelectionRequest = "Common.DocumentSelectionRequest";

        /// <summary>
        /// Name of user setting for print interface section
        /// </summary>
        public const string SettingInterface = "Welrator/Lang/Frame/DisplaySettings/PrintInterface";

        /// <summary>
        /// Name of user setting for print network comments setting
        /// </summary>
        public const string SettingNetworkComments = "Welrator/Lang/Frame/DisplaySettings/PrintComments";

        /// <summary>
        /// Name of user setting for print graphic scaling percentage
        /// </summary>
        public const string SettingGraphicScaling = "Welrator/Lang/Frame/FLG/PrintScalePercentage";

        /// <summary>
        /// Name of user setting for print colors setting
        /// </summary>
        public const string SettingColors = "Welrator/Lang/Frame/DisplaySettings/PrintColors";

        /// <summary>
        /// Name of user setting for print line number setting
        /// </summary>
        public const string SettingLineNumbers = "Welrator/Lang/Frame/DisplaySettings/PrintLineNumbers";

        public abstract void GetContent(object payload, IClientContentDocument contentDocument,
            IDocumentationEventLogger eventLogger);

        /// <summary>
        /// Gets the printable data in the provided editor and returns a DocumentationObjectParameter which is required for printing
        /// </summary>
        /// <param name="editor">The editor</param>
        /// <param name="objectName">The name of the documented object (if not provided the object name is queried from the documented object)</param>
        /// <param name="options">The supported printing options</param>
        /// <returns>The DocumentationObjectParameter which is required for printing</returns>
        public static DocumentationObjectParameter PrintEditor(IPrintableEditor editor, string objectName, DocumentationOption options)
        {
            if (editor == null)
            {
                throw new ArgumentNullException("editor");
            }

            if (string.IsNullOrEmpty(objectName))
            {
                // Falls back to the name of the object behind the editor. A grid editor hands out
                // the grid, and its print supporter holds the real object.
                object context = editor.GetPrintData(false);
                ICoreObject coreObject = context as ICoreObject;

                if (coreObject == null)
                {
                    IDomainGrid grid = context as IDomainGrid;
                    if (grid != null)
                    {
                        IPrintSupporter printSupporter = grid.GetService<IPrintSupporter>();
                        coreObject = printSupporter.ContextObject as ICoreObject;
                    }
                }

                if (coreObject != null)
                {
                    objectName = coreObject.GetName();
                    if (coreObject.IsTransient)
                    {
                        // Marks online (transient) objects so the printout can be told apart from
                        // the offline version.
                        objectName += " - online";
                    }
                }
                else
                {
                    // Uses an empty name rather than null when no object can be found.
                    objectName = string.Empty;
                }
            }

            return new DocumentationObjectParameter()
            {
                DocumentationServiceProvider = new PrintEditorHelper(),
                DocumentationObject = editor,
                DocumentationObjectName = objectName,
                SupportedDocumentationOptions = options
            };
        }

        /// <summary>
        /// Gets the printable data in the provided editor and returns a DocumentationObjectParameter which is required for printing
        /// </summary>
        /// <param name="editor">The editor</param>
        /// <param name="options">The supported printing options</param>
        /// <returns>The DocumentationObjectParameter which is required for printing</returns>
        public static DocumentationObjectParameter PrintEditor(IPrintableEditor editor,
            DocumentationOption options)
        {
            return PrintEditor(editor, null, options);
        }

        /// <summary>
        /// Gets the printable data in the provided editor and returns a DocumentationObjectParameter which is required for printing
        /// </summary>
        /// <param name="editor">The editor</param>
        /// <param name="objectName">The name of the documented object (if not provided the object name is queried from the documented object)</param>
        /// <returns>The DocumentationObjectParameter which is required for printing</returns>
        public static DocumentationObjectParameter PrintEditor(IPrintableEditor editor, string objectName)
        {
            return PrintEditor(editor, objectName, DocumentationOption.All);
        }

        /// <summary>
        /// Gets the printable data in the provided editor and returns a DocumentationObjectParameter which is required for printing
        /// </summary>
        /// <param name="editor">The editor</param>
        /// <returns>The DocumentationObjectParameter which is required for printing</returns>
        public static DocumentationObjectParameter PrintEditor(IPrintableEditor editor)
        {
            return PrintEditor(editor, null);
        }

        /// <summary>
        /// Checks if the given command is a printing command.
        /// </summary>
        /// <param name="command">Contains the command to handle.</param>
        /// <returns>'true' if it is a printing command; otherwise 'false'</returns>
        public static bool IsResponsible(ICommand command)
        {
            return command != null && command.CommandID == DocumentSelectionRequest;
        }

        /// <summary>
        /// Handles a print command for IPrintableEditor instances.
        /// <seealso cref="UICommandHandler"/>
        /// </summary>
        /// <param name="editor">Instance of IPrintableEditor which should be printed. May be null.</param>
        /// <param name="command">Command containing the arguments of the command.</param>
        /// <param name="result">In case the method returns true contains the results of the command.</param>
        /// <returns>'true' if the printing of the editor is handled; otherwise 'false'</returns>
        public static bool HandlePrintCommand(IPrintableEditor editor, ICommand command, ref CommandResult result)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (editor != null && command.CommandID == DocumentSelectionRequest)
            {
                // A null editor is not handled here, since PrintEditor throws ArgumentNullException
                // for a null editor.
                result = new CommandResult(CommandReturnCodes.OK, PrintEditor (editor));
                return true;
            }

            return false;
        }

        /// <summary>
        /// <seealso cref="ICommandHandler"/>
        /// </summary>
        public static bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if ((command != null) && (command.CommandID == DocumentSelectionRequest))
            {
                if (updateUI != null)
                {
                    // A null updateUI still reports the command as handled.
                    updateUI.Enabled = true;
                }
                return true;
            }

            return false;
        }

        public static bool RenderItself(object payload, IClientContentDocument document, IDocumentationEventLogger eventLogger)
        {
            // Returns false when the payload offers no extractor, so the caller can fall back to
            // another renderer.
            IDocumentationContentExtractor extractor = payload.GetService<IDocumentationContentExtractor>();
            if (extractor == null)
            {
                return false;
            }

            extractor.GetContent(payload, document, eventLogger);
            return true;
        }

        protected PrintingBase()
        {
        }
        /// <summary>
        /// Compose the split image elements (content items of type image)to a image with lots of information about the partition of the image.
        /// </summary>
        /// <param name="title">The title to appear in the content document.</param>
        /// <param name="imageParts">A two dimensional array containing the image parts in the order they appear.</param>
        /// <returns></returns>
        public static FragmentedImage BuildFragmentedImange(string title, IImageObject[,] imageParts)
        {
            // The first dimension is taken as columns and the second as rows, so parts must be
            // indexed [column, row].
            var imageCount = imageParts.GetLength(0);
            var pageCount = imageParts.GetLength(1);
            var fragment = new FragmentedImage()
            {
                Title = title ?? string.Empty,
                FragmentColumns = imageCount,
                FragmentRows = pageCount,
                ImageFragments = new List<ImageFragment>(imageCount * pageCount)
            };
            for (var j = 0; j < pageCount; j++)
            {
                // Fragments are numbered row by row from 1, so row j starts after j * imageCount
                // earlier fragments.
                var parts = j * imageCount;
                for (var i = 0; i < imageCount; i++)
                {
                    // Neighbour numbers use the same 1-based numbering and 0 means there is no
                    // neighbour on that side. With 3 columns and 2 rows, fragment 5 (i = 1, j = 1)
                    // has left 4, right 6, top 2 and bottom 0.
                    var imgF = new ImageFragment()
                    {
                        TheImage = imageParts[i, j],
                        Number = parts + i + 1,
                        FragmentNumberLeft = i == 0 ? 0 : parts + i,
                        FragmentNumberRight =  i == imageCount - 1 ? 0 : parts + i + 2,
                        FragmentNumberTop = j == 0 ? 0 : (parts + i + 1) - imageCount,
                        FragmentNumberBottom = j == pageCount - 1 ? 0 : (parts + i + 1) + imageCount
                    };
                    fragment.ImageFragments.Add(imgF);
                }
            }
            return fragment;
        }

        private static int MultiblesOf (float a, float b)
        {
            // Rounds a / b up to a whole count. The small epsilon keeps an exact multiple from
            // rounding up one extra, e.g. a = 200, b = 100 gives 2 while a = 201 gives 3.
            return (int) ((a + b - 0.0001) / b);
        }

        /// <summary>
        /// Determines the scaling of the given view.
        /// </summary>
        /// <param name="view">test-PID or FLG view.</param>
        /// <param name="zoomSettingId">The path to the FLG/PID setting value.</param>
        /// <returns>Scaling of the view and the setting.</returns>
        public static SizeF GetScaling (object view, string zoomSettingId)
        {
            // Stays at 1 per pixel when the view is neither kind of control, so only the zoom
            // factor applies then.
            SizeF screenDpi = new SizeF (1f, 1f);
            if (view is UIElement)
            {
                 using (Graphics g = ((UIElement)view).CreateGraphics())
                 {
                    if (g != null)
                    {
                        // Converts pixels to millimetres, with 25.4 mm per inch. At 96 DPI one
                        // pixel is about 0.2646 mm.
                        screenDpi.Width = 25.4f / g.DpiX;
                        screenDpi.Height = 25.4f / g.DpiY;
                    }
                }
            }
            else if (view is UserControl)
            {
                using (Graphics g= ((UserControl)view).CreateGraphics())
                {
                    if (g != null)
                    {
                        screenDpi.Width = 25.4f / g.DpiX;
                        screenDpi.Height = 25.4f / g.DpiY;
                    }
                }
            }

            if (!string.IsNullOrEmpty(zoomSettingId))
            {
                var scale = 1f;
                // A null view reaches this call only when a zoom setting id is given.
                var settingService = view.GetService<ISettingsService>();
                if (settingService == null)
                {
                    // Falls back to the language service provider when the view offers no settings
                    // service. This cast throws if the view does not implement
                    // IUseLanguageServices.
                    settingService = ((IUseLanguageServices) view).LanguageServiceProvider.GetLanguageService(typeof(ISettingsService)) as ISettingsService;
                }
                if (settingService != null)
                {
                    var zoom = settingService.GetValue<int> (zoomSettingId);
                    // The zoom setting is a percentage clamped to at least 10 %, so a 0 or
                    // negative value cannot collapse the scale. For example, 150 gives 1.5 and 0
                    // gives 0.1.
                    scale = Math.Max(0.1f, zoom / 100f);
                }

                screenDpi.Width *= scale;
                screenDpi.Height *= scale;
            }

            return screenDpi;
        }

        /// <summary>
        /// <seealso cref="IDocumentationContentExtractor"/>
        /// </summary>
        public virtual object [] GetSubstructure(object payload, IDocumentationAttributes documentationAttributes)
        {
            // No substructure by default. Derived classes override this to split the payload.
            return null;
        }

        /// <summary>
        /// <seealso cref="IServiceProvider"/>
        /// </summary>
        public override object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDocumentationContentExtractor))
            {
                // Exposes this object as its own content extractor, which is what RenderItself
                // looks up.
                return this;
            }
            else
            {
                return base.GetService(serviceType);
            }
        }

        /// <summary>
        /// The default implementation of IDocumentationContentExtractor.
        /// It makes only sense for DLCs which render on itself.
        /// </summary>
        protected class PrintEditorHelper : IDocumentationContentExtractor, IServiceProvider
        {
            #region IDocumentationContentExtractor members

            public virtual void GetContent (object payload, IClientContentDocument contentDocument,
                IDocumentationEventLogger eventLogger)
            {
            }

            public virtual object [] GetSubstructure (object payload, IDocumentationAttributes documentationAttributes)
            {
                // Documents the payload as its single child.
                return new object[] { payload };
            }

            #endregion

            #region IServiceProvider members

            public virtual object GetService (Type serviceType)
            {
                if (serviceType == typeof (IDocumentationContentExtractor))
                {
                    return this;
                }

                return null;
            }

            #endregion
        }
    }
}
