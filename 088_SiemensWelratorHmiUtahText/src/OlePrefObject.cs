/*
 * Keeps a per-user OLE exclude list in an ini file and builds the list of insertable OLE servers
 * that an in-place editor shows. Construction runs Start, which takes the default and local ini
 * paths from the configuration service and copies the default ini when the local one is missing.
 * Start also creates a suppressed-applications ini beside the local ini and appends any suppressed
 * entries the local ini lacks. The first read of Entries scans the registry for insertable
 * servers, drops suppressed CLSIDs, and marks each remaining server preferred unless the local ini
 * lists it. Assigning Entries rewrites the local ini with every entry whose Preferred flag is
 * false, so an unchecked server stays excluded on the next read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Summary description for OlePrefObject.
    /// </summary>
    public class OlePrefObject
    {
        /// <summary>
        /// Path of the shipped default ini under the configuration base directory. It is only read,
        /// as the source of the first copy.
        /// </summary>
        private string oleIniFileInAppPath;
        /// <summary>
        /// Path of the per-user ini in the local application data folder. All reads and writes of
        /// the exclude list use this file, and the suppressed-applications ini is placed in the
        /// same folder.
        /// </summary>
        private string oleIniFileInAllUsers;

        private IContext context;
        /// <summary>
        /// The merged server list. It stays null until Entries is first read, and that read
        /// triggers the registry scan.
        /// </summary>
        private ArrayList entries;

        /// <summary>
        /// The constructor does all the file setup, so creating an instance touches the disk before
        /// any property is used.
        /// </summary>
        public OlePrefObject()
        {
            Start();
        }

        /// <summary>
        /// The order matters: SetPaths needs the context, and InitList needs both paths.
        /// </summary>
        public void Start()
        {
            context = UtahApplication.SnapinContext;

            SetPaths();

            InitList();
        }

        private void InitList()
        {
            /*
             * copy default user Ole.ini to All Users profile folder if file does not exists
             */
            if (!File.Exists(oleIniFileInAllUsers))
            {
                // Runs only when the local ini is missing, so an existing file with the user's
                // choices is not replaced by the default.
                File.Copy(oleIniFileInAppPath, oleIniFileInAllUsers);
            }

            // Clears attributes such as read-only that a copy carries over from the installed
            // default, so the later append and rewrite can open the file for writing.
            if (File.Exists(oleIniFileInAllUsers))
            {
                // Make file in ALL Users directory read/write
                File.SetAttributes(oleIniFileInAllUsers, FileAttributes.Normal);
            }

            // Must run before the update below, which reads the suppressed file. Its true/false
            // result is not used here.
            InitSuppressListFile();

            // set file in ALL User directory to latest OLE preferences
            UpdateOleIniFileInAllUsers();
        }

        /// <summary>
        /// Creates Ole_SuppressedApp.ini in the local ini's folder when it is absent. Returns false
        /// only if creating or writing the file threw; an existing file is left untouched and gives
        /// true.
        /// </summary>
        private bool InitSuppressListFile()
        {
            StringBuilder builder = new StringBuilder(oleIniFileInAllUsers);
            // Swaps the file name inside the full path. For example, a path ending in
            // Ole_LocalApp.ini becomes the same folder with Ole_SuppressedApp.ini.
            builder.Replace(Path.GetFileName(oleIniFileInAllUsers), "Ole_SuppressedApp.ini");
            string suppressedOleAppIniFile = builder.ToString();

            // write initial file if not exists
            if (!File.Exists(suppressedOleAppIniFile))
            {
                try
                {
                    // CreateNew throws if the file appeared after the existence check. That
                    // exception lands in the general catch, which logs it and returns false.
                    using (FileStream iniFile = new FileStream(suppressedOleAppIniFile, FileMode.CreateNew, FileAccess.Write))
                    {
                        // Make file in ALL Users directory read/write
                        File.SetAttributes(suppressedOleAppIniFile, FileAttributes.Normal);

                        using (StreamWriter myWriter = new StreamWriter(iniFile))
                        {
                            myWriter.AutoFlush = true;
                            // This one line is written uncommented, so a freshly created file
                            // already yields one entry in ReadSuppressedOleApps. The update that
                            // follows in InitList then appends that entry to the local ini unless
                            // it is already there.
                            string[] oleAppList = { "{01234567-89AB-CDEF-0123-456789ABCDEF}=Dummy OLE Application" };

                            // Lines starting with '#' are skipped when the file is read, and CLSID
                            // keys are upper-cased on read in any case.
                            myWriter.WriteLine("# Insert unwanted OLE applications here exactly as shown below; within CLSID use only capitals;");
                            myWriter.WriteLine("# a \'#\' in the first column indicates a comment line, it will be ignored.");
                            myWriter.WriteLine("#{01234567-89AB-CDEF-0123-456789ABCDEF}=Dummy OLE Application");

                            foreach (string olePrefEntry in oleAppList)
                            {
                                myWriter.WriteLine(olePrefEntry);
                            }
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Coding Guidelines 'CG/GUI/S090 Execeptions shall be caught, logged and rethrown or swallowed'
                    throw;
                }
                catch (Exception ex)
                {
                    // Returns false so the caller can tell that the file could not be created;
                    // later reads then find no file and get an empty table.
                    ErrorService.AddMessageToLogFile(this, ex);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Read existing "Ole.ini" file in (ALL Users profile folder); append the suppressed OLE applications
        /// not yet contained to the INI file in All Users profile folder
        /// </summary>
        /// <returns>The number of new entries written</returns>
        private int UpdateOleIniFileInAllUsers()
        {
            // Returns -1 when the local ini is missing or has no key=value lines, and -2 when
            // there are no suppressed entries. Returns -3 when appending fails. Otherwise it
            // returns the number of entries appended, which is 0 when all are already present.
            int numEntriesWritten = 0;
            Hashtable newOleIniEntryList = null;

            // ---------------------------------------
            // read existing data from ini-file in AllUsers profile folder
            // ---------------------------------------
            Hashtable oleIniFileEntries = ReadIniFile();

            if (oleIniFileEntries == null || oleIniFileEntries.Count < 1)
            {
                return -1;
            }

            // ------------------------------------------------------
            // open Ole_SuppressedApp.ini file and read the content
            // ------------------------------------------------------
            Hashtable suppressedOleAppList = ReadSuppressedOleApps();
            if (suppressedOleAppList == null || suppressedOleAppList.Count < 1)
            {
                return -2;
            }

            // collect the suppressed ole apps that are not yet in the ini file
            foreach (OlePrefEntry olePrefEntry in suppressedOleAppList.Values)
            {
                // add to existing entries if not found
                if (!oleIniFileEntries.Contains(olePrefEntry.Clsid.ToUpper()))
                {
                    try
                    {
                        // The counter is raised before Add and lowered in the catch, so a failed
                        // Add is not counted. The final figure is taken from the table size
                        // afterward anyway.
                        numEntriesWritten++;

                        if (newOleIniEntryList == null)
                        {
                            newOleIniEntryList = new Hashtable();
                        }

                        // Both the key and the stored CLSID are upper-cased to match the keys that
                        // ReadIniFile produces.
                        newOleIniEntryList.Add(olePrefEntry.Clsid.ToUpper(), new OlePrefEntry(olePrefEntry.Name, olePrefEntry.Clsid.ToUpper()));
                    }
                    catch (OutOfMemoryException)
                    {
                        // Coding Guidelines 'CG/GUI/S090 Execeptions shall be caught, logged and rethrown or swallowed'
                        throw;
                    }
                    catch (Exception ex)
                    {
                        numEntriesWritten--;
                        ErrorService.AddMessageToLogFile(this, ex);
                    }
                }
            }

            if (newOleIniEntryList != null && newOleIniEntryList.Count > 0)
            {
                // Replaces the running count with the table size, which equals the number of lines
                // the append below writes.
                numEntriesWritten = newOleIniEntryList.Count;

                // ---------------------------------------
                // add new data to ini-file AllUsers profile folder
                // ---------------------------------------
                try
                {
                    // Append mode keeps the existing lines and adds one CLSID=Name line per new
                    // entry at the end.
                    using (FileStream iniFile = new FileStream(oleIniFileInAllUsers, FileMode.Append, FileAccess.Write))
                    {
                        using (StreamWriter myWriter = new StreamWriter(iniFile))
                        {
                            myWriter.AutoFlush = true;

                            foreach (OlePrefEntry olePrefEntry in newOleIniEntryList.Values)
                            {
                                myWriter.WriteLine("{0}={1}", olePrefEntry.Clsid.ToUpper(), olePrefEntry.Name);
                            }
                        }
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Coding Guidelines 'CG/GUI/S090 Execeptions shall be caught, logged and rethrown or swallowed'
                    throw;
                }
                catch (Exception ex)
                {
                    ErrorService.AddMessageToLogFile(this, ex);
                    // -3 replaces the count. InitList ignores the return value in any case.
                    return -3;
                }
            }

            return numEntriesWritten;
        }

        /// <summary>
        /// Reads every line of the local ini that splits into exactly two parts on '=', keyed by
        /// the upper-cased CLSID. For a repeated CLSID the first line wins. Returns an empty table
        /// when the file is missing. Each entry is created with Preferred false.
        /// </summary>
        private Hashtable ReadIniFile()
        {
            Hashtable fileIni = new Hashtable();

            if (File.Exists(oleIniFileInAllUsers))
            {
                FileStream iniFile = new FileStream(oleIniFileInAllUsers, FileMode.Open, FileAccess.Read);
                StreamReader myReader = new StreamReader(iniFile);

                while (myReader.Peek() != -1)
                {
                    // Splits on '=' without a limit. "{A}=Name" gives two parts, "[ole exclude
                    // list]" gives one, and "{A}=x=y" gives three, so only the first is kept.
                    string[] buf = myReader.ReadLine().Split(new char[] { '=' });
                    if (buf.Length == 2 && buf[1] != null)
                    {
                        string key = buf[0];
                        key = key.ToUpper();
                        OlePrefEntry info = new OlePrefEntry(buf[1], key);
                        if (!fileIni.Contains(key))
                        {
                            fileIni.Add(key, info);
                        }
                    }
                }

                myReader.Close();
                iniFile.Close();
            }

            return fileIni;
        }

        /// <summary>
        /// Parses Ole_SuppressedApp.ini the same way as ReadIniFile, but also skips empty lines and
        /// lines whose first character is '#'. Returns an empty table when the file is missing.
        /// </summary>
        private Hashtable ReadSuppressedOleApps()
        {
            Hashtable suppressedOleAppList = new Hashtable();

            // read content of suppressed ole list 
            StringBuilder builder = new StringBuilder(oleIniFileInAllUsers);
            builder.Replace(Path.GetFileName(oleIniFileInAllUsers), "Ole_SuppressedApp.ini");
            if (File.Exists(builder.ToString()))
            {
                FileStream iniFile = new FileStream(builder.ToString(), FileMode.Open, FileAccess.Read);
                StreamReader reader = new StreamReader(iniFile);

                while (reader.Peek() != -1)
                {
                    string tmp = reader.ReadLine();

                    // Length is checked first, so an empty line never reaches tmp[0].
                    if (tmp.Length > 0 && tmp[0] != '#') // test if comment line
                    {
                        string[] buf = tmp.Split(new char[] { '=' });

                        if (buf.Length == 2 && buf[1] != null)
                        {
                            // prefer the uppercase CLSID
                            string key = buf[0].ToUpper();

                            if (!suppressedOleAppList.Contains(key))
                            {
                                suppressedOleAppList.Add(key, new OlePrefEntry(buf[1], key));
                            }
                        }
                    }
                }

                reader.Close();
                iniFile.Close();
            }

            return suppressedOleAppList;
        }

        /// <summary>
        /// Folds the user's list into the current ini contents and rewrites the file as an exclude
        /// list. CLSIDs already in the file take the user's Preferred flag, and CLSIDs not yet
        /// there are added as the user's own entry objects. Ini entries that the user list does not
        /// mention keep the false flag set at parse time, so they stay excluded.
        /// </summary>
        internal void WriteIniFile()
        {
            // get data from INI-File
            Hashtable fileEntries = ReadIniFile();

            // now update user preferences in user HashTable: fileEntries
            foreach (OlePrefEntry olePrefEntry in entries)
            {
                // The lookup uses the exact key. Ini keys are upper-cased on read and MergeLists
                // also upper-cases, so list entries built there match.
                if (fileEntries.Contains(olePrefEntry.Clsid))
                {
                    // a HashTable is a reference type, changing a value will not consume memory space.
                    OlePrefEntry tmpEntry = (OlePrefEntry)fileEntries[olePrefEntry.Clsid];
                    if (tmpEntry != null)
                    {
                        // The table holds the parsed entry object itself, so setting Preferred
                        // here changes what the write loop below reads.
                        tmpEntry.Preferred = olePrefEntry.Preferred;
                    }
                }
                else if (!fileEntries.Contains(olePrefEntry.Clsid))
                {
                    // add new OLE app references
                    try
                    {
                        // The user's own entry object is stored, so its Preferred flag decides
                        // whether it is written.
                        fileEntries.Add(olePrefEntry.Clsid, olePrefEntry);
                    }
                    catch (OutOfMemoryException)
                    {
                        // Coding Guidelines 'CG/GUI/S090 Execeptions shall be caught, logged and rethrown or swallowed'
                        throw;
                    }
                    catch (Exception ex)
                    {
                        ErrorService.AddMessageToLogFile(this, ex);
                    }
                }
            }

            // and add the suppressed OLE applications to the user HashTable also, if they are not yet there.
            // (this has to be done to not loose the suppressed OLE applications in the written file)
            Hashtable suppressedOleAppList = ReadSuppressedOleApps();
            // Suppressed entries added here are never marked preferred, so the write loop puts
            // each of them in the exclude list.
            if (suppressedOleAppList != null && suppressedOleAppList.Count > 0)
            {
                foreach (OlePrefEntry entry in suppressedOleAppList.Values)
                {
                    if (!fileEntries.Contains(entry.Clsid.ToUpper()))
                    {
                        try
                        {
                            fileEntries.Add(entry.Clsid.ToUpper(), entry);
                        }
                        catch (OutOfMemoryException)
                        {
                            // Coding Guidelines 'CG/GUI/S090 Execeptions shall be caught, logged and rethrown or swallowed'
                            throw;
                        }
                        catch (Exception ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                }
            }

            // -----------------------------------------------------------------------
            // write INI-File 
            // to make the exclude list correct foreach CLSID with preferred false
            // -----------------------------------------------------------------------
            if (File.Exists(oleIniFileInAllUsers))
            {
                // This StreamWriter constructor overwrites the file, so the result holds only the
                // header and the lines written below.
                using (StreamWriter writer = new StreamWriter(oleIniFileInAllUsers))
                {
                    writer.Write(String.Empty);
                    // The section header goes on the first line. ReadIniFile ignores it on later
                    // reads because it contains no '='.
                    writer.WriteLine("[ole exclude list]");
                    
                    foreach (OlePrefEntry oleEntry in fileEntries.Values)
                    {
                        // Only non-preferred entries are written. An entry with Preferred true
                        // produces no line, while one with Preferred false produces a CLSID=Name
                        // line.
                        if (!oleEntry.Preferred)
                        {
                            writer.WriteLine(oleEntry.Clsid + '=' + oleEntry.Name);
                        }
                    }
                }    
            }
        }

        /// <summary>
        /// Scans every subkey of HKEY_CLASSES_ROOT\CLSID and returns insertable OLE servers keyed
        /// by display name, each with its CLSID. The first server found for a name keeps it,
        /// because later servers with the same name are skipped. Within each class, format and
        /// overflow errors are ignored and access errors are logged before moving on. Any other
        /// exception ends the scan, is logged, and the servers found so far are returned.
        /// </summary>
        private Dictionary<string, Guid> BrowseRegistry()
        {
            Dictionary<string, Guid> registryEntries = new Dictionary<string, Guid>();

            try
            {
                using (RegistryKey clsidKey = Registry.ClassesRoot.OpenSubKey("CLSID"))
                {
                    string[] clsidKeyNames = clsidKey.GetSubKeyNames();

                    bool insertableStateForLocalServer32;
                    foreach (string tmp in clsidKeyNames)
                    {
                        bool usable = true;

                        try
                        {
                            // tmp has to be a valid CLSID 
                            Guid clsid = new Guid(tmp);

                            if (tmp != null)
                            {
                                using (RegistryKey tmpKey = clsidKey.OpenSubKey(tmp))
                                {
                                    if (tmpKey != null)
                                    {
                                        // The class key's default value is the display name and
                                        // serves as the dictionary key. Classes without a default
                                        // value are skipped.
                                        string key = tmpKey.GetValue(null) as string;
                                        if (!String.IsNullOrEmpty(key) && !registryEntries.ContainsKey(key))
                                        {
                                            // First route, for OLE 1 classes: the class must lack
                                            // NotInsertable and have an Ole1Class value that names
                                            // a key under HKEY_CLASSES_ROOT.
                                            using (RegistryKey reg_bc_key = tmpKey.OpenSubKey("NotInsertable"))
                                            {
                                                if (reg_bc_key == null)
                                                {
                                                    using (RegistryKey tmpKey2 = tmpKey.OpenSubKey("Ole1Class"))
                                                    {
                                                        if (tmpKey2 != null)
                                                        {
                                                            string ole1Class = tmpKey2.GetValue(null) as string;
                                                            if (ole1Class != null)
                                                            {
                                                                using (RegistryKey tmpKey3 = Registry.ClassesRoot.OpenSubKey(ole1Class))
                                                                {
                                                                    if (tmpKey3 != null)
                                                                    {
                                                                        using (RegistryKey reg_c_key = tmpKey3.OpenSubKey("NotInsertable"))
                                                                        {
                                                                            // The named class key must also lack NotInsertable
                                                                            // and have either protocol\StdExecute or
                                                                            // protocol\StdFileEditing.
                                                                            if (reg_c_key == null)
                                                                            {
                                                                                using (RegistryKey tmpKey4 = tmpKey3.OpenSubKey("protocol"))
                                                                                {
                                                                                    if (tmpKey4 != null)
                                                                                    {
                                                                                        using (RegistryKey exec_key = tmpKey4.OpenSubKey("StdExecute"))
                                                                                        {
                                                                                            using (RegistryKey arch_key = tmpKey4.OpenSubKey("StdFileEditing"))
                                                                                            {
                                                                                                // either StdFileEditing or StdExecute subkey
                                                                                                if (exec_key != null || arch_key != null)
                                                                                                {
                                                                                                    // On this route the entry is keyed by the named
                                                                                                    // class key's own default value. Its CLSID comes
                                                                                                    // from that key's CLSID subkey, not from the subkey
                                                                                                    // name being scanned.
                                                                                                    string execute = tmpKey3.GetValue(null) as string;
                                                                                                    // tmp is CLSID of a possible ole server
                                                                                                    if (!String.IsNullOrEmpty(execute) && !registryEntries.ContainsKey(execute))
                                                                                                    {
                                                                                                        using (RegistryKey tmpKey5 = tmpKey3.OpenSubKey("CLSID"))
                                                                                                        {

                                                                                                            if (tmpKey5 != null)
                                                                                                            {
                                                                                                                try
                                                                                                                {
                                                                                                                    // A missing or malformed CLSID value throws one of
                                                                                                                    // the three exceptions caught below, and that class
                                                                                                                    // is left out.
                                                                                                                    Guid clsidSt = new Guid(tmpKey5.GetValue(String.Empty) as string);
                                                                                                                    registryEntries.Add(execute, clsidSt);

                                                                                                                }
                                                                                                                catch (FormatException)
                                                                                                                {
                                                                                                                    //GetClsidFromReg: CLSID not valid
                                                                                                                }
                                                                                                                catch (OverflowException)
                                                                                                                {
                                                                                                                    //GetClsidFromReg: CLSID not valid
                                                                                                                }
                                                                                                                catch (ArgumentNullException)
                                                                                                                {
                                                                                                                    //GetClsidFromReg: CLSID not valid
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    } 
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // next check: continue with other types of ole server 
                                            if (!registryEntries.ContainsKey(key))
                                            {
                                                // Second route, tried only if the first did not add
                                                // this name: the class needs an Insertable subkey.
                                                RegistryKey reg_a_key = tmpKey.OpenSubKey("Insertable");
                                                try
                                                {
                                                    if (reg_a_key != null)
                                                    {
                                                        // Reset for each class. It becomes true only when
                                                        // LocalServer32 has a non-empty default value.
                                                        insertableStateForLocalServer32 = false;

                                                        using (RegistryKey reg_d_key = tmpKey.OpenSubKey("LocalServer32"))
                                                        {
                                                            if (reg_d_key != null)
                                                            {
                                                                string localServ32 = reg_d_key.GetValue(null) as string;
                                                                if (localServ32 != null && localServ32.Length > 0)
                                                                    insertableStateForLocalServer32 = true;
                                                            }
                                                            // OCX trying fallback to inproc DLL 
                                                            if (!insertableStateForLocalServer32)
                                                            {
                                                                // Without a local server, a non-empty InprocServer32
                                                                // marks the class unusable. A class with neither
                                                                // server value stays usable.
                                                                using (RegistryKey reg_e_key = tmpKey.OpenSubKey("InprocServer32"))
                                                                {
                                                                    if (reg_e_key != null)
                                                                    {
                                                                        string inProSer32 = reg_e_key.GetValue(null) as string;
                                                                        if (inProSer32 != null && inProSer32.Length > 0)
                                                                            usable = false;
                                                                    }
                                                                }
                                                            }

                                                            if (usable)
                                                            {
                                                                // The ProgID value must name a key under
                                                                // HKEY_CLASSES_ROOT that lacks NotInsertable and has
                                                                // Insertable. Only then is the display name added,
                                                                // with the CLSID parsed from the scanned subkey
                                                                // name.
                                                                using (RegistryKey reg_j_key = tmpKey.OpenSubKey("ProgID"))
                                                                {
                                                                    if (reg_j_key != null)
                                                                    {
                                                                        string tmp5 = reg_j_key.GetValue(null) as string;
                                                                        if (tmp5 != null)
                                                                        {
                                                                            using (RegistryKey reg_g_key = Registry.ClassesRoot.OpenSubKey(tmp5))
                                                                            {
                                                                                if (reg_g_key != null)
                                                                                {
                                                                                    using (RegistryKey reg_h_key = reg_g_key.OpenSubKey("NotInsertable"))
                                                                                    {
                                                                                        if (reg_h_key == null)
                                                                                        {
                                                                                            using (RegistryKey ole2_insertable = reg_g_key.OpenSubKey("Insertable"))
                                                                                            {
                                                                                                if (ole2_insertable != null)
                                                                                                {
                                                                                                    registryEntries.Add(key, clsid);
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                finally
                                                {
                                                    // Disposed in finally because this key is opened
                                                    // outside a using block and the nested checks can
                                                    // throw.
                                                    if (reg_a_key != null)
                                                    {
                                                        reg_a_key.Dispose();
                                                    }
                                                }
                                            }
                                        } 
                                    }
                                }
                            }
                        }
                        catch (FormatException)
                        {
                        }
                        catch (OverflowException)
                        {
                        }
                        catch (System.Security.SecurityException ex)
                        {
                            // An access problem on one class is logged, and the scan continues
                            // with the next subkey.
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                        catch (UnauthorizedAccessException ex)
                        {
                            ErrorService.AddMessageToLogFile(this, ex);
                        }
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                // Coding Guidelines 'CG/GUI/S090 Execeptions shall be caught, logged and rethrown or swallowed'
                throw;
            }
            catch (Exception ex)
            {
                // Logs and falls through, so the caller gets whatever was collected before the
                // failure.
                ErrorService.AddMessageToLogFile(this, ex);
            }

            return registryEntries;
        }

        /// <summary>
        /// read utah default user and local user ole.ini file path
        /// </summary>
        private void SetPaths()
        {
            // The paths are set only when the context and its IConfiguration service are both
            // present, and the file steps in InitList rely on them.
            if (context != null)
            {
                IConfiguration configuration = context.GetService(typeof(IConfiguration)) as IConfiguration;
                if (configuration != null)
                {
                    // read user default path to not get stuff from Windows Progam-Files folder as there is 
                    // (hopefully) no write access on progam-files data
                    oleIniFileInAppPath = Path.Combine(configuration.BaseDirectory, "Ole.ini");

                    // read user LocalApp path where the new ole.ini will be set
                    oleIniFileInAllUsers = Path.Combine(configuration.GetSubdirectory("LocalApplicationData"), "Ole_LocalApp.ini");
                }
            }
        }

        /// <summary>
        /// Merges entries from the registry with the ini-file entries to create a new list. It takes
        /// the information about the preferences from the ini-file, when the entry is not already there
        /// (meaning it is new) it sets the preferred to true.
        /// </summary>
        private ArrayList MergeLists(Dictionary<string, Guid> registryEntries, Hashtable fileEntries, Hashtable suppressEntries)
        {
            // Builds one entry per registry server whose CLSID is not suppressed, named by the
            // registry display name.
            System.Collections.ArrayList newitems = new System.Collections.ArrayList();

            foreach (var item in registryEntries)
            {
                // one entry in newitems for each ole entry not in inoSuppressOleApps
                if (!suppressEntries.Contains(item.Value.ToString("B").ToUpper()))
                {
                    // ToString("B") gives the braced form {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx},
                    // and upper-casing makes it comparable with the upper-cased ini and suppressed
                    // keys.
                    OlePrefEntry newEntry = new OlePrefEntry(item.Key, item.Value.ToString("B").ToUpper());

                    // entries listed in the ini file are excluded, all others are preferred
                    newEntry.Preferred = !fileEntries.Contains(newEntry.Clsid);

                    newitems.Add(newEntry);
                }
            }
            return newitems;
        }

        /// <summary>
        /// Exposes the object itself so a property grid can open the in-place OLE preference editor
        /// on it. The setter discards whatever is assigned.
        /// </summary>
        [Editor(typeof(Common.UI.UITypeEditorInPlace.OlePrefUiTypeEditorInPlace), typeof(UITypeEditor))]
        public OlePrefObject Me
        {
            get
            {
                return this;
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// The list is built on first read and cached. Later reads return the same list without
        /// rescanning until a new list is assigned.
        /// </summary>
        public ArrayList Entries
        {
            get
            {
                if (this.entries == null)
                {
                    // wait cursor is shown while the registry is browsed
                    Cursor cursor = Cursor.Current;
                    // The previous cursor is restored in finally, even if the scan throws.
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        Dictionary<string, Guid> registryEntries = BrowseRegistry();
                        Hashtable fileEntries = ReadIniFile();
                        Hashtable suppressEntries = ReadSuppressedOleApps();
                        // Both ini files are read again here, so the merge reflects what InitList
                        // wrote during construction.
                        this.entries = MergeLists(registryEntries, fileEntries, suppressEntries);
                    }
                    finally
                    {
                        Cursor.Current = cursor;
                    }
                }

                return this.entries;
            }
            set
            {
                // this has to be done before writing to ini-file
                this.entries = value;
                // Assigning any list, including the cached one, rewrites the local ini
                // immediately.
                WriteIniFile();
            }
        }
    }
}
