/*
 * Connects the inconsistency-finder form to the checking logic: the constructor subscribes
 * handlers to the form's events, and each handler reads the current selection from the form, works
 * on the collected instance data blocks (IIDB) and writes results back to the form or shows them
 * in a modal dialog. The collections are filled from outside through SetMultiinstances,
 * AddToInstanceSignatures, AddGlobalWiring, SetBIs, SetExpecationValues and
 * CalculateTrapVariableList. CalculateTrapVariableList must run before a propagation trace is
 * shown, because it builds both the trap list and the context-to-DB map that
 * CalculatePropagationFlow and GetBI look up by trap context. Most handlers catch every exception
 * and report it in an error message box. PropagationOverview caches its result per instance name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation;
using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;
using Siemens.Automation.UI.Controls;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using MessageBox = Siemens.Automation.UI.Controls.MessageBox;
using MessageBoxButtons = Siemens.Automation.UI.Controls.MessageBoxButtons;
using MessageBoxIcon = Siemens.Automation.UI.Controls.MessageBoxIcon;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.UI
{
	/// <summary>
	/// Presenter that holds all collected signature data for one form; the form only raises events,
	/// and the presenter pulls selections and pushes results back through IInconsistencyFinderForm.
	/// </summary>
	public class MainPresenter : IMainPresenter
	{
		#region private members

        private readonly IInconsistencyFinderForm m_Form;
        /// <summary>
        /// Replaced as a whole by SetMultiinstances; the handlers index it directly with the combo
        /// box selection, so its order must match the combo box entries.
        /// </summary>
        private List<IIDB> m_Multiinstances;
        /// <summary>
        /// Filled by SetExpecationValues with the block name as Name; an entry is skipped only when
        /// both name and value already exist.
        /// </summary>
        private readonly List<IMultiinstanceSignature> m_ExpectationValues;
        /// <summary>
        /// BI values filled by SetBIs; the same name with a different value gives a second entry,
        /// and prefix lookups return the first one added.
        /// </summary>
        private readonly List<IMultiinstanceSignature> m_InstanceSignatures;
        /// <summary>
        /// Keyed by instance name, or by the belonging B-signature name when no signature carries
        /// an instance name.
        /// </summary>
        private readonly Dictionary<string, List<BSignature>> m_InstanceBSignatures;
        /// <summary>
        /// Maps a belonging B-signature name to the single instance name its signatures referred
        /// to, so HasInstanceSignatureKey can find data stored under the instance name.
        /// </summary>
        private readonly Dictionary<string, string> m_Aliases;
        private readonly List<IPropagationTrapResult> m_PropagationTrapResults;
        /// <summary>
        /// Stays null until CalculateTrapVariableList runs; while null, Form_ShowPropagationTrace
        /// shows the stored results without recalculating.
        /// </summary>
        private List<IPropagationTrap> m_PropagationTraps;
        private readonly IIdbStructTreeParser m_IdbStructTreeParser;
        /// <summary>
        /// Results of PropagationOverview by instance name; this class only adds entries, so a
        /// second call for the same name returns the first result.
        /// </summary>
        private readonly Dictionary<string, int> m_PropCache = new Dictionary<string, int>();
        /// <summary>
        /// Maps a trap PE name to the distinct BI names seen with it; filled by
        /// CalculateTrapVariableList and read by trap context, where a context that never appeared
        /// as a PE throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, List<string>> m_InstanceToDBmapping;

        //For suspend drawing
        private const int WM_SETREDRAW = 11;

        /// <summary>
        /// P/Invoke of the Win32 SendMessage function, used only by SuspendDrawing and
        /// ResumeDrawing.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, Int32 wMsg, IntPtr wParam, IntPtr lParam);

        #endregion

        #region ctors

        /// <summary>
        /// Subscribes to all form events first and then creates and initializes the IDB structure
        /// parser that Form_LoadForceValues uses.
        /// </summary>
        public MainPresenter(IInconsistencyFinderForm form)
		{
            // The form is required because every handler reads from it and writes to it.
            if (form == null) { throw new ArgumentNullException("form"); }

            m_Form = form;

            m_Form.ShowBSignaturesClicked += Form_ShowBSignatuersClicked;
            m_Form.StartParsingClicked += Form_StartParsingClicked;
            m_Form.AddIDB += Form_AddIDB;
            m_Form.ShowPropagationTrace += Form_ShowPropagationTrace;
            m_Form.LoadForceVariables += Form_LoadForceValues;
            m_Form.ShowExpectationValues += Form_ShowExpectationValues;
            m_Form.ShowBIValues += Form_ShowBIValues;
            m_Form.ShowCacheBSignatures += Form_ShowCacheBSignatures;
            m_Form.ReloadActValues += Form_ReloadActValues;

            m_IdbStructTreeParser = new IdbStructTreeParser();
            m_IdbStructTreeParser.Initialize();

			//Members initialization
            m_InstanceBSignatures = new Dictionary<string, List<BSignature>>();
            m_Aliases = new Dictionary<string, string>();
            m_InstanceSignatures = new List<IMultiinstanceSignature>();
            m_ExpectationValues = new List<IMultiinstanceSignature>();
            m_Multiinstances = new List<IIDB>();
            m_PropagationTrapResults = new List<IPropagationTrapResult>();
            m_InstanceToDBmapping = new Dictionary<string, List<string>>();
        }

        #endregion

        #region private methods
        /// <summary>
        /// Sends WM_SETREDRAW with wParam 0 so the control stops repainting while many rows are
        /// added; it must be paired with ResumeDrawing or the control stays frozen.
        /// </summary>
        private static void SuspendDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, new IntPtr(0), IntPtr.Zero);
        }

        /// <summary>
        /// Re-enables repainting with wParam 1 and then calls Refresh, because turning redraw back
        /// on does not by itself repaint what changed meanwhile.
        /// </summary>
        private static void ResumeDrawing(Control parent)
        {
            SendMessage(parent.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            parent.Refresh();
        }



        #region event handler

        /// <summary>
        /// Stores the caller's list reference itself, so later changes the caller makes to that
        /// list are seen here.
        /// </summary>
        public void SetMultiinstances(List<IIDB> multiinstances)
        {
            m_Multiinstances = multiinstances;
        }


        private void Form_ShowBSignatuersClicked(object sender, EventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when nothing is selected; in that case the handler does
                // nothing.
                if (m_Form.GetComboBox().SelectedIndex != -1)
                {
                    // Relies on the combo box entries being in the same order as m_Multiinstances.
                    var signatures = m_Multiinstances[m_Form.GetComboBox().SelectedIndex].BelongingBSignatures;
                    if (signatures != null)
                    {
                        using (var signaturesDialog = new ShowBSignatures())
                        {
                            signaturesDialog.ShowBSignatureList(signatures);
                            signaturesDialog.ShowDialog();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Keine B-Signaturen vorhanden!");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catching every exception keeps the error from reaching the WinForms event loop
                // and shows it instead.
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_ShowBSignatuersClicked)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Form_ShowCacheBSignatures(object sender, EventArgs e)
        {
            try
            {
                using (var signaturesDialog = new ShowBSignatures())
                {
                    // Shows the whole signature cache built by AddToInstanceSignatures, not only
                    // the selected instance.
                    signaturesDialog.ShowCacheBSignatures(m_InstanceBSignatures);
                    signaturesDialog.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_ShowCacheBSignatures)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the chosen file name, or an empty string when the user cancels the dialog.
        /// </summary>
        private string GetReadPath(string title)
        {
            var path = string.Empty;
            var fileDlg = new OpenFileDialog
            {
                ReadOnlyChecked = true,
                Title = title,
                Filter = @"All files (*.*)|*.*|xml files (*.xml)|*.xml|txt file (*.txt)|*.txt"
            };
            if (fileDlg.ShowDialog() == DialogResult.OK)
            {
                path = fileDlg.FileName;
            }
            // The dialog is disposed by hand here because it is not inside a using block.
            fileDlg.Dispose();
            return path;
        }


        private void Form_LoadForceValues(object sender, EventArgs e)
        {
            try
            {
                // An empty path means the dialog was cancelled, so nothing is loaded.
                var path = GetReadPath(@"IDB-Struktur laden");
                if (!string.IsNullOrEmpty(path))
                {
                    m_IdbStructTreeParser.LoadFileWithForceVariables(path);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_LoadForceValues)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }



       

        /// <summary>
        /// Returns the signature value for the trap's BI: first the ISig of a matching instance,
        /// then the value of a BI-list entry whose name starts with the BI; when neither is found
        /// it shows a message and returns 0, and an empty BI returns 0 at once.
        /// </summary>
        private long GetBI(IPropagationTrap trap, List<IMultiinstanceSignature> bIList)
        {
            long biValue = 0;

            if (string.IsNullOrEmpty(trap.BI))
            {
                return 0;
            }

            List<IIDB> instanceList = new List<IIDB>();
            
            // Context "FOB_1" searches all instances; any other context searches only instances
            // whose parent name contains the first DB mapped to that context.
            if (trap.Context.Equals("FOB_1"))
            {
                instanceList = m_Multiinstances;
            }
            else
            {
                // Sucht alle Instanzen die dem gezuchten DB "gehören"
                instanceList = m_Multiinstances.Where(instance => instance.Parent != null && instance.Parent.Name.Contains(m_InstanceToDBmapping[trap.Context].FirstOrDefault())).ToList();
            }
            
            // An instance matches on the exact BI or on the BI with every "/" removed, so a BI of
            // "CH/1" also matches an instance named "CH1".
            if (instanceList.Any(instance => instance.Name.Equals(trap.BI) || instance.Name.Equals(trap.BI.Replace("/", ""))))
            {
                biValue = instanceList.FirstOrDefault(instance => instance.Name.Equals(trap.BI) || instance.Name.Equals(trap.BI.Replace("/", ""))).ISig;
            }
            else if (bIList.Any(instance => instance.Name.StartsWith(trap.BI)))
            {
                // Prefix match, first entry in list order wins; for example BI "DB1" matches an
                // entry "DB10" if that entry comes before "DB1".
                biValue = bIList.FirstOrDefault(instance => instance.Name.StartsWith(trap.BI)).Value;
            }
            else
            {
                MessageBox.Show("Folgendes BI konnte nicht gefunden werden: "+trap.BI);
            }

            return biValue;
        }
           
        #endregion

        #region public methods needed for IMainWindow interface

        /// <summary>
        /// Sorts signatures into m_InstanceBSignatures by their distinct non-null instance names:
        /// with none, all go under belongingBSignature; with one, all go under that instance, and
        /// an alias is recorded when the names differ; with several, each instance gets only its
        /// own signatures.
        /// </summary>
        public void AddToInstanceSignatures(List<BSignature> signatures, string belongingBSignature)
        {
            if (signatures == null) { throw new ArgumentNullException("signatures"); }

            var instances = new List<string>();
            foreach (var signature in signatures)
            {
                instances.Add(signature.InstanceName);
            }

            // Distinct is evaluated lazily, so the query below is run again by Any, Count,
            // ElementAt and the foreach.
            var finalList = instances.Where(instance => instance != null).Distinct();

            if (!finalList.Any())
            {
                // Dictionary.Add throws ArgumentException if this belongingBSignature was already
                // stored.
                m_InstanceBSignatures.Add(belongingBSignature, signatures);
            }
            else if(finalList.Count() == 1)
            {
                var instance = finalList.ElementAt(0);
                if (belongingBSignature != instance)
                {
                    // The indexer replaces an earlier alias for the same name instead of throwing.
                    m_Aliases[belongingBSignature] = instance;
                }
                // An instance that already has signatures keeps its first set; later calls for it
                // are ignored.
                if (!m_InstanceBSignatures.ContainsKey(instance))
                {
                    m_InstanceBSignatures.Add(instance, signatures);
                }
            }
            else
            {
                foreach (var instance in finalList)
                {
                    // Also checks through an alias, so an instance already stored under its
                    // aliased name is not added again.
                    if (!HasInstanceSignatureKey(instance))
                    {
                        var bSignaturesToAdd = signatures.Where(signature => !string.IsNullOrEmpty(signature.InstanceName) && signature.InstanceName.Equals(instance)).ToList();
                        m_InstanceBSignatures.Add(instance, bSignaturesToAdd);
                    }
                }    
            }
        }


        /// <summary>
        /// True when the key is stored directly, or when it is an alias whose target instance is
        /// stored.
        /// </summary>
        private bool HasInstanceSignatureKey(string key)
        {
            if (m_InstanceBSignatures.ContainsKey(key)) { return true; }
            if (m_Aliases.ContainsKey(key) && m_InstanceBSignatures.ContainsKey(m_Aliases[key])) { return true; }
            return false;
        }

        private void Form_AddIDB(object sender, EventArgs e)
        {
            MessageBox.Show("Not used (m_Form_AddIDB)");
        }

        private void Form_ReloadActValues(object sender, EventArgs e)
        {
            MessageBox.Show("Not used (m_Form_ReloadActValues)");
        }

        /// <summary>
        /// Turns global connections into B-signatures for each instance that has a parent. A
        /// connection matches when its variable name, after backslashes and quotes are removed,
        /// equals "Parent.Instance." plus the variable name with a trailing "_C" removed.
        /// </summary>
        public void AddGlobalWiring(List<BSignature> globalConnections)
        {
            // Each connection's VariableName and Index are also required below; connections where
            // either is null are skipped.
            if (globalConnections == null) { throw new ArgumentNullException("globalConnections"); }

            // Only instances with a parent are handled, because the match prefix is built from the
            // parent name.
            foreach (var instance in m_Multiinstances.Where(i => i.Parent != null))
            {
                // For parent "P" and instance "I" the prefix is "P.I."; connection names are
                // compared after their backslashes and quotes are removed.
                string prefixIDB = instance.Parent.Name + "." + instance.Name + ".";
                //Get connections to IDB
                foreach (var connection in globalConnections.Where(c => c.VariableName != null && c.Index != null && c.VariableName.Replace("\\", "").Replace("\"", "").StartsWith(prefixIDB)))
                {
                    // Each connection is compared with every variable; a variable "Speed_C"
                    // matches the connection "P.I.Speed".
                    foreach (var v in instance.Variables)
                    {
                        //New Global Bsignature
                        if ((prefixIDB + (v.Name.EndsWith("_C") ? v.Name.Substring(0, v.Name.Length - 2) : v.Name)).Equals(connection.VariableName.Replace("\\", "").Replace("\"", "")))
                        {
                            BSignature bSig = new BSignature();
                            // Always drops the last two characters, so "Speed_C" gives "Speed".
                            bSig.VariableName = v.Name.Substring(0, v.Name.Length - 2);
                            // Both branches give the same form: Index "_3" or "3" with variable
                            // "Speed" both give the name "_Speed_3".
                            if (connection.Index.StartsWith("_"))
                            {
                                bSig.Name = "_" + bSig.VariableName + connection.Index;
                            }
                            else
                            {
                                bSig.Name = "_" + bSig.VariableName + "_" + connection.Index;
                            }
                            bSig.Value = connection.Value;
                            bSig.ContraPart = connection.ContraPart;
                            bSig.Index = connection.Index;
                            bSig.InstanceName = connection.InstanceName;
                            bSig.IsGlobal = true;
                            instance.BelongingBSignatures.Add(bSig);
                            // The break ends only the search for this connection; the remaining
                            // connections of the instance are still checked.
                            break; //A global connection is always at first position, so we already found it
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds every BI not yet present as a name-and-value pair; the list grows across calls and
        /// is not cleared here.
        /// </summary>
        public void SetBIs(IEnumerable<BSignature> biList)
        {
            if (biList == null) { throw new ArgumentNullException("biList"); }

            foreach (var bi in biList)
            {
                IMultiinstanceSignature multi = new MultiinstanceSignature();
                multi.Value = bi.Value;
                multi.Name = bi.Name;
                if (!MultiSignatureInList(multi, m_InstanceSignatures))
                {
                    m_InstanceSignatures.Add(multi);
                }
            }
        }

        /// <summary>
        /// Linear scan, so each insert costs one pass over the list; both name and value must
        /// match.
        /// </summary>
        private bool MultiSignatureInList(IMultiinstanceSignature mi, List<IMultiinstanceSignature> miList)
        {
            foreach (var m in miList)
            {
                if (m.Value.Equals(mi.Value) && m.Name.Equals(mi.Name))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike SetBIs, the block name of each signature becomes the entry name, and that is what
        /// CalculatePropagationFlow looks up by "FOB_1", PE or context.
        /// </summary>
        public void SetExpecationValues(IEnumerable<BSignature> expectationValueList)
        {
            if (expectationValueList == null) { throw new ArgumentNullException("expectationValueList"); }

            foreach (var expectationValue in expectationValueList)
            {
                IMultiinstanceSignature multi = new MultiinstanceSignature();
                multi.Value = expectationValue.Value;
                multi.Name = expectationValue.BlockName;
                if (!MultiSignatureInList(multi, m_ExpectationValues))
                {
                    m_ExpectationValues.Add(multi);
                }
            }
        }

        private void Form_ShowPropagationTrace(object sender, EventArgs e)
        {
            try
            {
                // The flow is recalculated each time the trace is opened, so it reflects the
                // signatures loaded at that moment.
                if (m_PropagationTraps != null)
                {
                    CalculatePropagationFlow(m_PropagationTraps);
                }
                using (var showPropagationTrace = new ShowPropagationTrace())
                {
                    showPropagationTrace.ShowPropagationTraps(m_PropagationTrapResults);
                    showPropagationTrace.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_ShowPropagationTrace)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Returns the ISig of the first instance whose name equals the search string exactly, or 0
        /// when there is none.
        /// </summary>
        private long GetBI2OfDB(string searchString)
        {
            var instance = m_Multiinstances.FirstOrDefault(instance_ => instance_.Name.Equals(searchString));

            if (instance != null)
            {
                return instance.ISig;
            }

            return 0;
        }

        /// <summary>
        /// Returns a BI value reduced by biToSubstract; callers add biToSubstract back when they
        /// build EW, so EW holds the full ISig: with ISig 500 and biToSubstract 200 this returns
        /// 300, and 300 + 200 gives 500 again.
        /// </summary>
        private long GetBIOfDB(string searchString, IPropagationTrap trap, List<IMultiinstanceSignature> bIList, long biToSubstract)        
        {
            // BIs containing "M_REC" or "M_SEND" get fixed values and skip both lookups.
            if (trap.BI.Contains("M_REC"))
            {
                return 14;
            }

            if (trap.BI.Contains("M_SEND"))
            {
                return 10;
            }

            // Parent names are matched with Contains, so the search string only needs to be part
            // of the parent name.
            var instanceList = m_Multiinstances.Where(instance => instance.Parent != null && instance.Parent.Name.Contains(searchString)).ToList();

            if (instanceList.Any(instance => instance.Name.Equals(trap.BI)))
            {
                return instanceList.FirstOrDefault(instance => instance.Name.Equals(trap.BI)).ISig - biToSubstract;
            }
            if (bIList.Any(instance => instance.Name.StartsWith(trap.BI)))
            {
                return bIList.FirstOrDefault(instance => instance.Name.StartsWith(trap.BI)).Value - biToSubstract;
            }

            // The 0 returned when nothing is found is not reduced by biToSubstract, so the
            // caller's EW then includes only biToSubstract.
            MessageBox.Show("Folgendes BI konnte nicht gefunden werden: " + trap.BI);
            return 0;
        }

        private void Form_ShowExpectationValues(object sender, EventArgs e)
        {
            try
            {
                using (var showInstanceSignatures = new ShowInstanceSignatures())
                {
                    // Shows the expectation values as stored, without recalculating anything.
                    showInstanceSignatures.ShowSignatures(m_ExpectationValues);
                    showInstanceSignatures.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_ShowExpectationValues)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void Form_ShowBIValues(object sender, EventArgs e)
        {
            try
            {
                using (var showInstanceSignatures = new ShowInstanceSignatures())
                {
                    // Shows the BI list collected by SetBIs.
                    showInstanceSignatures.ShowSignatures(m_InstanceSignatures);
                    showInstanceSignatures.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_ShowBIValues)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Among the children of the exactly named parent whose names start with "CH", returns the
        /// ISig of the last one in list order whose name ends in a number below 1000, or 0 if there
        /// is none.
        /// </summary>
        private long GetLowestChannelBI(string searchString)
        {
            var instances = m_Multiinstances.Where(instance => instance.Parent!=null && instance.Parent.Name.Equals(searchString)).ToList();
            int curr = 0;
            foreach (var i in instances)
            {
                if (i.Name.StartsWith("CH"))
                {
                    // Takes the text after the last underscore: "CH_IN_12" gives "12"; a name with
                    // no underscore gives the whole name, which then fails to parse.
                    string fromString = i.Name.Substring(i.Name.LastIndexOf("_") + 1);
                    int fromInt = 0;
                    try
                    {
                        fromInt = int.Parse(fromString);
                    }
                    catch
                    {
                        // Any name suffix that does not parse as a number stops the whole search
                        // with this exception.
                        throw new System.IO.InvalidDataException("Fehler beim Parsen des Instanznamens (Methode: getLowestChannelBI, Module: MainPresenter.cs)");
                    }
                    if (fromInt < 1000)
                    {
                        curr=i.ISig;
                    }
                }
            }
            return curr;

        }
        /// <summary>
        /// Returns the ISig of the last "CH" child of the exactly named parent in list order; the
        /// number is parsed only to check the name, and its value does not affect the result.
        /// </summary>
        private long GetHighestChannelBI(string searchString)
        {
            var instances = m_Multiinstances.Where(instance => instance.Parent != null && instance.Parent.Name.Equals(searchString)).ToList();
            int curr = 0;
            foreach (var i in instances)
            {
                if (i.Name.StartsWith("CH"))
                {
                    string fromString = i.Name.Substring(i.Name.LastIndexOf("_") + 1);
                    int fromInt = 0;
                    try
                    {
                        fromInt = int.Parse(fromString);
                    }
                    catch
                    {
                        throw new System.IO.InvalidDataException("Fehler beim Parsen des Instanznamens (Methode: getHighestChannelBI, Module: MainPresenter.cs)");
                    }

                    curr = i.ISig;
                    
                }
            }
            return curr;

        }

        /// <summary>
        /// Builds one result per trap as EW = PE + D-count + BI + BI2 in most branches, with PE
        /// taken from expectation values, the D-count from the first instance, and BI values from
        /// instance signatures or instances. It clears the old results first, so when either input
        /// list is empty the dialog shows nothing.
        /// </summary>
        private void CalculatePropagationFlow(List<IPropagationTrap> propagationTraps)
        {
            m_PropagationTrapResults.Clear();
            if (propagationTraps != null)
            {
                var expectationValues = m_ExpectationValues;
                var instanceSignatures = m_InstanceSignatures;
                if (expectationValues.Count == 0)
                {
                    MessageBox.Show("Keine Erwartungswerte gefunden! Bitte über Menüpunkt \"Propagationsfluss\" laden.");
                    return;
                }
                if (instanceSignatures.Count == 0)
                {
                    MessageBox.Show("Instanz-Signaturen für z.B. Main_Safety_DB fehlen! Bitte über Menüpunkt \"Propagationsfluss\" laden.");
                    return;
                }

                for (int i = 0; i < propagationTraps.Count; i++)
                {
                    var resultTrap = new PropagationTrapResult();
                    IPropagationTrap trap = propagationTraps[i];
                    IPropagationTrap nextTrap = null;
                    // The next trap is looked at because several branches take their BI from it;
                    // for the last trap it stays null.
                    if (i + 1 < propagationTraps.Count)
                    {
                        nextTrap = propagationTraps[i + 1];
                    }

                    // Always taken from the first instance, so an empty instance list throws here;
                    // it is recomputed for each trap, so a change made for one trap does not carry
                    // over to the next.
                    long currentDCount = m_Multiinstances[0].GetLnD() - m_Multiinstances[0].ISig;
                    long currentDCount_offset = currentDCount - 1885684513;
                    int EW = 0;
                    long tempBi1 = 0;
                    long tempBi2 = 0;
                    // Branches that assign neither PE nor another value keep this default.
                    long PE = 15525; //Generic BI

                    // specific BI change
                    if (nextTrap != null && nextTrap.PE.StartsWith("F_PS"))
                    {
                        // When the next trap's PE starts with "F_PS" and this trap has index 2 or
                        // -1, BI2 comes from the highest channel for "F_PS_INOUT_S" and is 14
                        // otherwise.
                        if (trap.Index == 2 || trap.Index == -1)
                        {
                            if (nextTrap.PE.StartsWith("F_PS_INOUT_S"))
                                tempBi2 = GetHighestChannelBI(trap.BI);
                            else
                                tempBi2 = 14;
                        }
                    }

                    // When this trap is itself an "F_PS" trap with index 1, BI2 is set again and
                    // replaces any value set just above.
                    if (trap.PE.StartsWith("F_PS") && trap.Index ==1 )
                    {
                        if (trap.PE.StartsWith("F_PS_INOUT_R"))
                            tempBi2 = GetLowestChannelBI(trap.BI);
                        else
                            tempBi2 = 10;
                    }



                    // "AfterInit" traps use the FOB_1 expectation as PE and do not add BI2 to EW,
                    // although the BI2 set above is still stored in the result.
                    if (trap.Type.Equals("AfterInit"))
                    {
                        //variables
                        PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals("FOB_1")).Value;
                        if (trap.Index == 0)
                        {
                            // Index 0 uses the offset D-count, and the result then reports that
                            // offset value as its D-count.
                            EW = (int)(PE + currentDCount_offset);
                            currentDCount = currentDCount_offset;
                        }
                        else
                        {
                            tempBi1 = instanceSignatures.FirstOrDefault(instance => instance.Name.StartsWith("RTG1SysInfo")).Value;
                            // The cast keeps only the lower 16 bits: -1 becomes 65535 and 70000
                            // becomes 4464.
                            tempBi1 = (ushort)tempBi1;
                            EW = (int)(PE + currentDCount + tempBi1);
                        }
                    }
                    else if (trap.Type.Equals("FinishFob"))
                    {
                        // Both BIs are zeroed so the "FinishFob" result reports BI and BI2 as 0.
                        tempBi1 = 0;
                        tempBi2 = 0;
                        PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals("FOB_1")).Value;
                        EW = (int)(PE + currentDCount);
                    }
                    else if (trap.Context.Equals("FOB_1"))
                    {
                        // In the FOB_1 context, index 1 doubles the BI2 from the F_PS checks, for
                        // example 10 becomes 20, and takes BI from the next trap's BI; index 2
                        // also uses the next trap but with the FOB_1 expectation as PE.
                        if (trap.Index == 1)
                        {
                            tempBi2 = tempBi2*2;
                            PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals(trap.PE)).Value;
                            tempBi1 = GetBI(nextTrap, instanceSignatures);
                        }
                        else if (trap.Index == 2)
                        {
                            PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals("FOB_1")).Value;
                            tempBi1 = GetBI(nextTrap, instanceSignatures);
                        }
                        else if (trap.Type.Equals("CheckV"))
                        {
                            tempBi1 = instanceSignatures.FirstOrDefault(instance => instance.Name.StartsWith(trap.BI)).Value;
                        }
                        else if (trap.Type.Equals("CopyToCover"))
                        {
                            PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals(trap.PE)).Value;
                            tempBi1 = GetBI(nextTrap, instanceSignatures);
                        }
                        // Only negative values are mapped into the 16-bit range, for example -2
                        // becomes 65534; large positive values are left as they are.
                        if (tempBi1 < 0)
                        {
                            tempBi1 = (ushort)tempBi1;
                        }

                        // The cast to int wraps in C#'s default unchecked context if the sum
                        // exceeds the int range.
                        EW = (int)(PE + currentDCount + tempBi1+tempBi2);
                    }
                    else
                    {
                        // Outside FOB_1 the BI2 from the F_PS checks is discarded; BI2 instead
                        // comes from the ISig of each mapped DB.
                        tempBi2 = 0;
                        if (trap.Type.Equals("CheckV"))
                        {
                            PE = 15525;
                            // EW is overwritten on each pass, so only the last DB mapped to the
                            // context affects the result.
                            foreach (var db in m_InstanceToDBmapping[trap.Context])
                            {
                                tempBi2 = GetBI2OfDB(db);
                                tempBi1 = GetBIOfDB(db, trap, instanceSignatures, tempBi2);
                                EW = (int)(PE + currentDCount + tempBi1 + tempBi2);
                                //DCount stays the same if trap-type is "checkV"
                            }
                        }
                        else
                        {
                            var mappedInstances = m_InstanceToDBmapping[trap.Context];

                            // Index 1 looks up BI with the next trap's BI name; index 2 uses the
                            // expectation named after the context as PE.
                            if (trap.Index == 1)
                            {
                                PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals(trap.PE)).Value;
                                foreach (var mappedInstance in mappedInstances)
                                {
                                    tempBi2 = GetBI2OfDB(mappedInstance);
                                    tempBi1 = GetBIOfDB(mappedInstance, nextTrap, instanceSignatures, tempBi2);
                                    EW = (int)(PE + currentDCount + tempBi1 + tempBi2);
                                }
                            }
                            else if (trap.Index == 2)
                            {
                                PE = expectationValues.FirstOrDefault(instance => instance.Name.Equals(trap.Context)).Value;
                                foreach (var mappedInstance in mappedInstances)
                                {
                                    tempBi2 = GetBI2OfDB(mappedInstance);
                                    // When the next trap is in the same context, its BI is used;
                                    // otherwise the trap's own BI result is doubled, so 300
                                    // becomes 600.
                                    if (nextTrap != null && nextTrap.Context.Equals(trap.Context))
                                    {
                                        tempBi1 = GetBIOfDB(mappedInstance, nextTrap, instanceSignatures, tempBi2);
                                    }
                                    else
                                    {
                                        tempBi1 = GetBIOfDB(mappedInstance, trap, instanceSignatures, tempBi2);
                                        tempBi1 = tempBi1*2;
                                    }
                                    EW = (int)(PE + currentDCount + tempBi1 + tempBi2);
                                }
                            }
                        }
                    }

                    // Writes the parts of each calculation to the console for tracing.
                    Console.WriteLine("PE: {0}, currentDCount: {1}, BI: {2}, BI2: {3} ", PE, currentDCount, tempBi1, tempBi2);
                    // The result's Ew field receives PE, while the computed EW goes into Value.
                    resultTrap.Ew = PE;
                    resultTrap.DCount = currentDCount;
                    resultTrap.Bi = tempBi1;
                    resultTrap.Bi2 = tempBi2;
                    resultTrap.Trap = trap;
                    resultTrap.Value = EW;
                    Console.WriteLine(trap.Variable.Name + " CV " + trap.Variable.ActualValue + " EW " + EW);
                    m_PropagationTrapResults.Add(resultTrap);
                    Console.WriteLine("");
                }
            }
        }

        /// <summary>
        /// Returns 2 when no instance matches, checking the path as well as the name only when isFC
        /// is true; otherwise it runs the consistency check on the form's grid and returns and
        /// caches the comparison result.
        /// </summary>
        public int PropagationOverview(string instanceName, bool isFC)
        {
            var prop = 0;
            var mi = m_Multiinstances.FirstOrDefault(multiI => multiI.Name.Equals(instanceName));
            if (mi == null)
            {
                if (!isFC)
                {
                    return 2;
                }
                mi = m_Multiinstances.FirstOrDefault(multiI => multiI.Path.Equals(instanceName));
                if (mi == null)
                {
                    return 2;
                }
            }

            // The cache is checked after the lookup, so a name with no instance is never cached
            // and returns 2 each time.
            if (m_PropCache.ContainsKey(instanceName))
            {
                return m_PropCache[instanceName];
            }
            
            // The flag that Form_StartParsingClicked takes from the hex check box is false here.
            ICodedProtection codedProtection = new Implementation.CodedProtection(false);

            #region Own Instance Check
            //Calculate B-Locals and I-Actual
            codedProtection.DataView = m_Form.GetDataGridView();
            SuspendDrawing(codedProtection.DataView);
            // The row count is recorded so that the rows CheckConsistency adds can be removed
            // again and the grid looks unchanged.
            var rowCounter = codedProtection.DataView.RowCount;
            try
            {
                codedProtection.ImageList = m_Form.GetImageList();
                codedProtection.CheckConsistency(mi);
            }
            finally
            {
                // Removes rows from the end until the grid has its old row count; being in
                // finally, this and ResumeDrawing run even when the check throws.
                while (codedProtection.DataView.RowCount > rowCounter)
                {
                    codedProtection.DataView.Rows.RemoveAt(codedProtection.DataView.RowCount - 1);
                }
                ResumeDrawing(codedProtection.DataView);
            }
            #endregion
            // prop starts at 0 and is passed by reference, and the returned value replaces it.
            prop = codedProtection.ComparePLocalWithExpected(mi, ref prop);
            m_PropCache.Add(instanceName, prop);
            return prop;
        }

        private void Form_StartParsingClicked(object sender, EventArgs e)
        {
            try
            {
                // The grid is cleared before the index is checked, so it also ends up empty when
                // nothing is selected.
                m_Form.ClearDataGridView();

                var index = m_Form.GetComboIndex();
                if (index == -1 || m_Multiinstances.Count == 0)
                {
                    return;
                }

                var instance = m_Multiinstances[index];

                //Set forced values?
                if (m_Form.IsForceChecked())
                {
                    instance.ISig = m_Form.GetISig();
                }
                else
                {
                    instance.CalculateISig();
                }

                // Both the variables and the B-signatures must be loaded; otherwise only the
                // missing inputs are reported.
                if (instance.Variables != null && instance.BelongingBSignatures != null)
                {
                    ICodedProtection cp = new Implementation.CodedProtection(m_Form.IsShowHexChecked());
                    cp.DataView = m_Form.GetDataGridView();
                    cp.ImageList = m_Form.GetImageList();
                    cp.CheckConsistency(instance);
                    string sig, sigEdited, sigAct, propSig, calcPropSig;
                    // GetSignatures returns the L, D, actual and propagation signature strings and
                    // a success code, which SetProp shows.
                    int success = cp.GetSignatures(out sig, out sigEdited, out sigAct, out propSig, out calcPropSig);

                    // The failure filter is applied only after CheckConsistency has filled the
                    // grid.
                    if (m_Form.IsFailuresOnly())
                    {
                        m_Form.ShowOnlyFailures();
                    }
                    //Add L-Signatur
                    m_Form.SetLnD(sig);

                    //Add D-Signatur
                    m_Form.SetDnD(sigEdited);

                    //Add Cycles
                    ulong cycles = instance.GetCycles();
                    m_Form.SetCycles(cycles.ToString());

                    //Add I-Signatur
                    bool skip = cp.IsIDBSkipped;
                    // The I-signature is also marked skipped when an instance whose belonging
                    // B-signature is "F_CTRL_D" has more cycles, for example 7 against this
                    // instance's 5.
                    if (!skip)
                    {
                        IIDB mi2 = m_Multiinstances.FirstOrDefault(mi => !string.IsNullOrEmpty(mi.BelongingBsignature) && mi.BelongingBsignature.Equals("F_CTRL_D"));
                        if (mi2 != null)
                        {
                            if (mi2.GetCycles() > cycles)
                            {
                                skip = true;
                            }
                        }
                    }
                    m_Form.SetISig(sigAct, skip);

                    //Add propagation
                    m_Form.SetProp(propSig, calcPropSig, success);
                }
                else
                {
                    // Both messages can appear one after the other when both inputs are missing.
                    if (instance.Variables == null) { MessageBox.Show("Es muss ein File mit den zu überprüfenden Werten angegeben werden!"); }
                    if (instance.BelongingBSignatures == null) { MessageBox.Show("Es muss ein File mit den B-Signaturen angegeben werden!"); }
                }


                // Focus moves to the grid so the user can scroll the results at once.
                m_Form.GetDataGridView().Focus();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Exception message", ex.Message, "Exception (m_Form_StartParsingClicked)", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion eventhandler

        /// <summary>
        /// Turns names of the form Context#Type#PE#BI[#Index] into traps.
        /// "FOB_1#CheckV#FB1_C#DB1_C#1" gives context FOB_1, type CheckV, PE Main_Safety, BI
        /// Main_Safety_DB and index 1, and maps Main_Safety to Main_Safety_DB.
        /// </summary>
        public void CalculateTrapVariableList(IEnumerable<Variable> sysInfoVars)
        {
            if (sysInfoVars == null) { throw new ArgumentNullException("sysInfoVars"); }

            // The trap list is rebuilt on each call, but m_InstanceToDBmapping keeps growing
            // across calls.
            m_PropagationTraps = new List<IPropagationTrap>();

            foreach (var variable in sysInfoVars)
            {
                IPropagationTrap trap = new PropagationTrap();
                trap.Variable = variable;
                string[] splittedName = variable.Name.Split('#');
                // Names with fewer than two parts are skipped without a trap.
                if (splittedName.Count() >= 2)
                {
                    trap.Context = splittedName[0];
                    trap.Type = splittedName[1];
                    trap.PE = "";
                    trap.BI = "";
                    trap.Index = -1;
                    // Types other than "AfterInit" and "FinishFob" need at least four parts; fewer
                    // throw IndexOutOfRangeException.
                    if (!trap.Type.Equals("AfterInit") && !trap.Type.Equals("FinishFob"))
                    {
                        if (splittedName[2] == "FB1_C")
                        {
                            splittedName[2] = "Main_Safety";
                        }
                        trap.PE = splittedName[2];
                        if (splittedName[3] == "DB1_C")
                        {
                            splittedName[3] = "Main_Safety_DB";
                        }
                        trap.BI = splittedName[3];
                        // Each PE keeps a list of distinct BIs, created when the PE first appears.
                        if (m_InstanceToDBmapping.ContainsKey(trap.PE))
                        {
                            if (!m_InstanceToDBmapping[trap.PE].Contains(trap.BI))
                            {
                                m_InstanceToDBmapping[trap.PE].Add(trap.BI);
                            }
                        }
                        else
                        {
                            m_InstanceToDBmapping[trap.PE] = new List<string>();
                            m_InstanceToDBmapping[trap.PE].Add(trap.BI);
                        }
                    }
                    else if(!trap.Type.Equals("FinishFob"))
                    {
                        // For "AfterInit" the third part must be a number; a missing or
                        // non-numeric part becomes InvalidDataException.
                        try
                        {
                            trap.Index = Int32.Parse(splittedName[2]);
                        }
                        catch
                        {
                            throw new System.IO.InvalidDataException("Fehler beim Ermittel Popagation-Trap Index (Methode: m_propagationTraps, Module: MainPresenter.cs)");
                        }
                    }
                    // A fifth part replaces the index; if it is not a number, Int32.Parse throws
                    // FormatException without being wrapped.
                    if (splittedName.Count() == 5)
                    {
                        trap.Index = Int32.Parse(splittedName[4]);
                    }
                    m_PropagationTraps.Add(trap);
                }
            }
        }
        #endregion private methods

       
    }
}
