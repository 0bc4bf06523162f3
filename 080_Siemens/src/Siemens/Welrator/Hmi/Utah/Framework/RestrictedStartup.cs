using System;
using System.IO;
using System.Xml;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// This class evaluates UTAH restrictions to disable services
	/// when they are constructed.
	/// </summary>
	public class RestrictedStartup
	{
		/// <summary>
		/// A list of properly read startup restrictions. Since this class is
		/// a singleton using the Get(string) static method, this list holds
		/// all RestrictedStartup classes that have evaluated a restriction file.
		/// </summary>
		private static IDictionary instances = null;

		/// <summary>
		/// A list of restrictions (keys and values = full type names of the
		/// service creators to be restricted) defining
		/// what shalll be restricted from UTAH.
		/// </summary>
		private IDictionary restrictions = null;


		/// <summary>
		/// Non-documented behaviour: Gets the instance of a RestrictedStartup class
		/// using the file defined by filename to read restrictions.
		/// </summary>
		/// <param name="filename">Defines a path from where to read UTAH system restrictions</param>
		/// <returns>null, if the Path does not contain a restrictions file, a RestrictedStartup otherwise.</returns>
		public static RestrictedStartup Get(string filename)
		{
			// The path is normalised first so that relative and absolute spellings of the same
			// file share one cached instance.
			filename = Path.GetFullPath(filename);

			RestrictedStartup reststart = null;

			// Try to get an existing instance from our list of known
			// restriction lists
			if( instances != null )
			{
				// Hashtable returns null for a missing key, so an unknown file simply falls
				// through to the creation step below.
				reststart = instances[ filename ] as RestrictedStartup;
			}

			// A missing file is never cached, so a later call with the same path will try again
			// once the file exists.
			if( reststart == null && File.Exists( filename ) )
			{
				// Any read or parse failure is swallowed and the caller gets null, exactly as if
				// no restrictions file were present.
				try
				{
					reststart = new RestrictedStartup( filename );
					if( instances == null )
					{
						instances = new Hashtable();
					}
					// The instance is cached only after the whole file has been read, so a file
					// that fails to parse is never stored.
					instances.Add( filename, reststart );
				}
				catch( Exception )
				{
				}
			}
			return reststart;
		}


		/// <summary>
		/// Constructing the instance will evalate the restrictions file.
		/// </summary>
		/// <param name="filename"></param>
		private RestrictedStartup(string filename)
		{
			restrictions = new Hashtable();
			ReadRestrictions( filename );
		}


		/// <summary>
		/// This method attaches the use of this class object to the UtahHmiServiceContainer class
		/// so that the given container is notified about every service that is constructed, so that
		/// it may be restricted.
		/// </summary>
		/// <param name="container">The UtahHmiServiceContainer to watch for service construction.</param>
		public void Register(IUtahServiceContainer container)
		{
			// Each call adds another handler, so registering twice on one container runs the check
			// twice.
			container.ConstructServiceEvent += new ConstructServiceEventHandler( HandleConstructService );
		}


		/// <summary>
		/// This is the counterpart to the Register method.
		/// </summary>
		/// <param name="container"></param>
		public void Unregister(IUtahServiceContainer container)
		{
			// Delegate removal matches on target and method, so a freshly built delegate removes a
			// handler that was added earlier.
			container.ConstructServiceEvent -= new ConstructServiceEventHandler( HandleConstructService );
		}


		#region Private Methods
		
		/// <summary>
		/// This method implements the ConstructServiceEventHander.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void HandleConstructService(object sender, ConstructServiceEventArgs args)
		{
			// Do we have a service creator?
			string createdServiceName = null;
			if (args != null && args.ServiceType != (Type) null)
			{
				createdServiceName = args.ServiceType.FullName;
			}

			// Only types listed in the file are touched; every other service is built normally.
			if (createdServiceName != null &&
				restrictions != null &&
				restrictions.Contains(createdServiceName))
			{
				// Restrict this component.
				args.ServiceInstance = null;
				// Clearing DefaultCreation together with the instance stops the container from
				// building the service itself.
				args.DefaultCreation = false;
			}
		}


		/// <summary>
		/// Reads the UTAH Restrictions file as an XML file and evaluates the file 
		/// content. The file content is added to a hash tabel for fast communication
		/// with the UTAH component loader.
		/// </summary>
		/// <param name="restrictionfilename">The name of the file to read</param>
		private void ReadRestrictions(string restrictionfilename)
		{
			XmlTextReader reader = new XmlTextReader( restrictionfilename );
			// With no resolver, external DTDs and entities are not fetched while the file is read.
			reader.XmlResolver = null;
			try
			{
			while( reader.Read() )
			{
				if( reader.NodeType == XmlNodeType.Element )
				{
					if( reader.Name == "RestrictedStartup" )
					{
						string version = reader.GetAttribute( "Version" );
						// A root with a missing or different version stops reading at once, so no
						// services are restricted, yet the instance is still cached.
						if( version != "1.0" )
						{
							break;
						}
					}
					else if( reader.Name == "Service" )
					{
						string createFullTypeName = reader.GetAttribute( "ServiceCreatorType" );
						if( createFullTypeName != null &&
							0 < createFullTypeName.Length )
						{
							// Names are normalised so they match the Type.FullName lookup done at
							// construction time.
							createFullTypeName = TypeResolver.FullName( createFullTypeName );
							if( restrictions == null )
							{
								restrictions = new Hashtable();
							}

							// The indexer overwrites a duplicate key, so a service listed twice
							// is restricted once.
							restrictions[ createFullTypeName ] = createFullTypeName;
						}
					}
				}
			}
			}
			finally
			{
				// Close runs whether or not reading throws.
				reader.Close();
			}
		}

		#endregion // Private Methods
	}
}
