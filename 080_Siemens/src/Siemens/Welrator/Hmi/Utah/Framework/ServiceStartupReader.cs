/*
 * Loads and saves a list of service startup entries as an XML file with one root element, a
 * ServiceStartupEntries list under it, ServiceStartupEntry elements in the list and optional
 * StartupAttribute children keyed by project target. The reader walks the file forward once with
 * an XmlTextReader. It recognises elements by lowercased name and by fixed depth (root 0, list 1,
 * entry 2, attribute 3), so each step starts where the previous one left the reader. The writer
 * emits the same element and attribute names, so a written list reads back with the same values.
 * Both classes are used through static entry points that create a private instance, catch and log
 * exceptions and close the file in a finally block.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
    /// <summary>
    /// Reads the startup configuration.
    /// </summary>
    public class ServiceStartupReader
    {
        /// <summary>
        /// The open reader over the file, or null before Open and after Close; every reading method
        /// continues from its current position.
        /// </summary>
        private XmlTextReader reader;
        /// <summary>
        /// Filled by ReadServiceStartupEntries and handed to the caller of Read; stays null if no
        /// list element is parsed.
        /// </summary>
        private IList serviceStartupEntries;

        private ServiceStartupReader( )
        {
            this.reader = null;
            this.serviceStartupEntries = null;
        }

        /// <summary>
        /// Reads the startup configuration.
        /// </summary>
        public static bool Read( string filename , out IList serviceStartupEntries )
        {
            bool ok = false;
            // The out list stays null on every failure path, so callers can test it as well as the
            // result.
            serviceStartupEntries = null;

            ServiceStartupReader reader = new ServiceStartupReader( );
            try
            {
                // Open leaves the reader on the root element and ReadContents continues from
                // there; the short-circuit skips ReadContents when the file is missing or has no
                // matching root.
                if ( reader.Open( filename ) && reader.ReadContents( ) )
                {
                    serviceStartupEntries = reader.ServiceStartupEntries;
                    ok = true;
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( Assembly.GetExecutingAssembly( ) , e );
            }
            finally
            {
                // Runs on success and failure alike so the file handle is released.
                reader.Close( );
            }

            return ok;
        }

        private bool Open( string filename )
        {
            // Releases any reader left from an earlier Open before replacing it.
            this.Close( );

            bool ok = false;
            try
            {
                // A missing file returns false with no exception and no log entry.
                if ( File.Exists( filename ) )
                {
                    this.reader = new XmlTextReader( filename );
                    // Whitespace-only text between elements is not reported as nodes, so the
                    // forward scans see only markup and content.
                    this.reader.WhitespaceHandling = WhitespaceHandling.None;
                    // With no resolver, DTDs or external entities referenced by the file are not
                    // fetched.
                    this.reader.XmlResolver = null;

                    ok = this.AdvanceToContent( );
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
            }

            return ok;
        }

        private void Close( )
        {
            if ( null != this.reader )
            {
                this.reader.Close( );
                this.reader = null;
            }
        }

        private bool ReadContents( )
        {
            bool ok = false;
            try
            {
                bool hasReadServiceStartupEntries = false;
                // AdvanceToListStart returns None once the reader reaches the end of the file,
                // ending the loop; a file with a root but no list element therefore leaves ok
                // false and Read fails.
                for ( TypeListTypes listType = this.AdvanceToListStart( ) ; TypeListTypes.None != listType ; listType = this.AdvanceToListStart( ) )
                {
                    if ( TypeListTypes.ServiceStartupEntries == listType )
                    {
                        // A second ServiceStartupEntries element ends the scan, and ok keeps the
                        // result of the first list.
                        if ( hasReadServiceStartupEntries )
                        {
                            break;
                        }

                        ok = this.ReadServiceStartupEntries( );

                        hasReadServiceStartupEntries = true;
                    }
                    else
                    {
                        ok = false;
                    }

                    // A list that fails to parse stops further scanning and makes Read fail.
                    if ( !ok )
                    {
                        break;
                    }
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
            }

            return ok;
        }

        private IList ServiceStartupEntries
        {
            get
            {
                return this.serviceStartupEntries;
            }
        }

        private bool AdvanceToContent( )
        {
            try
            {
                while ( this.reader.Read( ) )
                {
                    // Matches only the top-level element, lowercased with the invariant culture,
                    // so the root written by ServiceStartupWriter is accepted in any casing.
                    if ( ( XmlNodeType.Element == this.reader.NodeType ) && ( 0 == this.reader.Depth ) && ( "utah.servicestartup.information" == this.reader.Name.ToLower( System.Globalization.CultureInfo.InvariantCulture ) ) )
                    {
                        return true;
                    }
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
            }

            return false;
        }

        /// <summary>
        /// Scans forward for a depth-1 element named ServiceStartupEntries in any casing, passing
        /// over other depth-1 elements; returns None at end of file or when the reader throws.
        /// </summary>
        private TypeListTypes AdvanceToListStart( )
        {
            try
            {
                while ( this.reader.Read( ) )
                {
                    if ( ( XmlNodeType.Element == this.reader.NodeType ) && ( 1 == this.reader.Depth ) )
                    {
                        if ( "servicestartupentries" == this.reader.Name.ToLower( ) )
                        {
                            return TypeListTypes.ServiceStartupEntries;
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
            }

            return TypeListTypes.None;
        }

        private bool ReadServiceStartupEntries( )
        {
            bool ok = false;
            // Requires the reader to sit on the list element itself, as AdvanceToListStart leaves
            // it; otherwise returns false without creating a list.
            if ( ( XmlNodeType.Element == this.reader.NodeType ) && ( "servicestartupentries" == this.reader.Name.ToLower( ) ) && ( 1 == this.reader.Depth ) )
            {
                try
                {
                    // A fresh list each time, so the result holds only this element's entries.
                    this.serviceStartupEntries = new ArrayList( );

                    // A self-closing list element has no children and no separate end tag, so it
                    // yields an empty list with ok true; this is how a list written from null or
                    // empty input comes back.
                    if ( false == reader.IsEmptyElement )
                    {
                        ServiceStartupEntry entry = null;

                        // ReadServiceStartupEntry returns false both when no entry remains before
                        // the list's end tag and when the entry found has an empty creator type or
                        // assembly name, and the loop stops on either.
                        bool exist = this.ReadServiceStartupEntry( out entry );
                        while ( exist )
                        {
                            this.serviceStartupEntries.Add( entry );
                            exist = this.ReadServiceStartupEntry( out entry );
                        }
                    }

                    ok = true;
                }
                catch ( Exception e )
                {
                    SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
                    ok = false;
                }
            }

            return ok;
        }

        private bool ReadServiceStartupEntry( out ServiceStartupEntry entry )
        {
            bool ok = false;
            entry = null;

            if ( this.AdvanceToNextServiceStartupEntry( ) )
            {
                // All entry attributes are read while the reader is still on the entry element,
                // before GetStartupAttributes moves it into the children; an absent attribute
                // reads as null.
                string creatorTypeName = this.reader["CreatorTypeName"];
                string creatorASsemblyName = this.reader["CreatorAssemblyName"];
                string serviceTypeName = this.reader["ServiceTypeName"];

                // Only the exact lowercase value true, as the writer produces, enables child
                // parsing; any other value gives null attributes, and the next entry scan then
                // passes over any StartupAttribute children.
                bool hasAttributes = ( "true" == this.reader["HasAttributes"] );
                IDictionary attributes = hasAttributes ? this.GetStartupAttributes( ) : null;

                // A missing attribute is null and passes this test; only an explicitly empty value
                // is rejected. For example, CreatorTypeName="" ends the loop in
                // ReadServiceStartupEntries, while an entry without that attribute is created with
                // a null creator type name.
                if ( ( string.Empty != creatorTypeName ) && ( string.Empty != creatorASsemblyName ) )
                {
                    // An empty service type name becomes null, the same value an absent attribute
                    // gives, and the writer omits the attribute for null.
                    if ( string.Empty == serviceTypeName )
                    {
                        serviceTypeName = null;
                    }

                    entry = new ServiceStartupEntry( creatorTypeName , creatorASsemblyName , attributes , serviceTypeName );
                    ok = true;
                }
            }

            return ok;
        }

        /// <summary>
        /// Reads forward to the next depth-2 ServiceStartupEntry element; an end tag shallower than
        /// depth 2, such as the list's own end tag at depth 1, means the list is exhausted, while
        /// entry end tags at depth 2 and other elements are passed over.
        /// </summary>
        private bool AdvanceToNextServiceStartupEntry( )
        {
            bool ok = false;
            try
            {
                while ( this.reader.Read( ) )
                {
                    if ( XmlNodeType.Element == this.reader.NodeType )
                    {
                        if ( ( 2 == this.reader.Depth ) && ( "servicestartupentry" == this.reader.Name.ToLower( ) ) )
                        {
                            ok = true;
                            break;
                        }
                    }
                    else if ( XmlNodeType.EndElement == this.reader.NodeType )
                    {
                        if ( 2 > this.reader.Depth )
                        {
                            break;
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Same scan one level deeper: finds depth-3 StartupAttribute elements and stops at an end
        /// tag above depth 3, normally the current entry's end tag at depth 2.
        /// </summary>
        private bool AdvanceToNextStartupAttribute( )
        {
            bool ok = false;
            try
            {
                while ( this.reader.Read( ) )
                {
                    if ( XmlNodeType.Element == this.reader.NodeType )
                    {
                        if ( ( 3 == this.reader.Depth ) && ( "startupattribute" == this.reader.Name.ToLower( ) ) )
                        {
                            ok = true;
                            break;
                        }
                    }
                    else if ( XmlNodeType.EndElement == this.reader.NodeType )
                    {
                        if ( 3 > this.reader.Depth )
                        {
                            break;
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Returns null rather than an empty dictionary when no attribute parses; the writer treats
        /// null and empty alike.
        /// </summary>
        private IDictionary GetStartupAttributes( )
        {
            IDictionary attributes = null;
            while ( this.AdvanceToNextStartupAttribute( ) )
            {
                try
                {
                    string sProjectTarget = this.reader["ProjectTarget"];
                    // Parsing ignores case, so the names the writer produces with ToString read
                    // back; a missing attribute or unknown name throws, and the catch below drops
                    // only that attribute before moving to the next one.
                    ProjectTargets target = (ProjectTargets) Enum.Parse( typeof ( ProjectTargets ) , sProjectTarget , true );

                    string sStartupOptions = this.reader["StartupOptions"];
                    StartupAttribute.StartupOptions startupOption = (StartupAttribute.StartupOptions) Enum.Parse( typeof ( StartupAttribute.StartupOptions ) , sStartupOptions , true );

                    StartupAttribute startupAttribute = new StartupAttribute( target , startupOption );

                    startupAttribute.PermissionTypeName = this.reader["PermissionTypeName"];
                    startupAttribute.PermissionCheckerTypeName = this.reader["PermissionCheckerTypeName"];

                    if ( null == attributes )
                    {
                        attributes = new Hashtable( );
                    }

                    // Hashtable.Add throws on a repeated key, so the first child for a target is
                    // kept and later ones are logged and dropped. Example: children with targets
                    // A, A and B yield two entries, A from the first child and B.
                    attributes.Add( target , startupAttribute );
                }
                catch ( Exception e )
                {
                    SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
                }
            }

            return attributes;
        }
    }

    /// <summary>
    /// Writes the startup configuration.
    /// </summary>
    public class ServiceStartupWriter
    {
        /// <summary>
        /// Open XML writer between Create and Close, null otherwise; each write method checks it
        /// before writing.
        /// </summary>
        private XmlTextWriter writer;

        private ServiceStartupWriter( )
        {
            this.writer = null;
        }

        /// <summary>
        /// Writes the startup configuration.
        /// </summary>
        public static void Write( string filename , IList serviceStartupEntries )
        {
            ServiceStartupWriter writer = new ServiceStartupWriter( );
            try
            {
                // Create opens the root element, which Close ends, so the list is written inside
                // it.
                writer.Create( filename );

                writer.WriteServiceStartupEntries( serviceStartupEntries );
            }
            catch ( Exception e )
            {
                SystemDiagnosis.ErrorService.AddMessageToLogFile( Assembly.GetExecutingAssembly( ) , e );
            }
            finally
            {
                // Close ends the document even after a failure mid-write, so the file is left with
                // its open elements ended.
                writer.Close( );
            }
        }

        private void Create( string filename )
        {
            this.Close( );

            // Creates the file or overwrites an existing one; a null encoding writes UTF-8.
            this.writer = new XmlTextWriter( filename , null );

            this.writer.Formatting = Formatting.Indented;
            this.writer.Indentation = 4;

            this.writer.WriteStartDocument( );

            // The reader matches this root name case-insensitively.
            this.writer.WriteStartElement( "Utah.ServiceStartup.Information" );
        }

        private void Close( )
        {
            if ( null != this.writer )
            {
                try
                {
                    // Ends the innermost open element, which is the root after a complete write;
                    // WriteEndDocument then closes anything still open.
                    this.writer.WriteEndElement( );

                    this.writer.WriteEndDocument( );
                }
                catch ( Exception e )
                {
                    SystemDiagnosis.ErrorService.AddMessageToLogFile( this , e );
                }
                finally
                {
                    // Releases the file even if ending the document threw.
                    this.writer.Close( );
                    this.writer = null;
                }
            }
        }

        /// <summary>
        /// Writes the service startup entries to the XML file. Start element tag: ServiceStartupEntries
        /// </summary>
        /// <param name="serviceStartupEntries">A list of <see cref="ServiceStartupEntry"/></param>
        public void WriteServiceStartupEntries( IList serviceStartupEntries )
        {
            if ( null != this.writer )
            {
                this.writer.WriteStartElement( "ServiceStartupEntries" );

                // A null list still writes an empty list element, which the reader returns as an
                // empty list with success.
                if ( null != serviceStartupEntries )
                {
                    // Each item is cast to ServiceStartupEntry; an item of another type throws,
                    // and Write logs it and still closes the file.
                    foreach ( ServiceStartupEntry entry in serviceStartupEntries )
                    {
                        this.WriteServiceStartupEntry( entry );
                    }
                }

                this.writer.WriteEndElement( );
            }
        }

        private void WriteServiceStartupEntry( ServiceStartupEntry entry )
        {
            if ( null != this.writer )
            {
                this.writer.WriteStartElement( "ServiceStartupEntry" );
                this.writer.WriteAttributeString( "CreatorTypeName" , entry.CreatorTypeName );
                this.writer.WriteAttributeString( "CreatorAssemblyName" , entry.CreatorAssemblyName );
                // Omitted when null; the reader turns absence back into null.
                if ( null != entry.ServiceTypeName )
                {
                    this.writer.WriteAttributeString( "ServiceTypeName" , entry.ServiceTypeName );
                }

                // A null or empty dictionary writes HasAttributes false and no children, and the
                // reader then yields null attributes.
                bool hasAttributes = ( null != entry.StartupAttributes ) && ( 0 < entry.StartupAttributes.Count );
                this.writer.WriteAttributeString( "HasAttributes" , hasAttributes ? "true" : "false" );
                if ( hasAttributes )
                {
                    this.WriteStartupAttributes( entry.StartupAttributes );
                }
                this.writer.WriteEndElement( );
            }
        }

        private void WriteStartupAttributes( IDictionary startupAttributes )
        {
            // The foreach casts every key to ProjectTargets, so keys of another type throw; values
            // that are null or not StartupAttribute are skipped and so are lost on a round trip.
            foreach ( ProjectTargets target in startupAttributes.Keys )
            {
                object startupAttribute = startupAttributes[target];
                if ( ( null != startupAttribute ) && ( startupAttribute is StartupAttribute ) )
                {
                    StartupAttribute attr = (StartupAttribute) startupAttribute;

                    this.writer.WriteStartElement( "StartupAttribute" );
                    // Enum names from ToString, which the reader parses back ignoring case.
                    this.writer.WriteAttributeString( "ProjectTarget" , target.ToString( ) );
                    this.writer.WriteAttributeString( "StartupOptions" , attr.Options.ToString( ) );

                    // Optional attributes are left out when null; the reader's indexer returns
                    // null for them.
                    if ( null != attr.PermissionTypeName )
                    {
                        this.writer.WriteAttributeString( "PermissionTypeName" , attr.PermissionTypeName );
                    }

                    if ( null != attr.PermissionCheckerTypeName )
                    {
                        this.writer.WriteAttributeString( "PermissionCheckerTypeName" , attr.PermissionCheckerTypeName );
                    }

                    this.writer.WriteEndElement( );
                }
            }
        }
    }
}
