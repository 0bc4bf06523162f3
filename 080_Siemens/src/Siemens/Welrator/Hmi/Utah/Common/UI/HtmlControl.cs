using System;
using System.Collections;
using System.Windows.Forms;

using mshtml;
using Browser;

namespace Siemens.Welrator.Hmi.Utah.Common.UI
{
	/// <summary>
	/// Class for displaying a html site
	/// </summary>
	[System.ComponentModel.DesignerCategory("None")]
	public class HtmlControl: WebBrowserCtl
	{
        private delegate void AsyncReload();

		#region Members

		/// <summary>
		/// Current html side, given to the control
		/// </summary>
        private HtmlSite htmlSite;

		private ArrayList RemoveUrls = new ArrayList();

		#endregion

		#region Constructor

		/// <summary>
		/// Ctor
		/// </summary>
		public HtmlControl()
		{
            // The handlers forward to the current HtmlSite when one is set, so navigation runs
            // unfiltered while no site is attached.
            this.BeforeNavigate += new Browser.BeforeNavigateEventHandler(OnBeforeNavigate);
            this.NavigateComplete += new Browser.NavigateCompleteEventHandler(OnNavigateComplete);
			this.DocumentComplete += new DocumentCompleteEventHandler(OnDocumentComplete);
			this.NavigateError += new NavigateErrorEventHandler(OnNavigateError);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property for setting the Url.
		/// </summary>
		public string Url
		{
			get 
			{
				// Returns an empty string, not null, when no site is set.
				if (htmlSite != null)
				{
					return htmlSite.Url;
				}
				
				return string.Empty;
			}
			set
			{ 
				// Setting Url wraps the address in a plain site and reloads at once; the old site's
				// events are unhooked first.
				if (htmlSite != null && this.Document != null)
				{
					this.UnhookEvents(htmlSite.Url);
				}
				htmlSite = new EmptyHtmlSite(value);
				htmlSite.HtmlControl = this;
				Reload();
			}
		}

		/// <summary>
		/// property of the current htmlSite that given to the control
		/// </summary>
        public HtmlSite HtmlSite
        {
            get { return htmlSite; }
            set
            {
                // The order matters. The old site is disposed, then the new one is attached, which
                // runs its InitControl, and only then is it reloaded. As a result InitControl sees
                // the control before navigation starts. A null value throws NullReferenceException
                // at the attach step, after the old site has already been disposed.
                if (htmlSite != null)
                {
                    if (this.Document != null)
                    {
                        this.UnhookEvents(htmlSite.Url);
                    }
                    htmlSite.Dispose();
                }

                htmlSite = value;
                htmlSite.HtmlControl = this;
                Reload();
            }
        }

		/// <summary>
		/// Gets the html document of current page
		/// </summary>
		public Browser.HtmlDocument HtmlDocument
		{
			get
			{
				// Each access returns a fresh wrapper around the current Document.
				return new Browser.HtmlDocument(this.Document);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// fetches the IHTMLElement with the name element 
		/// </summary>
		/// <param name="element">name of the element to fetch</param>
		/// <returns>html element</returns>
		public mshtml.IHTMLElement GetElement(string element)
		{
			return Browser.HtmlElement.FromDocument(this.Document, element)
				as mshtml.IHTMLElement;
		}

		/// <summary>
		/// Jumps to the place, which is represented by the url
		/// </summary>
		/// <param name="url">Place where we want to jump</param>
		public void AnchorSite(string url)
		{
			// Navigates without touching htmlSite, so a later Reload() goes back to the site's own
			// Url.
			Reload(url);
		}

		/// <summary>
		/// Performs several actions, if we leave the site
		/// </summary>
		public void Finish()
		{
            // Requires a site to be set. With none, this throws NullReferenceException.
            this.HtmlSite.Finish();                        
		}

		/// <summary>
		/// Reload the site
		/// </summary>
		public void Reload()
		{
            // Does nothing when no site is set.
            if (htmlSite != null)
            {
                Reload(htmlSite.Url);
            }
		}

		/// <summary>
		/// Reloads the html document
		/// </summary>
		/// <param name="url">the doc representing a new url</param>
		public void Reload(string url)
		{
			// LoadAndParseSite returns the url unchanged, so this navigates straight to url.
			string parsedFile = LoadAndParseSite(url);

            Navigate(parsedFile);
		}

        /// <summary>
        /// Opens a given url in the html browser.
        /// </summary>
        /// <param name="url">url to open</param>
        public new void Navigate(string url)
        {
            // This hides the base method rather than overriding it. A call made through a
            // WebBrowserCtl reference therefore skips the unhook step below.
            try
            {
                // Events of the outgoing document are unhooked while Document still refers to it.
                // The url passed along is the new one.
                if (this.Document != null)
                {
                    this.UnhookEvents(url);
                }
                // Any exception from unhooking or navigating is passed on to the caller.
                base.Navigate(url);
                this.PerformLayout();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Opens a given url in the html browser.
        /// </summary>
        /// <param name="url">url to open</param>
        public void Navigate(string url, object flags, object targetFrameName, object postData, object headers)
        {
            // Same unhook-then-navigate sequence as Navigate(string), with the extra arguments
            // passed through to the base.
            try
            {
                if (this.Document != null)
                {
                    this.UnhookEvents(url);
                }

                base.Navigate(url, flags, targetFrameName, postData, headers);

                this.PerformLayout();
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Hooks the given event in the document.
        /// </summary>
        /// <param name="eventName">Name of the event</param>
        /// <param name="h">the Eventhandler</param>
        /// <returns>True, if succeded</returns>
        public bool HookEvent(string eventName, Browser.HtmlEvent h)
        {
            return this.HtmlDocument != null && this.HtmlDocument.HookEvent(eventName, h);
        }

        /// <summary>
        /// Hooks an event in the document.
        /// </summary>
        /// <param name="elementName">Name of the html Element</param>
        /// <param name="eventName">Name of the event</param>
        /// <param name="h">the EventHandler</param>
        /// <returns>True, if succeded</returns>
        public bool HookEvent(string elementName, string eventName, Browser.HtmlEvent h)
        {
            return this.HtmlDocument != null && this.HtmlDocument.HookEvent(elementName, eventName, h);
        }

        /// <summary>
        /// Unhooks an Event
        /// </summary>
        /// <param name="eventName">Name of the Event</param>
        /// <param name="h">name of the action that should be unhooked</param>
        public void UnhookEvent(string eventName, Browser.HtmlEvent h)
        {
            if (this.HtmlDocument != null)
            {
                this.HtmlDocument.UnhookEvent(eventName, h);
            }
        }

        /// <summary>
        /// Unhooks an Event of an html element in the document
        /// </summary>
        /// <param name="elementName">Name of the html element</param>
        /// <param name="eventName">name of the Event</param>
        /// <param name="h">name of the action that should be unhooked</param>
        public void UnhookEvent(string elementName, string eventName, Browser.HtmlEvent h)
        {
            if (this.HtmlDocument != null)
            {
                this.HtmlDocument.UnhookEvent(elementName, eventName, h);
            }
        }

        /// <summary>
        /// Is called before the document is displayed
        /// </summary>
		protected virtual void OnInitDocument()
		{
            if (htmlSite != null)
            {
                this.htmlSite.OnInitDocumentInt();
            }
		}
		
		/// <summary>
		/// make the event connections
		/// </summary>
		protected virtual void HookEvents(string url)
		{
            if (htmlSite != null)
            {
                htmlSite.HookEvents(url, true);
            }
		}
		
		/// <summary>
		/// unhook of all events when leaving 
		/// </summary>
		protected virtual void UnhookEvents(string url)
		{
            if (htmlSite != null)
            {
                htmlSite.HookEvents(url, false);
            }
		}
		
		/// <summary>
		/// Replaces the positions within the html file 
		/// </summary>
		/// <param name="url">File to load and parse</param>
		/// <returns>The parsed html file</returns>
		protected string LoadAndParseSite(string url)
		{
			// Returns url unchanged, so Reload uses it only as a pass-through.
			return url;
		}
		
		/// <summary>
		/// this method is called when the document is complete loaded
		/// </summary>
		private void OnDocumentComplete(object sender, DocumentCompleteEventArgs e)
		{
			// Order on each completed document: the site's OnInitDocument, then its
			// OnDocumentComplete, then HookEvents. A site's event hooks therefore attach only
			// after it has initialized for the page.
			OnInitDocument();

            if (this.HtmlSite != null)
            {
                this.HtmlSite.OnDocumentComplete(e.Url.ToString());
            }            
			HookEvents(e.Url.ToString());
		}
		
		private void OnNavigateComplete(object sender, NavigateCompleteEventArgs e)
		{
            if(htmlSite != null)
            {
                htmlSite.NavigateComplete(e.Url.ToString());
            }
		}

		private void OnBeforeNavigate(object sender, BeforeNavigateEventArgs e)
		{
            // cancel starts false, so navigation proceeds unless the site sets it. Because cancel
            // is passed by ref, a value the site set before throwing still applies.
            bool cancel = false;
            string url = "";
            if (htmlSite != null)
            {
                try
                {
                    // A URL, frame name or headers value that is not a string reaches the site as
                    // null.
                    url = e.Url as string;
                    // A Flags value that is not a boxed int makes this cast throw. The exception
                    // is swallowed and the site is skipped for this navigation.
                    int nFlags = (int)e.Flags;
                    string targetFrameName = e.TargetFrameName as string;
                    string headers = e.Headers as string;
                    // PostData is passed by ref, so the site can replace the data posted with this
                    // navigation.
                    htmlSite.BeforeNavigate(url, nFlags, targetFrameName, ref e.PostData, headers, ref cancel);
                }
                catch (Exception)
                {
                }
            }
            e.Cancel = cancel;
		}
		
		private void OnNavigateError(object sender, NavigateErrorEventArgs e)
		{
		}

		#endregion
	}

    /// <summary>
    /// Empty html site
    /// </summary>
    internal class EmptyHtmlSite : HtmlSite
    {
        /// <summary>
        /// Adds nothing to HtmlSite. It exists so a bare URL can be shown through HtmlControl.Url,
        /// since HtmlSite itself is abstract.
        /// </summary>
        public EmptyHtmlSite(string url)
            : base(url)
        {
        }
    }

    /// <summary>
    /// Abstract class for sites that can be displayed in the html control.
    /// </summary>
    public abstract class HtmlSite
    {
		#region Members

		/// <summary>
		/// Storage of event connections
		/// </summary>
		private Hashtable hookEvents = new Hashtable();
		
		/// <summary>
		/// Url to the current html file
		/// </summary>
		private string url = string.Empty;

		/// <summary>
		/// Reference off the html control
		/// </summary>
        internal HtmlControl _htmlControl = null;

        #endregion

        #region Constructors

        /// <summary>
		/// Ctor
		/// </summary>
		/// <param name="url">the url that should be displayed</param>
        public HtmlSite(string url)
		{
			this.url = url;
		}
		
		#endregion
 
		#region Properties

		/// <summary>
		/// Gets the current url.
		/// </summary>
        public string Url
		{
			get{return url;}
		}
		
		/// <summary>
		/// Gets the corresponding html document
		/// </summary>
        public Browser.HtmlDocument HtmlDocument
		{
			get
			{
				// Null until the site is attached to a control.
				if(this.HtmlControl == null)
				{
					return null;
				}
				return this.HtmlControl.HtmlDocument;
			}
		}

		/// <summary>
		/// Gets and sets the corresponding html control
		/// </summary>
        public HtmlControl HtmlControl
		{
			get
			{
				return _htmlControl;
			}
			set
			{
				_htmlControl = value;
				// InitControl runs on every assignment, including when the control attaches the
				// site just before reloading it.
				InitControl();
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Dispose HtmlSite
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// fetches the IHTMLElement with the name element 
		/// </summary>
		/// <param name="element">name of the element to fetch</param>
		/// <returns>html element</returns>
		public IHTMLElement GetElement(string element)
		{
			if (this.HtmlControl != null)
			{
				return HtmlControl.GetElement(element);
			}
			else
			{
				return null;
			}
		}
		
	
		/// <summary>
		/// Sets internal usefull data
		/// </summary>
		internal void OnInitDocumentInt()
		{
			OnInitDocument();
		}

		/// <summary>
		/// Performs HookEvents, if the argument hook is on true, and performs
		/// UnhookEvents, else.
		/// </summary>
		/// <param name="url">The url</param>
		/// <param name="hook">True, if HookEvents, or False, if UnhookEvents</param>
		internal void HookEvents(string url, bool hook)
		{
			// Hook and unhook share one entry point for the control. It passes true after
			// DocumentComplete and false before each Navigate.
			if(hook)
			{
				this.HookEvents(url);
			}
			else
			{
				this.UnhookEvents(url);
			}
		}
		
	
		/// <summary>
		/// Initializes some variables for the used html pages
		/// </summary>
		protected virtual void OnInitDocument() 
		{
		}

		/// <summary>
		/// Initializes the html control, if it's given to this class.
		/// </summary>
		protected virtual void InitControl()
		{		
		}
		
		/// <summary>
		/// Parses relative path of html file for the trusted attribute
		/// </summary>
		/// <param name="pattern">regular expression</param>
		/// <returns>path (absolute or relative?)</returns>
		protected virtual string ParseParseUas(string pattern)
		{
			return string.Empty;
		}
		
		/// <summary>
		/// Make event connections
		/// </summary>
		/// <param name="url">(abolute file url)</param>
		protected virtual void HookEvents(string url)
		{
		}
		
		/// <summary>
		/// Remove event connections
		/// </summary>
		/// <param name="url">(abolute file url)</param>
		protected virtual void UnhookEvents(string url)
		{
		}

		/// <summary>
		/// Procedure that is processed before the navigation
		/// </summary>
		/// <param name="url">Url that is going to be navigated</param>
		/// <param name="flags">Optional, IE supplied, flag that indicates the nature of the navigation
		/// that is about to occur. Will be some combination of the values contained in the
		/// BrowserNavConstants enumeration. BLOCKED flag indicates popup windows</param>
		/// <param name="targetFrameName">Name of the frame in which the resource will be displayed, as specified
		/// in the href attribute of the link. This parameter is supplied only when the browse is starting
		/// a frame navigation. If the frame is named, this parameter is a string specifying the frame name.
		/// If the frame is not named, this parameter is NULL.</param>
		/// <param name="postData">The HTTP POST data that is sent to the server if the HTTP POST
		/// transaction is used to navigate to another document. If a POST is not transacted the
		/// parameter is NULL</param>
		/// <param name="headers">Additional HTTP headers to be sent to the server. The headers can specify
		/// such information as the content type of the posted data.</param>
		/// <param name="cancel">True to cancel the navigation. Otherwise, false. The default is false.</param>
		public virtual void BeforeNavigate(string url, int flags, string targetFrameName, ref object postData, string headers, ref bool cancel)
		{}

		/// <summary>
		/// Procedure that is processed after the navigation has completed
		/// </summary>
		/// <param name="url">Url that has been navigated</param>
		public virtual void NavigateComplete(string url)
		{}
		
		/// <summary>
		/// Called after documents on a page have finished downloading
		/// </summary>
		/// <param name="url">Location URL of the active document</param>
		public virtual void OnDocumentComplete(string url)
		{}
		
		/// <summary>
		/// Called when the site is left
		/// </summary>
		public virtual void Finish()
		{}

	    /// <summary>
	    /// Hook an event in the document.
	    /// </summary>
	    /// <param name="eventName">Name of the event</param>
	    /// <param name="h">the EventHandler</param>
	    /// <returns>True, if succeded</returns>
        protected bool HookEvent(string eventName, Browser.HtmlEvent h)
        {
            // Returns false rather than throwing when the site is not attached. The UnhookEvent
            // overloads below likewise do nothing in that case.
            if (this.HtmlControl != null)
            {
                return this.HtmlControl.HookEvent(eventName, h);
            }
            else
            {
                return false;
            }
        }

	    /// <summary>
	    /// Hook an event in the document.
        /// </summary>
        /// <param name="elementName">Name of the html Element</param>
		/// <param name="eventName">Name of the event</param>
		/// <param name="h">the EventHandler</param>
		/// <returns>True, if succeded</returns>
        protected bool HookEvent(string elementName, string eventName, Browser.HtmlEvent h)
        {
            if (this.HtmlControl != null)
            {
                return this.HtmlControl.HookEvent(elementName, eventName, h);
            }
            else
            {
                return false;
            }
        }

	    /// <summary>
	    /// Unhooks an Event
	    /// </summary>
	    /// <param name="eventName">Name of the Event</param>
		/// <param name="h">name of the action that should be unhooked</param>
        protected void UnhookEvent(string eventName, Browser.HtmlEvent h)
        {
            if (this.HtmlControl == null)
            {
                return;
            }
            else
            {
                this.HtmlControl.UnhookEvent(eventName, h);
            }
        }

		/// <summary>
		/// Unhooks an Event of an html element in the document
		/// </summary>
		/// <param name="elementName">Name of the html element</param>
		/// <param name="eventName">name of the Event</param>
		/// <param name="h">name of the action that should be unhooked</param>
        protected void UnhookEvent(string elementName, string eventName, Browser.HtmlEvent h)
        {
            if (this.HtmlControl == null)
            {
                return;
            }
            else
            {
                this.HtmlControl.UnhookEvent(elementName, eventName, h);
            }
        }

        #endregion		
	}
}
