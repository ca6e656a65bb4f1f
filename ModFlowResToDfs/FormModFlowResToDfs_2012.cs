/*
 * Converts MODFLOW result files, binary or ASCII, into dfs2 and dfs3 grid files through a Windows
 * Forms dialog, and can also write the model's DIS layer geometry as a dfs3. Reading a result file
 * fills the item and time-step lists, and reading a name file loads DIS and BAS6 data for
 * resampling onto a square grid. Execute creates empty output files from those headers and reads
 * one time step at a time into a five-dimensional buffer. It optionally resamples each layer,
 * flips rows and layers, and writes one matrix per item. Handlers share the active reader (binary
 * when its nHeaders is positive), the DIS and BAS data, the folders in the registration's
 * FilePath, and the _okChanging flag that keeps handlers quiet while code updates controls.
 * Execute is enabled only after a result file is read, and resampling needs a name file whose grid
 * matches it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using USGS.Puma.Modflow;

namespace EvnoMex
{
	public partial class FormModFlowResToDfs_2012 : Form
	{
		/// <summary>
		/// Passed unchanged to every WriteMatrix call, together with the registration's
		/// full-functionality flag.
		/// </summary>
		private const int _nMaxFree = 50;
		/// <summary>
		/// GetRCrange enforces this cap by enlarging the cell size rather than by cutting the model
		/// extent.
		/// </summary>
		private const int _nXYmax = 10000; // Maximum number of cells in a row or column, when a square grid is defined

		// Class objects
		private DFS2_2016r _dfs2FileOut;
		/// <summary>
		/// Replaced by a new object in CreateEmptyDfsFiles on each run. It is shared by Execute,
		/// saveInputMatrices and CloseAll, so it must never be null when Escape is polled.
		/// </summary>
		private DFS3_2016r _dfs3FileOut;
		/// <summary>
		/// Only its okRead flag is used here: when it is false the constructor asks the form to
		/// close.
		/// </summary>
		private EUM_2012r _EUM;
		/// <summary>
		/// Rebuilt for every result file. A positive nHeaders marks the binary reader as the data
		/// source for CreateEmptyDfsFiles and Execute.
		/// </summary>
		private ModFlowBinaryFile _binaryFile;
		/// <summary>
		/// The fallback source, used whenever the binary reader reports no headers.
		/// </summary>
		private ModFlowAsciiFile _asciiFile;
		/// <summary>
		/// Supplies the shared folder list that fills both path combos, plus its widest entry for
		/// the drop-down width.
		/// </summary>
		private FilePathList _pathList;
		/// <summary>
		/// True while code itself changes controls. The combo, item-list and cell-size handlers
		/// check it so programmatic changes do not open dialogs or recompute values.
		/// </summary>
		private bool _okChanging;
		/// <summary>
		/// Holds the folders in FilePath: slot 0 the executable folder, 1 the result-file folder, 2
		/// the name-file folder, 3 the toolbox folder.
		/// </summary>
		private Registration _currentRegistration;
		/// <summary>
		/// Counts completed conversions through nExecutions and is told to record when the form
		/// closes.
		/// </summary>
		private UsageTracking _UT;
		/// <summary>
		/// Opened in the result-file folder each time a result file is read. Every later step of
		/// header reading and conversion writes to it.
		/// </summary>
		private Log _logfile;
		/// <summary>
		/// Set by ReadModflowNameDisBas; the DIS and BAS6 file names are taken from it.
		/// </summary>
		private USGS.Puma.Modflow.ModflowNameData _ModflowNameData1;
		/// <summary>
		/// Non-null only after the name, DIS and BAS6 reads all succeeded. Its presence enables the
		/// cell-size recomputation and the geometry export after Execute.
		/// </summary>
		private USGS.Puma.Modflow.DisFileData _DisFileData1;
		/// <summary>
		/// Supplies HNoFlo, the value that is replaced by the dfs delete value on output.
		/// </summary>
		private USGS.Puma.Modflow.BasFileData _BasFileData1;
		// Flags
		private bool _quietMode, _okESCpressed;

		// Form Controls
		private MenuStrip menuStrip1;
		/// <summary>
		/// Labelled "About" in the designer code; its click handler opens the About form.
		/// </summary>
		private ToolStripMenuItem licenseToolStripMenuItem;
		private GroupBox groupBox_In;
		/// <summary>
		/// Lists the known folders. A user change clears the file name and opens the result-file
		/// dialog in the new folder.
		/// </summary>
		private ComboBox comboBox_PathIn;
		private Label label_PathIn;
		/// <summary>
		/// Read-only. It holds only the file name; the folder is kept in FilePath[1], and an empty
		/// box means no result file is loaded.
		/// </summary>
		private TextBox textBox_NameIn;
		private Button button_FileIn;
		private Label label_NameIn;
		private OpenFileDialog openFileDialog_FileIn;
		private StatusStrip statusStrip1;
		private ToolStripProgressBar toolStripProgressBar1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private TabControl tabControl1;
		private TabPage tabPage1;
		private TabPage tabPage2;
		private GroupBox groupBox_ItemList;
		/// <summary>
		/// Its indices match the reader's textU indices, and CheckedIndices is used directly as the
		/// item index into the value buffer.
		/// </summary>
		private CheckedListBox checkedListBox_ItemList;
		private GroupBox groupBox_InputFileIn;
		private ComboBox comboBox_InputPathIn;
		private Label label_InputPathIn;
		/// <summary>
		/// Holds the name-file name. An empty box lets updateComboBox_Path move this combo to any
		/// new folder.
		/// </summary>
		private TextBox textBox_InputNameIn;
		private Button button_InputFileIn;
		private Label label_InputNameIn;
		private OpenFileDialog openFileDialog_InputFileIn;
		/// <summary>
		/// Stress period count from DIS; display only.
		/// </summary>
		private TextBox textBox_NPER;
		private TextBox textBox_NLAY;
		private Label label_NPER;
		private Label label_NLAY;
		/// <summary>
		/// NCOL and NROW from DIS are compared as text against the result file's Columns and Rows
		/// before resampling.
		/// </summary>
		private TextBox textBox_NCOL;
		private TextBox textBox_NROW;
		private Label label_NCOL;
		private Label label_DELR;
		private Label label_NROW;
		private Label label_DELC;
		private Label label_DELC_;
		private TextBox textBox_DELRmin;
		private Label label_DELR_;
		private TextBox textBox_DELCmin;
		private TextBox textBox_DELCmax;
		private TextBox textBox_DELRmax;
		private Label label_ITMUNI;
		private TextBox textBox_ITMUNI;
		private Label label_LENUNI;
		private TextBox textBox_LENUNI;
		private Label label_PERLEN;
		private Label label_PERLEN_;
		private TextBox textBox_PERLENmin;
		private TextBox textBox_PERLENmax;
		/// <summary>
		/// Enabled only by CheckObjects, after a result file with positive dimensions and at least
		/// one checked item is loaded.
		/// </summary>
		private Button button_Execute;
		private GroupBox groupBox_Options;
		/// <summary>
		/// Starts checked. The two radio buttons are kept exclusive by their own handlers.
		/// </summary>
		private RadioButton radioButton_SquareGrid;
		/// <summary>
		/// Enables the input-file and output-grid groups when checked.
		/// </summary>
		private RadioButton radioButton_Resampling;
		private GroupBox groupBox_GD;
		/// <summary>
		/// Model row count of the result file. In square-grid mode it becomes nY of the output.
		/// </summary>
		private TextBox textBox_Rows;
		private Label label_Rows;
		private TextBox textBox_TimeSteps;
		private Label label_TimeSteps;
		private Label label_Species;
		/// <summary>
		/// Hidden by CheckObjects when it reads 0, which is the case for every non-concentration or
		/// ASCII file.
		/// </summary>
		private TextBox textBox_Species;
		private Label label_Items;
		/// <summary>
		/// Parsed with int.Parse by CheckObjects, so it must always hold an integer.
		/// </summary>
		private TextBox textBox_Items;
		private Label label_Layers;
		private TextBox textBox_Layers;
		private Label label_Columns;
		private TextBox textBox_Columns;
		private GroupBox groupBox_TimeSteps;
		/// <summary>
		/// Display only; each entry is step, stress period and total time.
		/// </summary>
		private ListBox listBox_TimeSteps;
		private GroupBox groupBox_OutputGrid;
		/// <summary>
		/// Index 0 selects nearest neighbour, any other index bilinear, both in Execute and in
		/// saveInputMatrices.
		/// </summary>
		private ComboBox comboBox_Interpolation;
		private Label label_Interpolation;
		private TextBox textBox_nYOut;
		/// <summary>
		/// Editable by the user. Its text is read with a fallback of 1 and may be overwritten with
		/// an enlarged size.
		/// </summary>
		private TextBox textBox_cellsizeOut;
		private Label label_nXOut;
		private Label label_nYOut;
		/// <summary>
		/// Read-only; shows the computed column count of the square output grid.
		/// </summary>
		private TextBox textBox_nXOut;
		private Label label_cellsizeOut;
		/// <summary>
		/// Shows HNoFlo from BAS6; display only.
		/// </summary>
		private TextBox textBox_HNOFLO;
		private Label label_HNOFLO;
		/// <summary>
		/// Designer container released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Constructor
		/// <summary>
		/// Builds the helper objects and the registration, then fills the path lists. With
		/// command-line arguments it converts the first file without showing dialogs and closes.
		/// </summary>
		public FormModFlowResToDfs_2012(string[] args)
		{
			// Must run first, because every following statement touches controls it creates.
			InitializeComponent();

			// Both output objects exist from the start, so CloseAll can reach them even if an
			// abort happens before CreateEmptyDfsFiles replaces them.
			_dfs2FileOut = new DFS2_2016r();
			_dfs3FileOut = new DFS3_2016r();
			_EUM = new EUM_2012r();
			// When okRead is false the form is asked to close.
			if (!_EUM.okRead)
				Close();
			_binaryFile = new ModFlowBinaryFile();
			_asciiFile = new ModFlowAsciiFile();
			// _okChanging stays true during setup so that filling the combos does not fire their
			// file dialogs.
			_okChanging = true;
			// The string passed here is the tool name that _UT receives through ToolName[0].
			_currentRegistration = new Registration("ModFlowResToDfs");
			// Four folder slots; slots 1 and 2 are filled later when a result file or name file is
			// chosen.
			_currentRegistration.FilePath = new string[4];
			_currentRegistration.FilePath[0] = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
			// The toolbox folder is the default start folder of both dialogs and the first entry
			// of the path lists.
			_currentRegistration.FilePath[3] = Registration.GetGartenixToolboxPath();
			// Built from the registration's machine identifier, tool name and toolbox folder.
			_UT = new UsageTracking(_currentRegistration.MacAddress, _currentRegistration.ToolName[0], _currentRegistration.FilePath[3]);
			// Repeated before each conversion and before showing About, so the full-functionality
			// flag reflects the current license file.
			_currentRegistration.VerifyCodeInFile();
			_logfile = new Log();
			_pathList = new FilePathList();
			// op -1 forces neither combo, but both name boxes are still empty, so both combos
			// select the toolbox folder.
			updateComboBox_Path(_currentRegistration.FilePath[3], -1);
			// Nearest neighbour is the default interpolation.
			comboBox_Interpolation.SelectedIndex = 0;
			_okChanging = false;
			// All dimension boxes still read "0", so Execute starts disabled.
			CheckObjects();
			toolStripProgressBar1.Value = 0;
			toolStripProgressBar1.Maximum = 100;

			// If args are available, use the first one as input file and start the conversion automatically
			if (_quietMode = args.Length > 0)
			{
				// Only the first argument is used. The conversion runs with the default options,
				// square grid without resampling, and with every item checked.
				button_FileIn_Click(args[0]);
				// The null sender and arguments are fine because Execute never reads them.
				button_Execute_Click(null, null);
				// The form closes after the quiet conversion, so the process ends without user
				// interaction.
				Close();
			}
		}

		#endregion

		/// <summary>
		/// Releases the designer components before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Re-runs the registration check before showing the About form, so the license state shown
		/// is current.
		/// </summary>
		private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A license change made while the tool runs is picked up before the About form reads
			// it.
			_currentRegistration.VerifyCodeInFile();

			FormAbout AboutForm = new FormAbout(_currentRegistration, "Tool to Convert ModFlow Results into dfs Files");
			// Modal, so the main form waits until About is closed.
			AboutForm.ShowDialog();
		}

		/// <summary>
		/// op chooses which combo takes filePath as its new selection: 0 the result-file path, 1
		/// the input-file path, any other value neither. A combo whose file-name box is empty
		/// always follows filePath.
		/// </summary>
		private void updateComboBox_Path(string filePath, int op)
		{
			// T is the folder list after filePath is merged in. An empty list clears both combos.
			string[] T = _pathList.updatePathList(filePath);
			if (T.Length > 0)
			{
				// S becomes the folder to reselect after the combo is refilled.
				string S = "";
				// The previous selection is captured as text before Items.Clear, because clearing
				// discards the index.
				if (op == 0 || textBox_NameIn.Text.Length == 0)
					S = filePath;
				else
					S = comboBox_PathIn.SelectedIndex == -1 ? "" : comboBox_PathIn.Items[comboBox_PathIn.SelectedIndex].ToString();
				comboBox_PathIn.Items.Clear();
				comboBox_PathIn.Items.AddRange(T);
				// A zero width leaves the drop-down at its default width.
				if (_pathList.maxWidth > 0)
					comboBox_PathIn.DropDownWidth = _pathList.maxWidth;
				// SelectedIndex is set while _okChanging is expected to be true, so the change
				// handler does not reopen the file dialog.
				comboBox_PathIn.SelectedIndex = _pathList.GetIndex(S);
				// The same rule applied to the input-file combo, with op 1 forcing it.
				if (op == 1 || textBox_InputNameIn.Text.Length == 0)
					S = filePath;
				else
					S = comboBox_InputPathIn.SelectedIndex == -1 ? "" : comboBox_InputPathIn.Items[comboBox_InputPathIn.SelectedIndex].ToString();
				comboBox_InputPathIn.Items.Clear();
				comboBox_InputPathIn.Items.AddRange(T);
				if (_pathList.maxWidth > 0)
					comboBox_InputPathIn.DropDownWidth = _pathList.maxWidth;
				// GetIndex maps the remembered folder text back to its new position in the
				// refreshed list.
				comboBox_InputPathIn.SelectedIndex = _pathList.GetIndex(S);
			}
			else
			{
				// No folders known: both combos are emptied and nothing is selected.
				comboBox_PathIn.Items.Clear();
				comboBox_InputPathIn.Items.Clear();
			}
		}

		/// <summary>
		/// Dialog entry point. The chosen file is handed to the string overload, which holds the
		/// actual reading logic.
		/// </summary>
		private void button_FileIn_Click(object sender, EventArgs e)
		{
			// Keeps the path combo's change handler from reopening this dialog while the combo is
			// refilled.
			_okChanging = true;

			// Preset
			toolStripProgressBar1.Value = 0;
			// The start folder comes from the current path selection. It falls back to the toolbox
			// path only when the dialog has no folder yet.
			if (comboBox_PathIn.SelectedIndex >= 0 && comboBox_PathIn.Items.Count > 0)
			{
				// The dialog starts in the folder shown in the path combo.
				openFileDialog_FileIn.InitialDirectory = comboBox_PathIn.Items[comboBox_PathIn.SelectedIndex].ToString();
			}
			else if (openFileDialog_FileIn.InitialDirectory.Length == 0 && _currentRegistration.FilePath[3] != null)
			{
				openFileDialog_FileIn.InitialDirectory = _currentRegistration.FilePath[3];
			}

			toolStripStatusLabel1.Text = "Opening MODFLOW result file ...";
			// Any result other than Cancel counts as a choice.
			if (openFileDialog_FileIn.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
			{
				// The string overload sets _okChanging back to false when it returns, so it is set
				// again below only to finish in the same state.
				button_FileIn_Click(openFileDialog_FileIn.FileName);
			}
			else
			{
				toolStripStatusLabel1.Text = "";
				toolStripProgressBar1.Value = 0;
			}
			// Re-evaluates Execute after a cancel too, so the button reflects whatever file is
			// still loaded.
			CheckObjects();

			_okChanging = false;

		}

		/// <summary>
		/// Reads the result file header. It first tries the binary layout and falls back to ASCII.
		/// On success it fills the item and time-step lists and the dimension boxes; on failure it
		/// clears the file name so Execute stays disabled.
		/// </summary>
		private void button_FileIn_Click(string filename)
		{
			// Reused for the status text and for each time-step line.
			string S;

			_okChanging = true;

			// Preset
			toolStripProgressBar1.Value = 0;
			// Same start-folder rule as the dialog handler, so a later dialog opens in the current
			// folder.
			if (comboBox_PathIn.SelectedIndex >= 0 && comboBox_PathIn.Items.Count > 0)
			{
				openFileDialog_FileIn.InitialDirectory = comboBox_PathIn.Items[comboBox_PathIn.SelectedIndex].ToString();
			}
			else if (openFileDialog_FileIn.InitialDirectory.Length == 0 && _currentRegistration.FilePath[3] != null)
			{
				openFileDialog_FileIn.InitialDirectory = _currentRegistration.FilePath[3];
			}

			toolStripStatusLabel1.Text = "Opening MODFLOW result file ...";
			// A missing file only clears the status; the lists from any earlier file stay as they
			// were.
			if (File.Exists(filename))
			{
				// The folder is kept apart in FilePath[1]. CreateEmptyDfsFiles joins the two to
				// place the outputs next to the input.
				textBox_NameIn.Text = Path.GetFileName(filename);
				string fileInPath = Path.GetDirectoryName(filename);
				_currentRegistration.FilePath[1] = fileInPath;
				// The log is named after the result file and lives in its folder; every later log
				// write goes there.
				_logfile.Open(fileInPath, textBox_NameIn.Text, "Log file created by ModFlowResToDfs.exe");
				// A fresh reader is created for each file so no header state from an earlier file
				// carries over.
				_binaryFile = new ModFlowBinaryFile();
				_binaryFile.FileName = textBox_NameIn.Text;
				_binaryFile.FilePath = fileInPath;
				// Reads only the header: counts, item names and time-step list, not the values.
				bool OK = _binaryFile.ReadHeader();
				_logfile.Write(_binaryFile.sLogMessage);
				// The message is cleared after logging so the next Write does not repeat it.
				_binaryFile.sLogMessage = "";
				// The lists are emptied before filling, so a failed read leaves them empty rather
				// than stale.
				checkedListBox_ItemList.Items.Clear();
				listBox_TimeSteps.Items.Clear();
				// The boxes take the binary reader's counts even when it failed; the ASCII branch
				// overwrites them on success.
				textBox_Items.Text = _binaryFile.nText.ToString("0");
				// Species count is shown only for concentration output. Otherwise it is 0, which
				// also hides the Species controls in CheckObjects.
				textBox_Species.Text = _binaryFile.DataAreConcentrations ? _binaryFile.nTran.ToString("0") : "0";
				textBox_TimeSteps.Text = _binaryFile.nTimeSteps.ToString("0");
				textBox_Columns.Text = _binaryFile.nCol.ToString("0");
				textBox_Rows.Text = _binaryFile.nRow.ToString("0");
				textBox_Layers.Text = _binaryFile.nLay.ToString("0");
				if (OK)
				{
					_logfile.WriteLine("List of items:");
					// Item k goes to list position k, so a checked index is also the item index
					// into textU and the value buffer.
					for (int k = 0; k < _binaryFile.nText; k++)
					{
						checkedListBox_ItemList.Items.Add(_binaryFile.textU[k]);
						// All items start checked, so a conversion run straight away includes
						// every item.
						checkedListBox_ItemList.SetItemChecked(k, true);
						_logfile.WriteLine(" " + k.ToString("0") + ": " + checkedListBox_ItemList.Items[k].ToString());
					}
					_logfile.WriteLine("List of time steps:");
					for (int k = 0; k < _binaryFile.nTimeSteps; k++)
					{
						// Example: step 3 of period 2 at total time 86400 shows as " 3 , 2 ,
						// 86400".
						S = " " + _binaryFile.kstpU[k].ToString("0") + " , " + _binaryFile.kperU[k].ToString("0") + " , " + _binaryFile.totimU[k].ToString();
						listBox_TimeSteps.Items.Add(S);
						_logfile.WriteLine(" " + k.ToString("0") + ": " + S);
					}
				}
				else
				{
					_logfile.WriteLine("File does not seems to be in binary format.");
					// The binary reader is reset before the ASCII attempt. Execute chooses the
					// source by _binaryFile.nHeaders, which must then be zero.
					_binaryFile = new ModFlowBinaryFile();
					// Each ASCII attempt also gets a fresh reader.
					_asciiFile = new ModFlowAsciiFile();
					_asciiFile.FileName = textBox_NameIn.Text;
					_asciiFile.FilePath = fileInPath;
					// OK now reflects the ASCII attempt and drives the summary, status and
					// clearing below.
					OK = _asciiFile.ReadHeader();
					if (OK)		// It seems to be an ascii output file
					{
						_logfile.WriteLine("File is in ASCII format.");
						textBox_Items.Text = _asciiFile.nText.ToString("0");
						// ASCII output carries a single species, so the species box is 0; the
						// conversion loop uses nTran = 1 for it.
						textBox_Species.Text = "0";
						textBox_TimeSteps.Text = _asciiFile.nTimeSteps.ToString("0");
						textBox_Columns.Text = _asciiFile.nCol.ToString("0");
						textBox_Rows.Text = _asciiFile.nRow.ToString("0");
						textBox_Layers.Text = _asciiFile.nLay.ToString("0");
						_logfile.WriteLine("List of items:");
						for (int k = 0; k < _asciiFile.nText; k++)
						{
							checkedListBox_ItemList.Items.Add(_asciiFile.textU[k]);
							checkedListBox_ItemList.SetItemChecked(k, true);
							_logfile.WriteLine(" " + k.ToString("0") + ": " + checkedListBox_ItemList.Items[k].ToString());
						}
						_logfile.WriteLine("List of time steps:");
						for (int k = 0; k < _asciiFile.nTimeSteps; k++)
						{
							S = " " + _asciiFile.kstpU[k].ToString("0") + " , " + _asciiFile.kperU[k].ToString("0") + " , " + _asciiFile.totimU[k].ToString();
							listBox_TimeSteps.Items.Add(S);
							_logfile.WriteLine(" " + k.ToString("0") + ": " + S);
						}
					}
					else
					{
						_logfile.WriteLine("File does not seems to be in ASCII format, neither.");
					}
				}
				// The summary uses the label texts, so renaming a label changes the log wording.
				if (OK)
				{
					_logfile.WriteLine("Summary:");
					_logfile.WriteLine(" Number of " + label_Items.Text + " " + textBox_Items.Text);
					_logfile.WriteLine(" Number of " + label_Species.Text + " " + textBox_Species.Text);
					_logfile.WriteLine(" Number of " + label_TimeSteps.Text + " " + textBox_TimeSteps.Text);
					_logfile.WriteLine(" Number of " + label_Columns.Text + " " + textBox_Columns.Text);
					_logfile.WriteLine(" Number of " + label_Rows.Text + " " + textBox_Rows.Text);
					_logfile.WriteLine(" Number of " + label_Layers.Text + " " + textBox_Layers.Text);
				}
				// Flushed so the header report is on disk even if the conversion is never run.
				_logfile.Flush();
				// op 0 makes the result combo select the folder just used.
				updateComboBox_Path(fileInPath, 0);
				if (OK)
				{
					S = "MODFLOW result file read successfully.";
					_logfile.WriteLine(S);
					toolStripStatusLabel1.Text = S;
					// A full progress bar marks a successful header read.
					toolStripProgressBar1.Value = toolStripProgressBar1.Maximum;
				}
				else
				{
					// Clearing the name leaves no file name for output naming and makes the path
					// logic treat the combo as free to follow new folders.
					textBox_NameIn.Text = "";
					S = "MODFLOW result file NOT read.";
					_logfile.WriteLine(S);
					toolStripStatusLabel1.Text = S;
					toolStripProgressBar1.Value = 0;
				}
			}
			else
			{
				toolStripStatusLabel1.Text = "";
				toolStripProgressBar1.Value = 0;
			}
			// Re-checks Execute against the counts just shown.
			CheckObjects();

			_okChanging = false;
		}

		/// <summary>
		/// Reads the MODFLOW name file and, through it, the DIS and BAS6 packages that resampling
		/// needs. It shows grid spacing, units and the no-flow value, and proposes an output cell
		/// size.
		/// </summary>
		private void button_InputFileIn_Click(object sender, EventArgs e)
		{
			// Prevents the input combo's change handler from reopening this dialog while it is
			// refilled.
			_okChanging = true;

			// Preset
			toolStripProgressBar1.Value = 0;
			if (comboBox_InputPathIn.SelectedIndex >= 0 && comboBox_InputPathIn.Items.Count > 0)
			{
				openFileDialog_InputFileIn.InitialDirectory = comboBox_InputPathIn.Items[comboBox_InputPathIn.SelectedIndex].ToString();
			}
			else if (openFileDialog_InputFileIn.InitialDirectory.Length == 0 && _currentRegistration.FilePath[3] != null)
			{
				openFileDialog_InputFileIn.InitialDirectory = _currentRegistration.FilePath[3];
			}
			// A previously chosen name is offered again; otherwise the wildcard filters name
			// files.
			openFileDialog_InputFileIn.FileName = textBox_InputNameIn.Text.Length > 0 ? textBox_InputNameIn.Text : "*.nam";

			toolStripStatusLabel1.Text = "Opening ModFlow input file (*.nam) ...";
			if (openFileDialog_InputFileIn.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
			{
				// Only the file name is shown; the folder goes to FilePath[2].
				textBox_InputNameIn.Text = Path.GetFileName(openFileDialog_InputFileIn.FileName);
				string fileInPath = Path.GetDirectoryName(openFileDialog_InputFileIn.FileName);
				// Slot 2 is the output folder for the geometry dfs3 written after a conversion.
				_currentRegistration.FilePath[2] = fileInPath;
				_logfile.WriteLine("Reading Modflow setup file: " + openFileDialog_InputFileIn.FileName);

				// read ModFlow name file
				// read ModFlow input files
				_DisFileData1 = null;
				// Sets _DisFileData1 only when DIS and BAS6 were both read; on failure it shows a
				// message and leaves it null.
				ReadModflowNameDisBas(openFileDialog_InputFileIn.FileName);
				// Null means the read failed, so the else branch resets the displays.
				if (_DisFileData1 != null)
				{
					textBox_NLAY.Text = _DisFileData1.LayerCount.ToString();
					textBox_NROW.Text = _DisFileData1.RowCount.ToString();
					textBox_NCOL.Text = _DisFileData1.ColumnCount.ToString();
					textBox_NPER.Text = _DisFileData1.TimeDiscretization.StressPeriodCount.ToString();
					// HNoFlo also becomes the masking value in Execute and saveInputMatrices.
					textBox_HNOFLO.Text = _BasFileData1.HNoFlo.ToString();

					float drMin, drMax, dcMin, dcMax;
					// A cell size of -1 asks GetRCrange for the automatic default.
					float d = -1;
					int nX, nY;
					// d returns the proposed cell size, and nX and nY the square-grid counts for
					// it.
					GetRCrange(out drMin, out drMax, out dcMin, out dcMax, ref d, out nX, out nY);
					// Written while _okChanging is true, so the cell-size handler does not
					// recompute; nX and nY are set directly below.
					textBox_cellsizeOut.Text = d.ToString();
					textBox_nXOut.Text = nX.ToString("0");
					textBox_nYOut.Text = nY.ToString("0");

					// The DELR boxes receive the DelC spread returned as drMin and drMax, which
					// the designer labels as the dY range.
					textBox_DELRmin.Text = drMin.ToString();
					textBox_DELRmax.Text = drMax.ToString();
					textBox_DELCmin.Text = dcMin.ToString();
					textBox_DELCmax.Text = dcMax.ToString();
					// The raw code is shown first, then its unit label when the code is known.
					textBox_LENUNI.Text = _DisFileData1.LengthUnit.ToString();
					// Index equals the MODFLOW LENUNI code: 0 undefined, 1 feet, 2 meters, 3
					// centimeters.
					string[] SLENUNIT = { "undefined", "feet", "meters", "centimeters" };
					// Unit codes outside the known range are shown as a bare number, without a
					// label.
					if (_DisFileData1.LengthUnit >= 0 && _DisFileData1.LengthUnit <= 3)
						textBox_LENUNI.Text += " - " + SLENUNIT[_DisFileData1.LengthUnit];
					// StressPeriod is indexed from 1, hence i + 1.
					float[] L = new float[_DisFileData1.TimeDiscretization.StressPeriodCount];
					// Collects each stress period length so the shortest and longest can be shown.
					for (int i = 0; i < _DisFileData1.TimeDiscretization.StressPeriodCount; i++)
						L[i] = _DisFileData1.TimeDiscretization.StressPeriod(i + 1).PeriodLength;
					textBox_PERLENmin.Text = L.Min().ToString();
					textBox_PERLENmax.Text = L.Max().ToString();
					textBox_ITMUNI.Text = _DisFileData1.TimeUnit.ToString();
					// Index equals the MODFLOW ITMUNI code, from 0 undefined to 5 years.
					string[] STMUNIT = { "undefined", "seconds", "minutes", "hours", "days", "years" };
					if (_DisFileData1.TimeUnit >= 0 && _DisFileData1.TimeUnit <= 5)
						textBox_ITMUNI.Text += " - " + STMUNIT[_DisFileData1.TimeUnit];

					// The log lines reuse the label texts, so the log mirrors the form.
					_logfile.WriteLine(" " + label_NLAY.Text + " " + textBox_NLAY.Text);
					_logfile.WriteLine(" " + label_NROW.Text + " " + textBox_NROW.Text + ", " + label_DELR.Text + "(" + textBox_DELRmin.Text + label_DELR_.Text + textBox_DELRmax.Text + "), " + label_LENUNI.Text + " " + textBox_LENUNI.Text);
					_logfile.WriteLine(" " + label_NCOL.Text + " " + textBox_NCOL.Text + ", " + label_DELC.Text + "(" + textBox_DELCmin.Text + label_DELC_.Text + textBox_DELCmax.Text + ")");
					_logfile.WriteLine(" " + label_NPER.Text + " " + textBox_NPER.Text + ", " + label_PERLEN.Text + "(" + textBox_PERLENmin.Text + label_PERLEN_.Text + textBox_PERLENmax.Text + "), " + label_ITMUNI.Text + " " + textBox_ITMUNI.Text);

					toolStripStatusLabel1.Text = "ModFlow input file read successfully";
					toolStripProgressBar1.Value = toolStripProgressBar1.Maximum;
				}
				else
				{
					// Clearing the name and setting the counts to "0" makes the grid check in
					// Execute fail for any real result file.
					textBox_InputNameIn.Text = "";
					textBox_NLAY.Text = "0";
					textBox_NROW.Text = "0";
					textBox_NCOL.Text = "0";
					textBox_NPER.Text = "0";
					textBox_DELRmin.Text = "";
					textBox_DELRmax.Text = "";
					textBox_DELCmin.Text = "";
					textBox_DELCmax.Text = "";
					textBox_LENUNI.Text = "";
					textBox_PERLENmin.Text = "";
					textBox_PERLENmax.Text = "";
					textBox_ITMUNI.Text = "";
					toolStripStatusLabel1.Text = "ModFlow input file not read";
					toolStripProgressBar1.Value = 0;
				}
				// Success and failure both end with the status text in the log.
				_logfile.WriteLine(toolStripStatusLabel1.Text);
				_logfile.Flush();
				// op 1 makes the input combo select the name-file folder.
				updateComboBox_Path(fileInPath, 1);
			}
			else
			{
				toolStripStatusLabel1.Text = "";
				toolStripProgressBar1.Value = 0;
			}
			_okChanging = false;
		}

		#region Generic Functions

		/// <summary>
		/// The two options are kept mutually exclusive by hand. Each handler flips the other only
		/// when both share the same state, which also stops the handlers from calling each other
		/// endlessly.
		/// </summary>
		private void radioButton_SquareGrid_CheckedChanged(object sender, EventArgs e)
		{
			// Equal states mean the pair is out of step, so the other button is set to the
			// opposite of this one.
			if (radioButton_SquareGrid.Checked == radioButton_Resampling.Checked)
				radioButton_Resampling.Checked = !radioButton_SquareGrid.Checked;
		}

		private void radioButton_Resampling_CheckedChanged(object sender, EventArgs e)
		{
			// The same rule seen from the resampling button.
			if (radioButton_SquareGrid.Checked == radioButton_Resampling.Checked)
				radioButton_SquareGrid.Checked = !radioButton_Resampling.Checked;
			// The input-file and output-grid groups matter only when resampling, so they are
			// enabled with it.
			groupBox_InputFileIn.Enabled = radioButton_Resampling.Checked;
			// Both groups follow the resampling state, also when code unchecks it after a grid
			// mismatch.
			groupBox_OutputGrid.Enabled = radioButton_Resampling.Checked;
		}

		/// <summary>
		/// Changing the path opens the file dialog in the new folder. It is skipped while code
		/// itself is refilling the combo.
		/// </summary>
		private void comboBox_PathIn_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Only a user change reacts; refills done by updateComboBox_Path run with _okChanging
			// true.
			if (!_okChanging)
			{
				textBox_NameIn.Text = "";
				// The empty name lets the dialog start in the newly chosen folder.
				button_FileIn_Click(null, null);
			}
		}

		private void comboBox_InputPathIn_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_okChanging)
			{
				textBox_InputNameIn.Text = "";
				// Same reaction for the name-file combo and its dialog.
				button_InputFileIn_Click(null, null);
			}
		}

		/// <summary>
		/// Keeps at least one item checked by re-checking the selected item, or item 0 if none is
		/// selected. Execute would otherwise have nothing to write.
		/// </summary>
		private void checkedListBox_ItemList_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!_okChanging)
			{
				if (checkedListBox_ItemList.Items.Count > 0 && checkedListBox_ItemList.CheckedItems.Count == 0)
				{
					// Item 0 is the fallback when nothing is selected.
					int k = 0;
					if (checkedListBox_ItemList.SelectedIndices.Count > 0)
					{
						k = checkedListBox_ItemList.SelectedIndices[0];
					}
					// Re-checking one item keeps Execute enabled and the item loops non-empty.
					checkedListBox_ItemList.SetItemChecked(k, true);
					toolStripStatusLabel1.Text = "At least one item must be checked";
					toolStripProgressBar1.Value = 0;
				}
				else
				{
					toolStripStatusLabel1.Text = "";
					toolStripProgressBar1.Value = 0;
				}
				// Execute availability follows the new check state.
				CheckObjects();
			}
		}

		#endregion

		#region Middle-Level Functions

		/// <summary>
		/// Converts every time step of the result file into one dfs2 and one dfs3 file, optionally
		/// resampled onto a square grid. Escape is polled throughout, and an abort closes both
		/// output files.
		/// </summary>
		private void button_Execute_Click(object sender, EventArgs e)
		{
			// Cleared first, so an Escape pressed during an earlier run does not abort this one.
			_okESCpressed = false;
			toolStripStatusLabel1.Text = "";
			toolStripProgressBar1.Value = 0;
			string S = "";

			// Preparations
			float[] kX1 = new float[1];
			float[] kY1 = new float[1];
			int nX, nY;
			float dxy;
			// When no BAS data is loaded, Single.MinValue acts as the no-flow marker, so in
			// practice no value is masked.
			float Hnull = System.Single.MinValue;
			// Gives an early exit before any output file exists.
			if (abortOnEscape())
				return;

			#region Manage Dimensions

			// Only resampling reads the DIS grid; square-grid mode takes the size from the result
			// file alone.
			if (radioButton_Resampling.Checked)
			{
				// Resampling needs the DIS grid to match the result grid. The comparison is made
				// on the displayed text, and a mismatch turns resampling off.
				if (textBox_NCOL.Text != textBox_Columns.Text)
					S += System.Environment.NewLine + "Number of columns: " + textBox_NCOL.Text + " != " + textBox_Columns.Text;
				// Both mismatches are collected so the message lists all of them at once.
				if (textBox_NROW.Text != textBox_Rows.Text)
					S += System.Environment.NewLine + "Number of rows: " + textBox_NROW.Text + " != " + textBox_Rows.Text;
				if (S.Length > 0)
				{
					// The message lists each mismatch on its own line.
					MessageBox.Show("Grid Mistmatch." + S, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Unchecking triggers the radio handlers, which check square grid and disable
					// the grid groups; the run stops, and the user must start it again.
					radioButton_Resampling.Checked = false;
					return;
				}
				// An unparsable cell size falls back to 1. GetRCrange may still enlarge it to
				// respect the cell-count limit.
				Math0D.TryParse(textBox_cellsizeOut.Text, 1f, out dxy);
				float drMin, drMax, dcMin, dcMax;
				// dxy may grow here when the cell count would exceed _nXYmax.
				GetRCrange(out drMin, out drMax, out dcMin, out dcMax, ref dxy, out nX, out nY);
				// The possibly enlarged cell size is written back so the form shows what is used.
				textBox_cellsizeOut.Text = dxy.ToString();
				textBox_nXOut.Text = nX.ToString("0");
				textBox_nYOut.Text = nY.ToString("0");
				// kX1 and kY1 give each model column and row centre in output-cell units, the
				// positions the interpolators read.
				GetOutputIndexes(dxy, nX, nY, out kX1, out kY1);
				// BAS6 is loaded whenever resampling passed the grid check, because its NCOL text
				// came from a successful name-file read.
				Hnull = _BasFileData1.HNoFlo;

				// The grid settings are logged once per run, before any time step.
				_logfile.WriteLine(groupBox_OutputGrid.Text);
				_logfile.WriteLine(" " + label_cellsizeOut.Text + " " + textBox_cellsizeOut.Text);
				_logfile.WriteLine(" " + label_nXOut.Text + " " + textBox_nXOut.Text);
				_logfile.WriteLine(" " + label_nYOut.Text + " " + textBox_nYOut.Text);
				_logfile.WriteLine(" " + label_Interpolation.Text + " " + comboBox_Interpolation.SelectedItem.ToString());
			}
			else
			{
				// Without resampling, each model cell maps to one unit cell, whatever its real
				// spacing.
				nX = int.Parse(textBox_Columns.Text);
				// Without resampling the output has one cell per model cell, so nX and nY are the
				// model column and row counts.
				nY = int.Parse(textBox_Rows.Text);
				// A unit cell size makes the output extent equal the cell counts.
				dxy = 1;
				// A BAS6 read earlier still masks no-flow cells in square-grid mode.
				if (_BasFileData1 != null)
					Hnull = _BasFileData1.HNoFlo;
			}
			if (abortOnEscape())
				return;
#endregion

			#region Generate DFS2 and DFS3 file
			_logfile.WriteLine("Executing Conversion to dfs2/dsf3 files ...");
			// On failure the run stops before the tab control is disabled, so the form stays
			// usable.
			if (!CreateEmptyDfsFiles(dxy, nX, nY, false))
				return;
			// Disabled during the run to block edits; re-enabled at the end or by abortOnEscape.
			tabControl1.Enabled = false;
			// Refreshes the full-functionality flag passed to WriteMatrix below.
			_currentRegistration.VerifyCodeInFile();

			// initializations
			_dfs2FileOut.kT = 0;
			// kT counts written time steps in both files and drives the progress figures.
			_dfs3FileOut.kT = 0;
			// Output buffers are sized from the dfs objects, which carry nX and nY from
			// CreateEmptyDfsFiles.
			_dfs2FileOut.Values = new float[_dfs2FileOut.nY, _dfs2FileOut.nX];
			// One full 3D block per write: layers by rows by columns of the output grid.
			_dfs3FileOut.Values3 = new float[_dfs3FileOut.nZ, _dfs3FileOut.nY, _dfs3FileOut.nX];

			// Walk the way!
			int nText, nTran, nLay, nRow, nCol, nHeaders;
			// The same source rule as in CreateEmptyDfsFiles, so dimensions and names agree.
			if (_binaryFile.nHeaders > 0)
			{
				nText = _binaryFile.nText;
				nTran = _binaryFile.nTran;
				nLay = _binaryFile.nLay;
				nRow = _binaryFile.nRow;
				nCol = _binaryFile.nCol;
				nHeaders = _binaryFile.nHeaders;
			}
			else
			{
				nText = _asciiFile.nText;
				// The ASCII buffer has a single species slot.
				nTran = 1;
				nLay = _asciiFile.nLay;
				nRow = _asciiFile.nRow;
				nCol = _asciiFile.nCol;
				// nHeaders counts all headers, not time steps, so the loop runs on header index.
				nHeaders = _asciiFile.nHeaders;
			}
			// Dimensions are indexed as item, species, layer, row, column.
			float[, , , ,] H = new float[nText, nTran, nLay, nRow, nCol];

			// k is the header index handed to and returned by the reader.
			int k = 0;
			// Start time for the remaining-time estimate.
			DateTime tIni = DateTime.Now;
			// ReadValuesNextTimeStep returns the index of the next header, so the loop ends once
			// every header has been read.
			while (k < nHeaders)
			{
				if (abortOnEscape())
					return;
				// Shows 1-based progress, for example "2/12" while kT is 1.
				S = "Processsing time step " + (_dfs2FileOut.kT + 1).ToString("0") + "/" + _dfs2FileOut.nT.ToString("0");
				// No estimate before the first step is done, since there is no elapsed time per
				// step yet.
				if (_dfs2FileOut.kT > 0)
					S += ". Remaining " + Math0D.GetRemainingTime(_dfs2FileOut.kT, _dfs2FileOut.nT, tIni);
				S += "...";
				toolStripStatusLabel1.Text = S;
				_logfile.WriteLine(S);
				// Lets the form repaint the status and handle KeyDown, so an Escape can set the
				// abort flag.
				Application.DoEvents();
				// Reset to no-data before every step, so cells the step leaves unwritten do not
				// keep values from the previous step. A resampled step left H on the output grid,
				// so it gets the model grid back first.
				if (radioButton_Resampling.Checked)
					H = new float[nText, nTran, nLay, nRow, nCol];
				// Every slot is set to the dfs delete value before the reader fills what the step
				// contains.
				for (int i = 0; i < nText; i++)
					for (int j = 0; j < nTran; j++)
						for (int l = 0; l < nLay; l++)
							for (int m = 0; m < nRow; m++)
								for (int n = 0; n < nCol; n++)
								{
									// Polled per cell, so an abort takes effect even inside a
									// large fill.
									if (abortOnEscape())
										return;
									// The dfs2 delete value is used in the buffer, so later
									// comparisons treat untouched cells as no-data.
									H[i, j, l, m, n] = _dfs2FileOut.NoDataValue;
								}
				// The reader chosen by nHeaders fills H for this step and returns the next header
				// index.
				if (_binaryFile.nHeaders > 0)
				{
					// H is passed by reference, so the reader writes into the reset buffer.
					k = _binaryFile.ReadValuesNextTimeStep(k, ref H);
					// The reader's message is logged and then cleared to avoid repeating it.
					_logfile.Write(_binaryFile.sLogMessage);
					_binaryFile.sLogMessage = "";
				}
				else
				{
					k = _asciiFile.ReadValuesNextTimeStep(k, ref H);
					_logfile.Write(_asciiFile.sLogMessage);
					_asciiFile.sLogMessage = "";
				}

				// The slices are copied one by one, then the result replaces H, so the write loops
				// below index the output grid either way.
				if (radioButton_Resampling.Checked)
				{
					// Values needs resampling
					float[,,,,] R = new float[nText, nTran, nLay, nY, nX];
					// Reused for each item, species and layer slice.
					float[,] A2in = new float[nRow, nCol];
					// Replaced by the interpolator result on each slice.
					float[,] A2out = new float[_dfs2FileOut.nY, _dfs2FileOut.nX];
					// Only checked items are resampled. Unchecked slots in R stay 0 but are never
					// written.
					foreach (int item in checkedListBox_ItemList.CheckedIndices)
						for (int j = 0; j < nTran; j++)
							for (int l = 0; l < nLay; l++)
							{
								for (int m = 0; m < nRow; m++)
									for (int n = 0; n < nCol; n++)
									{
										if (abortOnEscape())
											return;
										// One model layer of one item and species is copied into a
										// 2D slice for the interpolator.
										A2in[m, n] = H[item, j, l, m, n];
									}
								// The combo index decides the method for every slice of the run.
								if (comboBox_Interpolation.SelectedIndex == 0)
								{
									// Cells holding Hnull are passed as no-data input, and cells
									// without a value come back as the dfs delete value.
									A2out = Math2D.NearestNeighbor(A2in, nRow, nCol, kY1, kX1, Hnull, _dfs2FileOut.nY, _dfs2FileOut.nX, 0, 1, 0, 1, _dfs2FileOut.NoDataValue);
								}
								else
								{
									A2out = Math2D.Bilinear(A2in, nRow, nCol, kY1, kX1, Hnull, _dfs2FileOut.nY, _dfs2FileOut.nX, 0, 1, 0, 1, _dfs2FileOut.NoDataValue);
								}
								// The interpolated slice is stored in the output-grid buffer for
								// this item, species and layer.
								for (int m = 0; m < _dfs2FileOut.nY; m++)
									for (int n = 0; n < _dfs2FileOut.nX; n++)
									{
										if (abortOnEscape())
											return;
										R[item, j, l, m, n] = A2out[m, n];
									}
							}

					// Copy results in H
					H = R;
				}

				// kI numbers the matrices within one time step, so it restarts at 0 on every step.
				_dfs2FileOut.kI = 0;
				_dfs3FileOut.kI = 0;
				// dfs2 receives one matrix per item, species and layer, while dfs3 receives one
				// matrix per item and species. The kI counters advance at those two different
				// rates.
				foreach (int item in checkedListBox_ItemList.CheckedIndices)
					for (int j = 0; j < nTran; j++)
					{
						// Each layer produces one dfs2 matrix, while the dfs3 block collects all
						// layers.
						for (int l = 0; l < nLay; l++)
						{
							// Layers are stored bottom-up in dfs3, so model layer 0 goes to the
							// highest z index.
							int lz = nLay - 1 - l;
							// Loops over the output grid; without resampling nY and nX equal the
							// model rows and columns.
							for (int m = 0; m < _dfs2FileOut.nY; m++)
							{
								// Rows are flipped. Model row 0 becomes the last output row, so
								// the first model row is written at the top.
								int my = _dfs2FileOut.nY - 1 - m;
								// Columns keep their order; only rows and layers are flipped.
								for (int n = 0; n < _dfs2FileOut.nX; n++)
								{
									// Polled per cell so an abort is seen even within a large
									// layer.
									if (abortOnEscape())
										return;
									// Cells holding the no-flow value become the dfs delete value.
									_dfs2FileOut.Values[my, n] = H[item, j, l, m, n] != Hnull ? H[item, j, l, m, n] : _dfs2FileOut.NoDataValue;
									// Same value in the dfs3 block, at the flipped layer and row.
									_dfs3FileOut.Values3[lz, my, n] = H[item, j, l, m, n] != Hnull ? H[item, j, l, m, n] : _dfs3FileOut.NoDataValue;
								}
							}
							// The full-functionality flag and _nMaxFree are passed to the writer,
							// which applies any limit itself.
							_dfs2FileOut.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
							// Logs which time step and matrix number went to the dfs2 file.
							_logfile.WriteLine("In dfs2 file, 2D matrix saved for time step= " + _dfs2FileOut.kT.ToString("0") + " and item= " + _dfs2FileOut.kI.ToString("0"));
							// Moves to the dfs2 item for the next layer.
							_dfs2FileOut.kI++;
						}
						// Written only after all layers are placed, so each dfs3 matrix holds a
						// complete 3D block.
						_dfs3FileOut.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
						_logfile.WriteLine("In dfs3 file, 3D matrix saved for time step= " + _dfs3FileOut.kT.ToString("0") + " and item= " + _dfs3FileOut.kI.ToString("0"));
						// One dfs3 item per checked item and species.
						_dfs3FileOut.kI++;
					}
				// Both files advance together, since each received every matrix of this step.
				_dfs2FileOut.kT++; _dfs3FileOut.kT++;
				// Integer arithmetic; for example, kT = 3 of nT = 12 with a maximum of 100 gives
				// 25.
				toolStripProgressBar1.Value = _dfs3FileOut.kT * toolStripProgressBar1.Maximum / _dfs3FileOut.nT;
			}
			// Reached only when the loop ran to the last header without an abort.
			S = "dfs2 and dfs3 files created succesfully.";
			_logfile.WriteLine(S);
			toolStripStatusLabel1.Text = S;
			// Both files are closed before the geometry export, which creates a new dfs3 object.
			_dfs3FileOut.Close();
			_dfs2FileOut.Close();
			// With a name file read, the DIS geometry is written too, on the same output grid.
			if (_DisFileData1 != null)
				saveInputMatrices();
			// In quiet mode the log is not shown, so the automatic run needs no interaction.
			if (!_quietMode)
				_logfile.Display();
			// The tab control is re-enabled here, since saveInputMatrices disables it as well.
			tabControl1.Enabled = true;
			// Counts only runs that reached the end.
			_UT.nExecutions++;
			#endregion
		}

		/// <summary>
		/// Writes the DIS layer geometry as a dfs3 with three items: top, bottom and thickness. It
		/// requires DIS data, and the dfs3 created in input mode must have at least three items.
		/// </summary>
		private void saveInputMatrices()
		{
			// The progress bar restarts for the geometry export.
			toolStripStatusLabel1.Text = "";
			toolStripProgressBar1.Value = 0;
			string S = "";

			// Preparations
			float[] kX1 = new float[1];
			float[] kY1 = new float[1];
			int nX, nY;
			float dxy;
			// Without BAS data no value matches this marker, so nothing is masked.
			float Hnull = System.Single.MinValue;

			#region Manage Dimensions

			// The same grid decision as in Execute, so the geometry file lies on the same output
			// grid as the results.
			if (radioButton_Resampling.Checked)
			{
				if (textBox_NCOL.Text != textBox_Columns.Text)
					S += System.Environment.NewLine + "Number of columns: " + textBox_NCOL.Text + " != " + textBox_Columns.Text;
				if (textBox_NROW.Text != textBox_Rows.Text)
					S += System.Environment.NewLine + "Number of rows: " + textBox_NROW.Text + " != " + textBox_Rows.Text;
				if (S.Length > 0)
				{
					MessageBox.Show("Grid Mistmatch." + S, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
					radioButton_Resampling.Checked = false;
					return;
				}
				// Unparsable text falls back to a cell size of 1, as in Execute.
				Math0D.TryParse(textBox_cellsizeOut.Text, 1f, out dxy);
				float drMin, drMax, dcMin, dcMax;
				GetRCrange(out drMin, out drMax, out dcMin, out dcMax, ref dxy, out nX, out nY);
				textBox_cellsizeOut.Text = dxy.ToString();
				textBox_nXOut.Text = nX.ToString("0");
				textBox_nYOut.Text = nY.ToString("0");
				GetOutputIndexes(dxy, nX, nY, out kX1, out kY1);
				// Resampling here implies BAS6 was read, since the grid check passed on DIS
				// counts.
				Hnull = _BasFileData1.HNoFlo;

				_logfile.WriteLine(groupBox_OutputGrid.Text);
				_logfile.WriteLine(" " + label_cellsizeOut.Text + " " + textBox_cellsizeOut.Text);
				_logfile.WriteLine(" " + label_nXOut.Text + " " + textBox_nXOut.Text);
				_logfile.WriteLine(" " + label_nYOut.Text + " " + textBox_nYOut.Text);
				_logfile.WriteLine(" " + label_Interpolation.Text + " " + comboBox_Interpolation.SelectedItem.ToString());
			}
			else
			{
				// Square-grid mode again uses the result file's counts, which match DIS only when
				// the grids agree.
				nX = int.Parse(textBox_Columns.Text);
				nY = int.Parse(textBox_Rows.Text);
				// Unit cells, as in Execute.
				dxy = 1;
				if (_BasFileData1 != null)
					Hnull = _BasFileData1.HNoFlo;
			}
			#endregion

			#region Generate DFS3 file
			_logfile.WriteLine("Executing Conversion of input matrices to a dsf3 file ...");
			// With okInput true only the dfs3 is created, named after the name file in its folder.
			if (!CreateEmptyDfsFiles(dxy, nX, nY, true))
			{
				_dfs3FileOut.Close();
				return;
			}
			// The tab control stays disabled until Execute re-enables it.
			tabControl1.Enabled = false;
			_currentRegistration.VerifyCodeInFile();

			// initializations
			_dfs3FileOut.kT = 0;
			// Sized from the new dfs3 object, whose nZ is the DIS layer count.
			_dfs3FileOut.Values3 = new float[_dfs3FileOut.nZ, _dfs3FileOut.nY, _dfs3FileOut.nX];

			// Walk the way!
			int nLay, nRow, nCol;
			// The sizes come from DIS, not from the result file.
			nLay = _DisFileData1.LayerCount;
			nRow = _DisFileData1.RowCount;
			nCol = _DisFileData1.ColumnCount;
			// First index is the dfs3 item: 0 top, 1 bottom, 2 thickness.
			float[, , ,] H = new float[_dfs3FileOut.nI, nLay, nRow, nCol];
			// Every slot starts as the delete value.
			for (int l = 0; l < _dfs3FileOut.nI; l++)
				for (int lay = 0; lay < nLay; lay++)
					for (int myr = 0; myr < nRow; myr++)
						for (int ncl = 0; ncl < nCol; ncl++)
							H[l, lay, myr, ncl] = _dfs3FileOut.NoDataValue;
			S = "Processing dis file ...";
			toolStripStatusLabel1.Text = S;
			_logfile.WriteLine(S);
			// Lets the status text show and keeps the form responsive.
			Application.DoEvents();
			float[,] s, t;
			float[,] A2in = new float[nRow, nCol];
			float[,] A2out = new float[_dfs3FileOut.nY, _dfs3FileOut.nX];
			// The model top is read once; later layers take their top from the bottom above.
			s = IModflowDataArray2dToArray(_DisFileData1.Top);
			// t holds the previous bottom between iterations.
			t = null;
			for (int lay = 0; lay < nLay; lay++)
			{
				// The top of each lower layer is the bottom of the layer above, so only the first
				// layer reads Top.
				if (lay > 0)
					s = t;
				// GetBottom counts layers from 1. For example, layer 0 of the loop reads bottom 1.
				t = IModflowDataArray2dToArray(_DisFileData1.GetBottom(lay + 1));
				for (int myr = 0; myr < nRow; myr++)
					for (int ncl = 0; ncl < nCol; ncl++)
					{
						// Top and bottom come from the same layer, so thickness is their
						// difference cell by cell.
						H[0, lay, myr, ncl] = s[myr, ncl];
						H[1, lay, myr, ncl] = t[myr, ncl];
						// Thickness is taken before any resampling, so it matches the geometry of
						// the model cells.
						H[2, lay, myr, ncl] = s[myr, ncl] - t[myr, ncl];
					}
			}
			// Each item and layer slice is resampled like the result values.
			if (radioButton_Resampling.Checked)
			{
				// Values needs resampling
				float[, , ,] R = new float[_dfs3FileOut.nI, nLay, nY, nX];
				// Loops over the three items and all layers.
				for (int i = 0; i < _dfs3FileOut.nI; i++)
					for (int j = 0; j < nLay; j++)
					{
						for (int m = 0; m < nRow; m++)
							for (int n = 0; n < nCol; n++)
								A2in[m, n] = H[i, j, m, n];
						// The same interpolation choice as for the result values.
						if (comboBox_Interpolation.SelectedIndex == 0)
						{
							A2out = Math2D.NearestNeighbor(A2in, nRow, nCol, kY1, kX1, Hnull, _dfs3FileOut.nY, _dfs3FileOut.nX, 0, 1, 0, 1, _dfs3FileOut.NoDataValue);
						}
						else
						{
							A2out = Math2D.Bilinear(A2in, nRow, nCol, kY1, kX1, Hnull, _dfs3FileOut.nY, _dfs3FileOut.nX, 0, 1, 0, 1, _dfs3FileOut.NoDataValue);
						}
						// The interpolated slice is stored in the output-grid buffer.
						for (int m = 0; m < _dfs3FileOut.nY; m++)
							for (int n = 0; n < _dfs3FileOut.nX; n++)
								R[i, j, m, n] = A2out[m, n];
					}

				// Copy results in H
				H = R;
			}
			// The geometry has one time step.
			_dfs3FileOut.kT = 0;
			for (int i = 0; i < _dfs3FileOut.nI; i++)
			{
				// kI is set explicitly, so items are written in the fixed order top, bottom,
				// thickness.
				_dfs3FileOut.kI = i;
				for (int j = 0; j < nLay; j++)
				{
					// Same layer and row flip as in the result conversion, so both outputs line
					// up.
					int lz = nLay - 1 - j;
					// Row flip as in Execute.
					for (int m = 0; m < _dfs3FileOut.nY; m++)
					{
						int my = _dfs3FileOut.nY - 1 - m;
						for (int n = 0; n < _dfs3FileOut.nX; n++)
							_dfs3FileOut.Values3[lz, my, n] = H[i, j, m, n] != Hnull ? H[i, j, m, n] : _dfs3FileOut.NoDataValue;
					}
				}
				// One 3D block per item.
				_dfs3FileOut.WriteMatrix(_currentRegistration.OkFullFunctionality, _nMaxFree);
				_logfile.WriteLine("In dfs3 file, 3D matrix saved for time step= " + _dfs3FileOut.kT.ToString("0") + " and item= " + _dfs3FileOut.kI.ToString("0"));
			}
			// The geometry file is complete after its three items.
			_dfs3FileOut.Close();
			#endregion
		}

		/// <summary>
		/// Fills the output headers as the write loops read them and creates the files ready for
		/// WriteMatrix, named after the input file (name_ext.dfs2/.dfs3) in its folder. For the
		/// result file: one dfs2 item per checked item, species and layer, one dfs3 item per
		/// checked item and species, over its time steps. okInput: the DIS geometry of the name
		/// file as a dfs3 with top, bottom and thickness, one time step. MODFLOW results carry no
		/// calendar date, so the time axis starts on 1 January 2000 and runs over the total times
		/// of the results, taken as seconds. Quiet mode overwrites without asking.
		/// </summary>
		private bool CreateEmptyDfsFiles(float dxy, int nX, int nY, bool okInput)
		{
			// The same rule as in Execute decides whose header data is used.
			bool okBinary = _binaryFile.nHeaders > 0;
			string[] textU = okBinary ? _binaryFile.textU : _asciiFile.textU;
			float[] totimU = okBinary ? _binaryFile.totimU : _asciiFile.totimU;
			int nT = okBinary ? _binaryFile.nTimeSteps : _asciiFile.nTimeSteps;
			// ASCII data always has one species.
			int nTran = okBinary ? _binaryFile.nTran : 1;
			int nLay = okBinary ? _binaryFile.nLay : _asciiFile.nLay;
			// Without a result file read there is nothing to create.
			if (!okInput && nT == 0)
				return false;
			// By default the outputs are named after the result file and placed in its folder.
			string fileIn = textBox_NameIn.Text;
			string path = _currentRegistration.FilePath[1];
			List<string> names2 = new List<string>();
			List<string> names3 = new List<string>();
			if (okInput)
			{
				// Input mode names the file after the name file, puts it in its folder, and uses
				// DIS layers and one time step.
				fileIn = textBox_InputNameIn.Text;
				path = _currentRegistration.FilePath[2];
				nT = 1;
				nLay = _DisFileData1.LayerCount;
				names3.AddRange(new string[] { "Top", "Bottom", "Thickness" });
			}
			else
			{
				// Names are built in the same nested order as the write loops in Execute. For
				// example, 2 checked items, 1 species and 3 layers give 2 dfs3 names and 6 dfs2
				// names.
				foreach (int item in checkedListBox_ItemList.CheckedIndices)
					for (int j = 0; j < nTran; j++)
					{
						// The species suffix appears only when there is more than one species.
						string S = textU[item] + (nTran > 1 ? ", species " + (j + 1).ToString("0") : "");
						names3.Add(S);
						for (int l = 0; l < nLay; l++)
							names2.Add(S + ", layer " + (l + 1).ToString("0"));
					}
			}
			// For example, "model.hds" gives root "model_hds" and files "model_hds.dfs2" and
			// "model_hds.dfs3".
			string root = Path.GetFileNameWithoutExtension(fileIn) + "_" + Path.GetExtension(fileIn).TrimStart('.');
			// A single start date is given.
			DateTime[] T = { new DateTime(2000, 1, 1) };
			// The first total time becomes the time offset; input mode uses 0.
			double T0 = okInput ? 0 : totimU[0];
			// The mean spacing of the total times. For example, {10, 20, 40} with nT = 3 gives (40
			// − 10) / 2 = 15. A single step gets 1. In input mode nT is 1, so totimU is never
			// read.
			double dT = nT > 1 ? (totimU[nT - 1] - totimU[0]) / (nT - 1.0) : 1;
			// Every item gets an undefined item type and unit.
			DHI.Generic.MikeZero.eumQuantity quantity = new DHI.Generic.MikeZero.eumQuantity(DHI.Generic.MikeZero.eumItem.eumIItemUndefined, DHI.Generic.MikeZero.eumUnit.eumUUnitUndefined);

			// The dfs2 file is made only for result data, not for geometry.
			if (!okInput)
			{
				// A new object each run, so no settings from an earlier run remain.
				_dfs2FileOut = new DFS2_2016r();
				_dfs2FileOut.FilePath = path;
				_dfs2FileOut.FileName = root + ".dfs2";
				// Square cells: the same size in X and Y.
				_dfs2FileOut.nX = nX; _dfs2FileOut.nY = nY; _dfs2FileOut.dX = dxy; _dfs2FileOut.dY = dxy;
				_dfs2FileOut.nT = nT; _dfs2FileOut.T0 = T0; _dfs2FileOut.dT = dT; _dfs2FileOut.T = T;
				// The delete value. Execute also uses it to mark no-data cells.
				_dfs2FileOut.NoDataValue = 1e-35f;
				_dfs2FileOut.nI = names2.Count;
				_dfs2FileOut.NameI = names2.ToArray();
				// Each item gets the same undefined quantity.
				_dfs2FileOut.QuantityI = Enumerable.Repeat(quantity, names2.Count).ToArray();
				_dfs2FileOut.NameIs = new string[0];
				// A failed creation stops the run before any time step is read.
				if (!_dfs2FileOut.CreateEmptyFile(textBox_NameIn.Text, "ModFlowResToDfs", 1, _quietMode, true))
				{
					_logfile.WriteLine("Error creating " + Path.Combine(path, _dfs2FileOut.FileName));
					return false;
				}
				_logfile.WriteLine("dfs2 file: " + Path.Combine(path, _dfs2FileOut.FileName));
			}
			// The dfs3 file is made in both modes.
			_dfs3FileOut = new DFS3_2016r();
			_dfs3FileOut.FilePath = path;
			_dfs3FileOut.FileName = root + ".dfs3";
			_dfs3FileOut.nX = nX; _dfs3FileOut.nY = nY; _dfs3FileOut.nZ = nLay;
			// Layers get unit spacing in Z.
			_dfs3FileOut.dX = dxy; _dfs3FileOut.dY = dxy; _dfs3FileOut.dZ = 1;
			_dfs3FileOut.nT = nT; _dfs3FileOut.T0 = T0; _dfs3FileOut.dT = dT; _dfs3FileOut.T = T;
			_dfs3FileOut.NoDataValue = 1e-35f;
			_dfs3FileOut.nI = names3.Count;
			_dfs3FileOut.NameI = names3.ToArray();
			_dfs3FileOut.QuantityI = Enumerable.Repeat(quantity, names3.Count).ToArray();
			_dfs3FileOut.NameIs = new string[0];
			// Uses fileIn, so in input mode the dfs3 is named after the name file.
			if (!_dfs3FileOut.CreateEmptyFile(fileIn, "ModFlowResToDfs", 1, _quietMode, true))
			{
				_logfile.WriteLine("Error creating " + Path.Combine(path, _dfs3FileOut.FileName));
				// The dfs2 is closed when the dfs3 cannot be created, so no half-made pair stays
				// open.
				_dfs2FileOut.Close();
				return false;
			}
			_logfile.WriteLine("dfs3 file: " + Path.Combine(path, _dfs3FileOut.FileName));
			// Both files exist and are ready for WriteMatrix.
			return true;
		}

		#endregion

		#region Low-Level Functions
		/// <summary>
		/// Shows the species controls only for concentration data. It enables Execute only with a
		/// checked item and every dimension positive. The boxes are expected to hold integers,
		/// because int.Parse throws on anything else.
		/// </summary>
		private void CheckObjects()
		{
			// Species controls show only when the box holds a positive count.
			bool OK = int.Parse(textBox_Species.Text) > 0;
			label_Species.Visible = OK;
			textBox_Species.Visible = OK;

			// Every condition must hold; a count of 0 in any box disables Execute.
			OK = int.Parse(textBox_Items.Text) > 0 &&
					checkedListBox_ItemList.CheckedItems.Count > 0 &&
					int.Parse(textBox_TimeSteps.Text) > 0 &&
					int.Parse(textBox_Columns.Text) > 0 &&
					int.Parse(textBox_Rows.Text) > 0 &&
					int.Parse(textBox_Layers.Text) > 0;
			// The only place that enables or disables Execute.
			button_Execute.Enabled = OK;
		}

		/// <summary>
		/// Loads the name file, then DIS, then BAS6, in this order because BAS needs the grid sizes
		/// from DIS. S names the current stage so the error message says which read failed. A
		/// missing package entry throws on [0] and ends up in the same message.
		/// </summary>
		private bool ReadModflowNameDisBas(string NameFile)
		{
			// Stays true unless the catch runs.
			bool OK = true;
			string S = "";

			// All three are cleared first, so a failed read leaves no data from an earlier name
			// file.
			_ModflowNameData1 = null;
			_DisFileData1 = null;
			_BasFileData1 = null;
			try
			{
				S = "reading MODFLOW Name file: " + NameFile;
				// The whole name file is parsed; its entries give the package file names.
				_ModflowNameData1 = USGS.Puma.Modflow.ModflowNameFileReader.Read(NameFile);
				if (_ModflowNameData1 == null)
				{
					// A null result is turned into an exception so it reaches the same message as
					// any other error.
					throw new Exception();
				}
				// Only the first DIS entry is used.
				USGS.Puma.Modflow.NameFileItem discreteItem = _ModflowNameData1.GetItemsAsList("DIS")[0];
				string discFileName = discreteItem.FileName;
				S = "reading MODFLOW Discretization file: " + discFileName;
				USGS.Puma.Modflow.DisDataReader discretizationDataReader = new USGS.Puma.Modflow.DisDataReader();
				// The reader receives the whole name data, not just the file name.
				_DisFileData1 = discretizationDataReader.Read(_ModflowNameData1);
				if (_DisFileData1 == null)
				{
					throw new Exception();
				}
				// BAS6 arrays are read with these sizes, so DIS must be read first.
				int numberOfLayers = _DisFileData1.LayerCount;
				int rowCount = _DisFileData1.RowCount;
				int columnCount = _DisFileData1.ColumnCount;

				// Only the first BAS6 entry is used.
				string basFileName = _ModflowNameData1.GetItemsAsList("BAS6")[0].FileName;
				S = "reading MODFLOW Basic Package file: " + basFileName;
				USGS.Puma.Modflow.BasDataReader basicDataReader = new USGS.Puma.Modflow.BasDataReader();
				// A null result is handled the same way as for DIS.
				_BasFileData1 = basicDataReader.Read(_ModflowNameData1, numberOfLayers, rowCount, columnCount);
				if (_BasFileData1 == null)
				{
					throw new Exception();
				}
			}
			catch
			{
				// S still names the stage that failed, so the message points at the right file.
				string S2 = "Error encountered while " + S;
				// Shown in quiet mode too.
				MessageBox.Show(S2);
				// DIS data without its BAS data is no usable model, so the caller sees the failure.
				_DisFileData1 = null;
				OK = false;
			}
			// True only when name, DIS and BAS6 were all read.
			return OK;
		}
		/// <summary>
		/// Recomputes the proposed nX and nY while the user edits the cell size. The counts are
		/// cleared when there is no DIS data.
		/// </summary>
		private void textBox_cellsizeOut_TextChanged(object sender, EventArgs e)
		{
			// Recomputes only for user edits with DIS data loaded.
			if (!_okChanging && _DisFileData1 != null)
			{
				float dxy;
				// Unparsable or partial text counts as 1 while typing.
				Math0D.TryParse(textBox_cellsizeOut.Text, 1f, out dxy);
				float drMin, drMax, dcMin, dcMax;
				int nX, nY;
				// dxy may grow inside GetRCrange, but the box keeps the typed text; only the
				// counts change.
				GetRCrange(out drMin, out drMax, out dcMin, out dcMax, ref dxy, out nX, out nY);
				textBox_nXOut.Text = nX.ToString("0");
				textBox_nYOut.Text = nY.ToString("0");
			}
			else
			{
				// Without DIS data the counts cannot be computed, so they are blanked.
				textBox_nXOut.Text = "";
				textBox_nYOut.Text = "";
			}
		}

		/// <summary>
		/// Returns the spacing ranges of the DIS grid and the square-grid counts for cell size
		/// drcMin. drcMin is both input and output, and may be enlarged to respect _nXYmax.
		/// </summary>
		void GetRCrange(out float drMin, out float drMax, out float dcMin, out float dcMax, ref float drcMin, out int nX, out int nY)
		{
			// DelC holds the row widths, so their sum is the total extent in Y. DelR holds the
			// column widths and sums to the extent in X. The dr/dc names follow the model's own
			// row and column naming, not the axes.
			float[] lOrig = _DisFileData1.DelC.GetDataArrayCopy(true).ToArray();
			// drMin and drMax come from DelC, as the earlier comment explains.
			drMin = lOrig.Min();
			drMax = lOrig.Max();
			float Ytot = lOrig.Sum();
			float[] cOrig = _DisFileData1.DelR.GetDataArrayCopy(true).ToArray();
			dcMin = cOrig.Min();
			dcMax = cOrig.Max();
			// The X extent is the sum of the column widths.
			float Xtot = cOrig.Sum();
			// A cell size of zero or less means "choose for me": the smallest spacing in either
			// direction is used, so no model cell is wider than one output cell.
			if (drcMin <= 0.0f)
				drcMin = (drMin < dcMin ? drMin : dcMin);
			// Ceiling makes the square grid cover the whole model extent. For example, Xtot = 1050
			// with a cell size of 100 gives nX = 11.
			nX = (int)Math.Ceiling(Xtot / drcMin);
			nY = (int)Math.Ceiling(Ytot / drcMin);
			// The X count is capped at _nXYmax by enlarging the cell instead. For example, Xtot =
			// 50000 with a cell size of 2 gives nX = 25000, so the cell becomes 5 and nX becomes
			// 10000. nY is then recomputed with the new cell size.
			if (nX > _nXYmax)
			{
				drcMin = Xtot / _nXYmax;
				nX = _nXYmax;
				nY = (int)Math.Ceiling(Ytot / drcMin);
			}
			// The Y cap is checked after the X cap because the cell may already have grown. When
			// it triggers, nX is recomputed and can only shrink.
			if (nY > _nXYmax)
			{
				// The enlarged cell spreads the Y extent over exactly _nXYmax rows.
				drcMin = Ytot / _nXYmax;
				nX = (int)Math.Ceiling(Xtot / drcMin);
				nY = _nXYmax;
			}
		}

		/// <summary>
		/// Gives the fractional position of every model column and row centre, counted in output
		/// cells. The output grid is centred on the model extent, and any surplus from rounding up
		/// is split evenly on both sides.
		/// </summary>
		void GetOutputIndexes(float dxy, int nX, int nY, out float[] kX1, out float[] kY1)
		{
			// Uses the same row widths as GetRCrange, so both agree on the extent.
			float[] l = _DisFileData1.DelC.GetDataArrayCopy(true).ToArray();
			float Ytot = l.Sum();
			// dNorth is zero or negative whenever nY was rounded up. It is half the overhang of
			// the square grid beyond the model extent.
			float dNorth = (Ytot - dxy * nY) / 2.0f;
			float[] c = _DisFileData1.DelR.GetDataArrayCopy(true).ToArray();
			float Xtot = c.Sum();
			// Example: Ytot = 95, dxy = 10 and nY = 10 give dNorth = −2.5. The first row centre at
			// 5 then maps to (5 + 2.5) / 10 = 0.75.
			float dWest = (Xtot - dxy * nX) / 2.0f;

			// The cumulative edges start at 0, so ccum[i] is the west edge of column i. For
			// example, widths {10, 20}, a cell size of 10 and nX = 3 give Xtot = 30 and dWest = 0.
			// The centres are 5 and 20, so kX1 = {0.5, 2.0}.
			float[] ccum = new float[c.Length + 1];
			kX1 = new float[c.Length];
			for (int i = 0; i < c.Length; i++)
			{
				ccum[i + 1] = ccum[i] + c[i];
				// A centre is the mean of its two edges, shifted by the overhang and divided by
				// the cell size.
				kX1[i] = (((ccum[i] + ccum[i + 1]) / 2.0f) - dWest) / dxy;
			}
			// Same construction for rows. Row 0 is the first row in DelC, and kY1 grows away from
			// it.
			float[] rcum = new float[l.Length + 1];
			kY1 = new float[l.Length];
			for (int i = 0; i < l.Length; i++)
			{
				rcum[i + 1] = rcum[i] + l[i];
				// The same mapping for rows, using the row widths.
				kY1[i] = (((rcum[i] + rcum[i + 1]) / 2.0f) - dNorth) / dxy;
			}
			// kX1 and kY1 are complete for every column and row.
			return;
		}

		/// <summary>
		/// Transform an object of type USGS.Puma.Modflow.IModflowDataArray2d to a float array
		/// </summary>
		private float[,] IModflowDataArray2dToArray(USGS.Puma.Modflow.IModflowDataArray2d<float> A)
		{
			// A constant array has no DataArray, so it is filled with the constant first. Explicit
			// data replaces it when present.
			float[,] R = Math2D.Uniform(A.RowCount, A.ColumnCount, A.ConstantValue);
			// Explicit data, when present, replaces the uniform constant fill.
			if (A.DataArray != null) R = A.DataArray.ToArray();
			return R;
		}

		/// <summary>
		/// Polled inside the loops. It closes both output files before re-enabling the UI, so an
		/// aborted run leaves no file open.
		/// </summary>
		private bool abortOnEscape()
		{
			// The flag is set by KeyDown and read here at each poll.
			if (_okESCpressed)
			{
				// Closes both output files before any UI changes.
				CloseAll();
				toolStripStatusLabel1.Text = "Process aborted by user...";
				_logfile.WriteLine(toolStripStatusLabel1.Text);
				// Re-enables the form as a whole as well as the tab control.
				Enabled = true;
				tabControl1.Enabled = true;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Shared by the abort path; the two Close calls run in a fixed order.
		/// </summary>
		void CloseAll()
		{
			_dfs2FileOut.Close();
			_dfs3FileOut.Close();
		}

		/// <summary>
		/// Records the usage figures, including nExecutions, when the form closes.
		/// </summary>
		private void FormModFlowResToDfs_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			_UT.Record();
		}

		/// <summary>
		/// KeyPreview is on, so Escape reaches the form whichever control has focus. The flag is
		/// seen only when the loops call Application.DoEvents.
		/// </summary>
		private void FormModFlowResToDfs_KeyDown(object sender, KeyEventArgs e)
		{
			// Only Escape sets the flag; other keys are ignored.
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				_okESCpressed = true;
			}
		}

		#endregion

		#region Form Controls Initialize
		/// <summary>
		/// Creates and lays out all controls and connects the handlers: both file buttons, both
		/// path combos, the item list, the cell-size box, both radio buttons, Execute, About,
		/// FormClosing and KeyDown. KeyPreview is on, square grid starts checked, both grid groups
		/// start disabled, and equal minimum and maximum sizes fix the form size.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormModFlowResToDfs_2012));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.groupBox_In = new System.Windows.Forms.GroupBox();
			this.comboBox_PathIn = new System.Windows.Forms.ComboBox();
			this.label_PathIn = new System.Windows.Forms.Label();
			this.textBox_NameIn = new System.Windows.Forms.TextBox();
			this.button_FileIn = new System.Windows.Forms.Button();
			this.label_NameIn = new System.Windows.Forms.Label();
			this.openFileDialog_FileIn = new System.Windows.Forms.OpenFileDialog();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox_TimeSteps = new System.Windows.Forms.GroupBox();
			this.listBox_TimeSteps = new System.Windows.Forms.ListBox();
			this.groupBox_GD = new System.Windows.Forms.GroupBox();
			this.label_Species = new System.Windows.Forms.Label();
			this.label_TimeSteps = new System.Windows.Forms.Label();
			this.textBox_TimeSteps = new System.Windows.Forms.TextBox();
			this.textBox_Species = new System.Windows.Forms.TextBox();
			this.label_Items = new System.Windows.Forms.Label();
			this.textBox_Items = new System.Windows.Forms.TextBox();
			this.label_Layers = new System.Windows.Forms.Label();
			this.textBox_Layers = new System.Windows.Forms.TextBox();
			this.label_Columns = new System.Windows.Forms.Label();
			this.textBox_Columns = new System.Windows.Forms.TextBox();
			this.label_Rows = new System.Windows.Forms.Label();
			this.textBox_Rows = new System.Windows.Forms.TextBox();
			this.groupBox_ItemList = new System.Windows.Forms.GroupBox();
			this.checkedListBox_ItemList = new System.Windows.Forms.CheckedListBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox_OutputGrid = new System.Windows.Forms.GroupBox();
			this.comboBox_Interpolation = new System.Windows.Forms.ComboBox();
			this.label_Interpolation = new System.Windows.Forms.Label();
			this.textBox_nYOut = new System.Windows.Forms.TextBox();
			this.textBox_cellsizeOut = new System.Windows.Forms.TextBox();
			this.label_nXOut = new System.Windows.Forms.Label();
			this.label_nYOut = new System.Windows.Forms.Label();
			this.textBox_nXOut = new System.Windows.Forms.TextBox();
			this.label_cellsizeOut = new System.Windows.Forms.Label();
			this.button_Execute = new System.Windows.Forms.Button();
			this.groupBox_Options = new System.Windows.Forms.GroupBox();
			this.radioButton_SquareGrid = new System.Windows.Forms.RadioButton();
			this.radioButton_Resampling = new System.Windows.Forms.RadioButton();
			this.groupBox_InputFileIn = new System.Windows.Forms.GroupBox();
			this.textBox_HNOFLO = new System.Windows.Forms.TextBox();
			this.label_HNOFLO = new System.Windows.Forms.Label();
			this.label_ITMUNI = new System.Windows.Forms.Label();
			this.textBox_ITMUNI = new System.Windows.Forms.TextBox();
			this.label_LENUNI = new System.Windows.Forms.Label();
			this.textBox_LENUNI = new System.Windows.Forms.TextBox();
			this.label_PERLEN = new System.Windows.Forms.Label();
			this.label_PERLEN_ = new System.Windows.Forms.Label();
			this.textBox_PERLENmin = new System.Windows.Forms.TextBox();
			this.textBox_PERLENmax = new System.Windows.Forms.TextBox();
			this.textBox_NPER = new System.Windows.Forms.TextBox();
			this.comboBox_InputPathIn = new System.Windows.Forms.ComboBox();
			this.textBox_NLAY = new System.Windows.Forms.TextBox();
			this.label_NPER = new System.Windows.Forms.Label();
			this.label_InputPathIn = new System.Windows.Forms.Label();
			this.label_NLAY = new System.Windows.Forms.Label();
			this.textBox_InputNameIn = new System.Windows.Forms.TextBox();
			this.textBox_NCOL = new System.Windows.Forms.TextBox();
			this.button_InputFileIn = new System.Windows.Forms.Button();
			this.textBox_NROW = new System.Windows.Forms.TextBox();
			this.label_InputNameIn = new System.Windows.Forms.Label();
			this.label_NCOL = new System.Windows.Forms.Label();
			this.label_DELR = new System.Windows.Forms.Label();
			this.label_NROW = new System.Windows.Forms.Label();
			this.label_DELC = new System.Windows.Forms.Label();
			this.label_DELC_ = new System.Windows.Forms.Label();
			this.textBox_DELRmin = new System.Windows.Forms.TextBox();
			this.label_DELR_ = new System.Windows.Forms.Label();
			this.textBox_DELCmin = new System.Windows.Forms.TextBox();
			this.textBox_DELCmax = new System.Windows.Forms.TextBox();
			this.textBox_DELRmax = new System.Windows.Forms.TextBox();
			this.openFileDialog_InputFileIn = new System.Windows.Forms.OpenFileDialog();
			this.menuStrip1.SuspendLayout();
			this.groupBox_In.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox_TimeSteps.SuspendLayout();
			this.groupBox_GD.SuspendLayout();
			this.groupBox_ItemList.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox_OutputGrid.SuspendLayout();
			this.groupBox_Options.SuspendLayout();
			this.groupBox_InputFileIn.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.licenseToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.RightToLeft = System.Windows.Forms.RightToLeft.No;
			this.menuStrip1.Size = new System.Drawing.Size(612, 24);
			this.menuStrip1.TabIndex = 49;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// licenseToolStripMenuItem
			// 
			this.licenseToolStripMenuItem.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
			this.licenseToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
			this.licenseToolStripMenuItem.Text = "About";
			this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
			// 
			// groupBox_In
			// 
			this.groupBox_In.Controls.Add(this.comboBox_PathIn);
			this.groupBox_In.Controls.Add(this.label_PathIn);
			this.groupBox_In.Controls.Add(this.textBox_NameIn);
			this.groupBox_In.Controls.Add(this.button_FileIn);
			this.groupBox_In.Controls.Add(this.label_NameIn);
			this.groupBox_In.Location = new System.Drawing.Point(6, 6);
			this.groupBox_In.Name = "groupBox_In";
			this.groupBox_In.Size = new System.Drawing.Size(564, 77);
			this.groupBox_In.TabIndex = 1;
			this.groupBox_In.TabStop = false;
			this.groupBox_In.Text = "Input ModFlow Result File";
			// 
			// comboBox_PathIn
			// 
			this.comboBox_PathIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_PathIn.FormattingEnabled = true;
			this.comboBox_PathIn.Location = new System.Drawing.Point(46, 43);
			this.comboBox_PathIn.MaxDropDownItems = 1;
			this.comboBox_PathIn.Name = "comboBox_PathIn";
			this.comboBox_PathIn.Size = new System.Drawing.Size(502, 21);
			this.comboBox_PathIn.TabIndex = 3;
			this.comboBox_PathIn.SelectedIndexChanged += new System.EventHandler(this.comboBox_PathIn_SelectedIndexChanged);
			// 
			// label_PathIn
			// 
			this.label_PathIn.AutoSize = true;
			this.label_PathIn.Location = new System.Drawing.Point(8, 51);
			this.label_PathIn.Name = "label_PathIn";
			this.label_PathIn.Size = new System.Drawing.Size(32, 13);
			this.label_PathIn.TabIndex = 0;
			this.label_PathIn.Text = "Path:";
			// 
			// textBox_NameIn
			// 
			this.textBox_NameIn.Location = new System.Drawing.Point(68, 21);
			this.textBox_NameIn.Name = "textBox_NameIn";
			this.textBox_NameIn.ReadOnly = true;
			this.textBox_NameIn.Size = new System.Drawing.Size(437, 20);
			this.textBox_NameIn.TabIndex = 1;
			// 
			// button_FileIn
			// 
			this.button_FileIn.Location = new System.Drawing.Point(511, 19);
			this.button_FileIn.Name = "button_FileIn";
			this.button_FileIn.Size = new System.Drawing.Size(37, 22);
			this.button_FileIn.TabIndex = 2;
			this.button_FileIn.Text = "...";
			this.button_FileIn.UseVisualStyleBackColor = true;
			this.button_FileIn.Click += new System.EventHandler(this.button_FileIn_Click);
			// 
			// label_NameIn
			// 
			this.label_NameIn.AutoSize = true;
			this.label_NameIn.Location = new System.Drawing.Point(8, 25);
			this.label_NameIn.Name = "label_NameIn";
			this.label_NameIn.Size = new System.Drawing.Size(57, 13);
			this.label_NameIn.TabIndex = 0;
			this.label_NameIn.Text = "File Name:";
			// 
			// openFileDialog_FileIn
			// 
			this.openFileDialog_FileIn.Filter = resources.GetString("openFileDialog_FileIn.Filter");
			this.openFileDialog_FileIn.FilterIndex = 5;
			this.openFileDialog_FileIn.Title = "MODFLOW binary file to process";
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1,
            this.toolStripStatusLabel1});
			this.statusStrip1.Location = new System.Drawing.Point(0, 388);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(612, 22);
			this.statusStrip1.TabIndex = 52;
			this.statusStrip1.Text = "statusStrip1";
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(16, 17);
			this.toolStripStatusLabel1.Text = "...";
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
						| AnchorStyles.Left)
						| AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(12, 27);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(588, 358);
			this.tabControl1.TabIndex = 53;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.groupBox_TimeSteps);
			this.tabPage1.Controls.Add(this.groupBox_GD);
			this.tabPage1.Controls.Add(this.groupBox_ItemList);
			this.tabPage1.Controls.Add(this.groupBox_In);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(580, 332);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Result File";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBox_TimeSteps
			// 
			this.groupBox_TimeSteps.Controls.Add(this.listBox_TimeSteps);
			this.groupBox_TimeSteps.Location = new System.Drawing.Point(343, 89);
			this.groupBox_TimeSteps.Name = "groupBox_TimeSteps";
			this.groupBox_TimeSteps.Size = new System.Drawing.Size(227, 237);
			this.groupBox_TimeSteps.TabIndex = 4;
			this.groupBox_TimeSteps.TabStop = false;
			this.groupBox_TimeSteps.Text = "Time Steps";
			// 
			// listBox_TimeSteps
			// 
			this.listBox_TimeSteps.FormattingEnabled = true;
			this.listBox_TimeSteps.Location = new System.Drawing.Point(6, 20);
			this.listBox_TimeSteps.Name = "listBox_TimeSteps";
			this.listBox_TimeSteps.Size = new System.Drawing.Size(215, 199);
			this.listBox_TimeSteps.TabIndex = 0;
			// 
			// groupBox_GD
			// 
			this.groupBox_GD.Controls.Add(this.label_Species);
			this.groupBox_GD.Controls.Add(this.label_TimeSteps);
			this.groupBox_GD.Controls.Add(this.textBox_TimeSteps);
			this.groupBox_GD.Controls.Add(this.textBox_Species);
			this.groupBox_GD.Controls.Add(this.label_Items);
			this.groupBox_GD.Controls.Add(this.textBox_Items);
			this.groupBox_GD.Controls.Add(this.label_Layers);
			this.groupBox_GD.Controls.Add(this.textBox_Layers);
			this.groupBox_GD.Controls.Add(this.label_Columns);
			this.groupBox_GD.Controls.Add(this.textBox_Columns);
			this.groupBox_GD.Controls.Add(this.label_Rows);
			this.groupBox_GD.Controls.Add(this.textBox_Rows);
			this.groupBox_GD.Location = new System.Drawing.Point(6, 89);
			this.groupBox_GD.Name = "groupBox_GD";
			this.groupBox_GD.Size = new System.Drawing.Size(331, 87);
			this.groupBox_GD.TabIndex = 2;
			this.groupBox_GD.TabStop = false;
			this.groupBox_GD.Text = "Dimensions Detected";
			// 
			// label_Species
			// 
			this.label_Species.AutoSize = true;
			this.label_Species.Location = new System.Drawing.Point(223, 26);
			this.label_Species.Name = "label_Species";
			this.label_Species.Size = new System.Drawing.Size(48, 13);
			this.label_Species.TabIndex = 63;
			this.label_Species.Text = "Species:";
			// 
			// label_TimeSteps
			// 
			this.label_TimeSteps.AutoSize = true;
			this.label_TimeSteps.Location = new System.Drawing.Point(97, 26);
			this.label_TimeSteps.Name = "label_TimeSteps";
			this.label_TimeSteps.Size = new System.Drawing.Size(63, 13);
			this.label_TimeSteps.TabIndex = 53;
			this.label_TimeSteps.Text = "Time Steps:";
			// 
			// textBox_TimeSteps
			// 
			this.textBox_TimeSteps.Location = new System.Drawing.Point(161, 22);
			this.textBox_TimeSteps.Name = "textBox_TimeSteps";
			this.textBox_TimeSteps.ReadOnly = true;
			this.textBox_TimeSteps.Size = new System.Drawing.Size(50, 20);
			this.textBox_TimeSteps.TabIndex = 2;
			this.textBox_TimeSteps.Text = "0";
			this.textBox_TimeSteps.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// textBox_Species
			// 
			this.textBox_Species.Location = new System.Drawing.Point(272, 22);
			this.textBox_Species.Name = "textBox_Species";
			this.textBox_Species.ReadOnly = true;
			this.textBox_Species.Size = new System.Drawing.Size(50, 20);
			this.textBox_Species.TabIndex = 3;
			this.textBox_Species.Text = "0";
			this.textBox_Species.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label_Items
			// 
			this.label_Items.AutoSize = true;
			this.label_Items.Location = new System.Drawing.Point(8, 26);
			this.label_Items.Name = "label_Items";
			this.label_Items.Size = new System.Drawing.Size(35, 13);
			this.label_Items.TabIndex = 61;
			this.label_Items.Text = "Items:";
			// 
			// textBox_Items
			// 
			this.textBox_Items.Location = new System.Drawing.Point(44, 22);
			this.textBox_Items.Name = "textBox_Items";
			this.textBox_Items.ReadOnly = true;
			this.textBox_Items.Size = new System.Drawing.Size(50, 20);
			this.textBox_Items.TabIndex = 1;
			this.textBox_Items.Text = "0";
			this.textBox_Items.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label_Layers
			// 
			this.label_Layers.AutoSize = true;
			this.label_Layers.Location = new System.Drawing.Point(230, 58);
			this.label_Layers.Name = "label_Layers";
			this.label_Layers.Size = new System.Drawing.Size(41, 13);
			this.label_Layers.TabIndex = 59;
			this.label_Layers.Text = "Layers:";
			// 
			// textBox_Layers
			// 
			this.textBox_Layers.Location = new System.Drawing.Point(272, 54);
			this.textBox_Layers.Name = "textBox_Layers";
			this.textBox_Layers.ReadOnly = true;
			this.textBox_Layers.Size = new System.Drawing.Size(50, 20);
			this.textBox_Layers.TabIndex = 6;
			this.textBox_Layers.Text = "0";
			this.textBox_Layers.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label_Columns
			// 
			this.label_Columns.AutoSize = true;
			this.label_Columns.Location = new System.Drawing.Point(110, 58);
			this.label_Columns.Name = "label_Columns";
			this.label_Columns.Size = new System.Drawing.Size(50, 13);
			this.label_Columns.TabIndex = 57;
			this.label_Columns.Text = "Columns:";
			// 
			// textBox_Columns
			// 
			this.textBox_Columns.Location = new System.Drawing.Point(161, 54);
			this.textBox_Columns.Name = "textBox_Columns";
			this.textBox_Columns.ReadOnly = true;
			this.textBox_Columns.Size = new System.Drawing.Size(50, 20);
			this.textBox_Columns.TabIndex = 5;
			this.textBox_Columns.Text = "0";
			this.textBox_Columns.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label_Rows
			// 
			this.label_Rows.AutoSize = true;
			this.label_Rows.Location = new System.Drawing.Point(6, 58);
			this.label_Rows.Name = "label_Rows";
			this.label_Rows.Size = new System.Drawing.Size(37, 13);
			this.label_Rows.TabIndex = 55;
			this.label_Rows.Text = "Rows:";
			// 
			// textBox_Rows
			// 
			this.textBox_Rows.Location = new System.Drawing.Point(44, 54);
			this.textBox_Rows.Name = "textBox_Rows";
			this.textBox_Rows.ReadOnly = true;
			this.textBox_Rows.Size = new System.Drawing.Size(50, 20);
			this.textBox_Rows.TabIndex = 4;
			this.textBox_Rows.Text = "0";
			this.textBox_Rows.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// groupBox_ItemList
			// 
			this.groupBox_ItemList.Controls.Add(this.checkedListBox_ItemList);
			this.groupBox_ItemList.Location = new System.Drawing.Point(6, 182);
			this.groupBox_ItemList.Name = "groupBox_ItemList";
			this.groupBox_ItemList.Size = new System.Drawing.Size(331, 144);
			this.groupBox_ItemList.TabIndex = 3;
			this.groupBox_ItemList.TabStop = false;
			this.groupBox_ItemList.Text = "Please select items to convert";
			// 
			// checkedListBox_ItemList
			// 
			this.checkedListBox_ItemList.FormattingEnabled = true;
			this.checkedListBox_ItemList.Location = new System.Drawing.Point(6, 19);
			this.checkedListBox_ItemList.Name = "checkedListBox_ItemList";
			this.checkedListBox_ItemList.Size = new System.Drawing.Size(316, 109);
			this.checkedListBox_ItemList.TabIndex = 51;
			this.checkedListBox_ItemList.SelectedIndexChanged += new System.EventHandler(this.checkedListBox_ItemList_SelectedIndexChanged);
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.groupBox_OutputGrid);
			this.tabPage2.Controls.Add(this.button_Execute);
			this.tabPage2.Controls.Add(this.groupBox_Options);
			this.tabPage2.Controls.Add(this.groupBox_InputFileIn);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(580, 332);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Grid";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// groupBox_OutputGrid
			// 
			this.groupBox_OutputGrid.Controls.Add(this.comboBox_Interpolation);
			this.groupBox_OutputGrid.Controls.Add(this.label_Interpolation);
			this.groupBox_OutputGrid.Controls.Add(this.textBox_nYOut);
			this.groupBox_OutputGrid.Controls.Add(this.textBox_cellsizeOut);
			this.groupBox_OutputGrid.Controls.Add(this.label_nXOut);
			this.groupBox_OutputGrid.Controls.Add(this.label_nYOut);
			this.groupBox_OutputGrid.Controls.Add(this.textBox_nXOut);
			this.groupBox_OutputGrid.Controls.Add(this.label_cellsizeOut);
			this.groupBox_OutputGrid.Enabled = false;
			this.groupBox_OutputGrid.Location = new System.Drawing.Point(13, 256);
			this.groupBox_OutputGrid.Name = "groupBox_OutputGrid";
			this.groupBox_OutputGrid.Size = new System.Drawing.Size(362, 70);
			this.groupBox_OutputGrid.TabIndex = 3;
			this.groupBox_OutputGrid.TabStop = false;
			this.groupBox_OutputGrid.Text = "Output grid options";
			// 
			// comboBox_Interpolation
			// 
			this.comboBox_Interpolation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_Interpolation.FormattingEnabled = true;
			this.comboBox_Interpolation.Items.AddRange(new object[] {
            "Nearest Neighbor",
            "Bilinear"});
			this.comboBox_Interpolation.Location = new System.Drawing.Point(126, 44);
			this.comboBox_Interpolation.MaxDropDownItems = 2;
			this.comboBox_Interpolation.Name = "comboBox_Interpolation";
			this.comboBox_Interpolation.Size = new System.Drawing.Size(188, 21);
			this.comboBox_Interpolation.TabIndex = 4;
			// 
			// label_Interpolation
			// 
			this.label_Interpolation.AutoSize = true;
			this.label_Interpolation.Location = new System.Drawing.Point(17, 47);
			this.label_Interpolation.Name = "label_Interpolation";
			this.label_Interpolation.Size = new System.Drawing.Size(106, 13);
			this.label_Interpolation.TabIndex = 66;
			this.label_Interpolation.Text = "Interpolation method:";
			// 
			// textBox_nYOut
			// 
			this.textBox_nYOut.Location = new System.Drawing.Point(298, 18);
			this.textBox_nYOut.Name = "textBox_nYOut";
			this.textBox_nYOut.ReadOnly = true;
			this.textBox_nYOut.Size = new System.Drawing.Size(50, 20);
			this.textBox_nYOut.TabIndex = 3;
			// 
			// textBox_cellsizeOut
			// 
			this.textBox_cellsizeOut.Location = new System.Drawing.Point(65, 18);
			this.textBox_cellsizeOut.Name = "textBox_cellsizeOut";
			this.textBox_cellsizeOut.Size = new System.Drawing.Size(100, 20);
			this.textBox_cellsizeOut.TabIndex = 1;
			this.textBox_cellsizeOut.TextChanged += new System.EventHandler(this.textBox_cellsizeOut_TextChanged);
			// 
			// label_nXOut
			// 
			this.label_nXOut.AutoSize = true;
			this.label_nXOut.Location = new System.Drawing.Point(176, 22);
			this.label_nXOut.Name = "label_nXOut";
			this.label_nXOut.Size = new System.Drawing.Size(23, 13);
			this.label_nXOut.TabIndex = 58;
			this.label_nXOut.Text = "nX:";
			// 
			// label_nYOut
			// 
			this.label_nYOut.AutoSize = true;
			this.label_nYOut.Location = new System.Drawing.Point(265, 22);
			this.label_nYOut.Name = "label_nYOut";
			this.label_nYOut.Size = new System.Drawing.Size(23, 13);
			this.label_nYOut.TabIndex = 57;
			this.label_nYOut.Text = "nY:";
			// 
			// textBox_nXOut
			// 
			this.textBox_nXOut.Location = new System.Drawing.Point(209, 18);
			this.textBox_nXOut.Name = "textBox_nXOut";
			this.textBox_nXOut.ReadOnly = true;
			this.textBox_nXOut.Size = new System.Drawing.Size(50, 20);
			this.textBox_nXOut.TabIndex = 2;
			// 
			// label_cellsizeOut
			// 
			this.label_cellsizeOut.AutoSize = true;
			this.label_cellsizeOut.Location = new System.Drawing.Point(17, 22);
			this.label_cellsizeOut.Name = "label_cellsizeOut";
			this.label_cellsizeOut.Size = new System.Drawing.Size(48, 13);
			this.label_cellsizeOut.TabIndex = 56;
			this.label_cellsizeOut.Text = "Cell size:";
			// 
			// button_Execute
			// 
			this.button_Execute.Location = new System.Drawing.Point(481, 269);
			this.button_Execute.Name = "button_Execute";
			this.button_Execute.Size = new System.Drawing.Size(80, 52);
			this.button_Execute.TabIndex = 4;
			this.button_Execute.Text = "Generate dfs2 and dfs3 files";
			this.button_Execute.UseVisualStyleBackColor = true;
			this.button_Execute.Click += new System.EventHandler(this.button_Execute_Click);
			// 
			// groupBox_Options
			// 
			this.groupBox_Options.Controls.Add(this.radioButton_SquareGrid);
			this.groupBox_Options.Controls.Add(this.radioButton_Resampling);
			this.groupBox_Options.Location = new System.Drawing.Point(13, 6);
			this.groupBox_Options.Name = "groupBox_Options";
			this.groupBox_Options.Size = new System.Drawing.Size(561, 65);
			this.groupBox_Options.TabIndex = 1;
			this.groupBox_Options.TabStop = false;
			this.groupBox_Options.Text = "Options to map the data from the result file in the horizontal plane";
			// 
			// radioButton_SquareGrid
			// 
			this.radioButton_SquareGrid.AutoSize = true;
			this.radioButton_SquareGrid.Checked = true;
			this.radioButton_SquareGrid.Location = new System.Drawing.Point(11, 19);
			this.radioButton_SquareGrid.Name = "radioButton_SquareGrid";
			this.radioButton_SquareGrid.Size = new System.Drawing.Size(394, 17);
			this.radioButton_SquareGrid.TabIndex = 1;
			this.radioButton_SquareGrid.TabStop = true;
			this.radioButton_SquareGrid.Text = "Assign data to a square grid regardless the grid spacing as defined in ModFlow";
			this.radioButton_SquareGrid.UseVisualStyleBackColor = true;
			this.radioButton_SquareGrid.CheckedChanged += new System.EventHandler(this.radioButton_SquareGrid_CheckedChanged);
			// 
			// radioButton_Resampling
			// 
			this.radioButton_Resampling.AutoSize = true;
			this.radioButton_Resampling.Location = new System.Drawing.Point(11, 42);
			this.radioButton_Resampling.Name = "radioButton_Resampling";
			this.radioButton_Resampling.Size = new System.Drawing.Size(420, 17);
			this.radioButton_Resampling.TabIndex = 2;
			this.radioButton_Resampling.Text = "Resample the data to the square grid by using the actual grid as defined in ModFlo" +
				"w";
			this.radioButton_Resampling.UseVisualStyleBackColor = true;
			this.radioButton_Resampling.CheckedChanged += new System.EventHandler(this.radioButton_Resampling_CheckedChanged);
			// 
			// groupBox_InputFileIn
			// 
			this.groupBox_InputFileIn.Controls.Add(this.textBox_HNOFLO);
			this.groupBox_InputFileIn.Controls.Add(this.label_HNOFLO);
			this.groupBox_InputFileIn.Controls.Add(this.label_ITMUNI);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_ITMUNI);
			this.groupBox_InputFileIn.Controls.Add(this.label_LENUNI);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_LENUNI);
			this.groupBox_InputFileIn.Controls.Add(this.label_PERLEN);
			this.groupBox_InputFileIn.Controls.Add(this.label_PERLEN_);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_PERLENmin);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_PERLENmax);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_NPER);
			this.groupBox_InputFileIn.Controls.Add(this.comboBox_InputPathIn);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_NLAY);
			this.groupBox_InputFileIn.Controls.Add(this.label_NPER);
			this.groupBox_InputFileIn.Controls.Add(this.label_InputPathIn);
			this.groupBox_InputFileIn.Controls.Add(this.label_NLAY);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_InputNameIn);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_NCOL);
			this.groupBox_InputFileIn.Controls.Add(this.button_InputFileIn);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_NROW);
			this.groupBox_InputFileIn.Controls.Add(this.label_InputNameIn);
			this.groupBox_InputFileIn.Controls.Add(this.label_NCOL);
			this.groupBox_InputFileIn.Controls.Add(this.label_DELR);
			this.groupBox_InputFileIn.Controls.Add(this.label_NROW);
			this.groupBox_InputFileIn.Controls.Add(this.label_DELC);
			this.groupBox_InputFileIn.Controls.Add(this.label_DELC_);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_DELRmin);
			this.groupBox_InputFileIn.Controls.Add(this.label_DELR_);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_DELCmin);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_DELCmax);
			this.groupBox_InputFileIn.Controls.Add(this.textBox_DELRmax);
			this.groupBox_InputFileIn.Enabled = false;
			this.groupBox_InputFileIn.Location = new System.Drawing.Point(13, 77);
			this.groupBox_InputFileIn.Name = "groupBox_InputFileIn";
			this.groupBox_InputFileIn.Size = new System.Drawing.Size(561, 173);
			this.groupBox_InputFileIn.TabIndex = 2;
			this.groupBox_InputFileIn.TabStop = false;
			this.groupBox_InputFileIn.Text = "ModFlow input file (*.nam)";
			// 
			// textBox_HNOFLO
			// 
			this.textBox_HNOFLO.Location = new System.Drawing.Point(433, 70);
			this.textBox_HNOFLO.Name = "textBox_HNOFLO";
			this.textBox_HNOFLO.ReadOnly = true;
			this.textBox_HNOFLO.Size = new System.Drawing.Size(115, 20);
			this.textBox_HNOFLO.TabIndex = 14;
			// 
			// label_HNOFLO
			// 
			this.label_HNOFLO.AutoSize = true;
			this.label_HNOFLO.Location = new System.Drawing.Point(383, 74);
			this.label_HNOFLO.Name = "label_HNOFLO";
			this.label_HNOFLO.Size = new System.Drawing.Size(54, 13);
			this.label_HNOFLO.TabIndex = 76;
			this.label_HNOFLO.Text = "HNOFLO:";
			// 
			// label_ITMUNI
			// 
			this.label_ITMUNI.AutoSize = true;
			this.label_ITMUNI.Location = new System.Drawing.Point(383, 148);
			this.label_ITMUNI.Name = "label_ITMUNI";
			this.label_ITMUNI.Size = new System.Drawing.Size(48, 13);
			this.label_ITMUNI.TabIndex = 74;
			this.label_ITMUNI.Text = "ITMUNI:";
			// 
			// textBox_ITMUNI
			// 
			this.textBox_ITMUNI.Location = new System.Drawing.Point(433, 144);
			this.textBox_ITMUNI.Name = "textBox_ITMUNI";
			this.textBox_ITMUNI.ReadOnly = true;
			this.textBox_ITMUNI.Size = new System.Drawing.Size(115, 20);
			this.textBox_ITMUNI.TabIndex = 15;
			// 
			// label_LENUNI
			// 
			this.label_LENUNI.AutoSize = true;
			this.label_LENUNI.Location = new System.Drawing.Point(383, 112);
			this.label_LENUNI.Name = "label_LENUNI";
			this.label_LENUNI.Size = new System.Drawing.Size(50, 13);
			this.label_LENUNI.TabIndex = 72;
			this.label_LENUNI.Text = "LENUNI:";
			// 
			// textBox_LENUNI
			// 
			this.textBox_LENUNI.Location = new System.Drawing.Point(433, 108);
			this.textBox_LENUNI.Name = "textBox_LENUNI";
			this.textBox_LENUNI.ReadOnly = true;
			this.textBox_LENUNI.Size = new System.Drawing.Size(115, 20);
			this.textBox_LENUNI.TabIndex = 15;
			// 
			// label_PERLEN
			// 
			this.label_PERLEN.AutoSize = true;
			this.label_PERLEN.Location = new System.Drawing.Point(124, 151);
			this.label_PERLEN.Name = "label_PERLEN";
			this.label_PERLEN.Size = new System.Drawing.Size(83, 13);
			this.label_PERLEN.TabIndex = 68;
			this.label_PERLEN.Text = "PERLEN range:";
			// 
			// label_PERLEN_
			// 
			this.label_PERLEN_.AutoSize = true;
			this.label_PERLEN_.Location = new System.Drawing.Point(289, 151);
			this.label_PERLEN_.Name = "label_PERLEN_";
			this.label_PERLEN_.Size = new System.Drawing.Size(10, 13);
			this.label_PERLEN_.TabIndex = 71;
			this.label_PERLEN_.Text = "-";
			// 
			// textBox_PERLENmin
			// 
			this.textBox_PERLENmin.Location = new System.Drawing.Point(208, 147);
			this.textBox_PERLENmin.Name = "textBox_PERLENmin";
			this.textBox_PERLENmin.ReadOnly = true;
			this.textBox_PERLENmin.Size = new System.Drawing.Size(80, 20);
			this.textBox_PERLENmin.TabIndex = 12;
			// 
			// textBox_PERLENmax
			// 
			this.textBox_PERLENmax.Location = new System.Drawing.Point(301, 147);
			this.textBox_PERLENmax.Name = "textBox_PERLENmax";
			this.textBox_PERLENmax.ReadOnly = true;
			this.textBox_PERLENmax.Size = new System.Drawing.Size(80, 20);
			this.textBox_PERLENmax.TabIndex = 13;
			// 
			// textBox_NPER
			// 
			this.textBox_NPER.Location = new System.Drawing.Point(85, 147);
			this.textBox_NPER.Name = "textBox_NPER";
			this.textBox_NPER.ReadOnly = true;
			this.textBox_NPER.Size = new System.Drawing.Size(30, 20);
			this.textBox_NPER.TabIndex = 7;
			this.textBox_NPER.Text = "0";
			this.textBox_NPER.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// comboBox_InputPathIn
			// 
			this.comboBox_InputPathIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox_InputPathIn.FormattingEnabled = true;
			this.comboBox_InputPathIn.Location = new System.Drawing.Point(46, 43);
			this.comboBox_InputPathIn.MaxDropDownItems = 1;
			this.comboBox_InputPathIn.Name = "comboBox_InputPathIn";
			this.comboBox_InputPathIn.Size = new System.Drawing.Size(502, 21);
			this.comboBox_InputPathIn.TabIndex = 3;
			this.comboBox_InputPathIn.SelectedIndexChanged += new System.EventHandler(this.comboBox_InputPathIn_SelectedIndexChanged);
			// 
			// textBox_NLAY
			// 
			this.textBox_NLAY.Location = new System.Drawing.Point(85, 70);
			this.textBox_NLAY.Name = "textBox_NLAY";
			this.textBox_NLAY.ReadOnly = true;
			this.textBox_NLAY.Size = new System.Drawing.Size(30, 20);
			this.textBox_NLAY.TabIndex = 4;
			this.textBox_NLAY.Text = "0";
			this.textBox_NLAY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label_NPER
			// 
			this.label_NPER.AutoSize = true;
			this.label_NPER.Location = new System.Drawing.Point(43, 151);
			this.label_NPER.Name = "label_NPER";
			this.label_NPER.Size = new System.Drawing.Size(40, 13);
			this.label_NPER.TabIndex = 64;
			this.label_NPER.Text = "NPER:";
			// 
			// label_InputPathIn
			// 
			this.label_InputPathIn.AutoSize = true;
			this.label_InputPathIn.Location = new System.Drawing.Point(8, 51);
			this.label_InputPathIn.Name = "label_InputPathIn";
			this.label_InputPathIn.Size = new System.Drawing.Size(32, 13);
			this.label_InputPathIn.TabIndex = 0;
			this.label_InputPathIn.Text = "Path:";
			// 
			// label_NLAY
			// 
			this.label_NLAY.AutoSize = true;
			this.label_NLAY.Location = new System.Drawing.Point(45, 74);
			this.label_NLAY.Name = "label_NLAY";
			this.label_NLAY.Size = new System.Drawing.Size(38, 13);
			this.label_NLAY.TabIndex = 65;
			this.label_NLAY.Text = "NLAY:";
			// 
			// textBox_InputNameIn
			// 
			this.textBox_InputNameIn.Location = new System.Drawing.Point(68, 21);
			this.textBox_InputNameIn.Name = "textBox_InputNameIn";
			this.textBox_InputNameIn.ReadOnly = true;
			this.textBox_InputNameIn.Size = new System.Drawing.Size(437, 20);
			this.textBox_InputNameIn.TabIndex = 1;
			// 
			// textBox_NCOL
			// 
			this.textBox_NCOL.Location = new System.Drawing.Point(85, 120);
			this.textBox_NCOL.Name = "textBox_NCOL";
			this.textBox_NCOL.ReadOnly = true;
			this.textBox_NCOL.Size = new System.Drawing.Size(30, 20);
			this.textBox_NCOL.TabIndex = 6;
			this.textBox_NCOL.Text = "0";
			this.textBox_NCOL.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// button_InputFileIn
			// 
			this.button_InputFileIn.Location = new System.Drawing.Point(511, 19);
			this.button_InputFileIn.Name = "button_InputFileIn";
			this.button_InputFileIn.Size = new System.Drawing.Size(37, 22);
			this.button_InputFileIn.TabIndex = 2;
			this.button_InputFileIn.Text = "...";
			this.button_InputFileIn.UseVisualStyleBackColor = true;
			this.button_InputFileIn.Click += new System.EventHandler(this.button_InputFileIn_Click);
			// 
			// textBox_NROW
			// 
			this.textBox_NROW.Location = new System.Drawing.Point(85, 95);
			this.textBox_NROW.Name = "textBox_NROW";
			this.textBox_NROW.ReadOnly = true;
			this.textBox_NROW.Size = new System.Drawing.Size(30, 20);
			this.textBox_NROW.TabIndex = 5;
			this.textBox_NROW.Text = "0";
			this.textBox_NROW.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label_InputNameIn
			// 
			this.label_InputNameIn.AutoSize = true;
			this.label_InputNameIn.Location = new System.Drawing.Point(8, 25);
			this.label_InputNameIn.Name = "label_InputNameIn";
			this.label_InputNameIn.Size = new System.Drawing.Size(57, 13);
			this.label_InputNameIn.TabIndex = 0;
			this.label_InputNameIn.Text = "File Name:";
			// 
			// label_NCOL
			// 
			this.label_NCOL.AutoSize = true;
			this.label_NCOL.Location = new System.Drawing.Point(44, 124);
			this.label_NCOL.Name = "label_NCOL";
			this.label_NCOL.Size = new System.Drawing.Size(39, 13);
			this.label_NCOL.TabIndex = 60;
			this.label_NCOL.Text = "NCOL:";
			// 
			// label_DELR
			// 
			this.label_DELR.AutoSize = true;
			this.label_DELR.Location = new System.Drawing.Point(124, 99);
			this.label_DELR.Name = "label_DELR";
			this.label_DELR.Size = new System.Drawing.Size(53, 13);
			this.label_DELR.TabIndex = 53;
			this.label_DELR.Text = "dY range:";
			// 
			// label_NROW
			// 
			this.label_NROW.AutoSize = true;
			this.label_NROW.Location = new System.Drawing.Point(38, 99);
			this.label_NROW.Name = "label_NROW";
			this.label_NROW.Size = new System.Drawing.Size(45, 13);
			this.label_NROW.TabIndex = 61;
			this.label_NROW.Text = "NROW:";
			// 
			// label_DELC
			// 
			this.label_DELC.AutoSize = true;
			this.label_DELC.Location = new System.Drawing.Point(124, 124);
			this.label_DELC.Name = "label_DELC";
			this.label_DELC.Size = new System.Drawing.Size(53, 13);
			this.label_DELC.TabIndex = 52;
			this.label_DELC.Text = "dX range:";
			// 
			// label_DELC_
			// 
			this.label_DELC_.AutoSize = true;
			this.label_DELC_.Location = new System.Drawing.Point(289, 124);
			this.label_DELC_.Name = "label_DELC_";
			this.label_DELC_.Size = new System.Drawing.Size(10, 13);
			this.label_DELC_.TabIndex = 59;
			this.label_DELC_.Text = "-";
			// 
			// textBox_DELRmin
			// 
			this.textBox_DELRmin.Location = new System.Drawing.Point(208, 95);
			this.textBox_DELRmin.Name = "textBox_DELRmin";
			this.textBox_DELRmin.ReadOnly = true;
			this.textBox_DELRmin.Size = new System.Drawing.Size(80, 20);
			this.textBox_DELRmin.TabIndex = 8;
			// 
			// label_DELR_
			// 
			this.label_DELR_.AutoSize = true;
			this.label_DELR_.Location = new System.Drawing.Point(290, 99);
			this.label_DELR_.Name = "label_DELR_";
			this.label_DELR_.Size = new System.Drawing.Size(10, 13);
			this.label_DELR_.TabIndex = 58;
			this.label_DELR_.Text = "-";
			// 
			// textBox_DELCmin
			// 
			this.textBox_DELCmin.Location = new System.Drawing.Point(208, 120);
			this.textBox_DELCmin.Name = "textBox_DELCmin";
			this.textBox_DELCmin.ReadOnly = true;
			this.textBox_DELCmin.Size = new System.Drawing.Size(80, 20);
			this.textBox_DELCmin.TabIndex = 10;
			// 
			// textBox_DELCmax
			// 
			this.textBox_DELCmax.Location = new System.Drawing.Point(301, 120);
			this.textBox_DELCmax.Name = "textBox_DELCmax";
			this.textBox_DELCmax.ReadOnly = true;
			this.textBox_DELCmax.Size = new System.Drawing.Size(80, 20);
			this.textBox_DELCmax.TabIndex = 11;
			// 
			// textBox_DELRmax
			// 
			this.textBox_DELRmax.Location = new System.Drawing.Point(301, 95);
			this.textBox_DELRmax.Name = "textBox_DELRmax";
			this.textBox_DELRmax.ReadOnly = true;
			this.textBox_DELRmax.Size = new System.Drawing.Size(80, 20);
			this.textBox_DELRmax.TabIndex = 9;
			// 
			// openFileDialog_InputFileIn
			// 
			this.openFileDialog_InputFileIn.DefaultExt = "*.nam";
			this.openFileDialog_InputFileIn.FileName = "*.nam";
			this.openFileDialog_InputFileIn.Filter = "MODFLOW Name Files (*.nam)|*.nam|All Files (*.*)|*.*";
			this.openFileDialog_InputFileIn.Title = "ModFlow input file (*.nam)";
			// 
			// FormModFlowResToDfs_2012
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(612, 410);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MaximumSize = new System.Drawing.Size(628, 449);
			this.MinimumSize = new System.Drawing.Size(628, 449);
			this.Name = "FormModFlowResToDfs_2012";
			this.Text = "Convert ModFlow Result Files into DHI dfs2 and dfs3 Files";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormModFlowResToDfs_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormModFlowResToDfs_KeyDown);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.groupBox_In.ResumeLayout(false);
			this.groupBox_In.PerformLayout();
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox_TimeSteps.ResumeLayout(false);
			this.groupBox_GD.ResumeLayout(false);
			this.groupBox_GD.PerformLayout();
			this.groupBox_ItemList.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox_OutputGrid.ResumeLayout(false);
			this.groupBox_OutputGrid.PerformLayout();
			this.groupBox_Options.ResumeLayout(false);
			this.groupBox_Options.PerformLayout();
			this.groupBox_InputFileIn.ResumeLayout(false);
			this.groupBox_InputFileIn.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}

}
