/*
 * Main window that collects a center, an optional case ID and a user name, then runs an analysis
 * on a worker thread. When first shown, it scans the connections folder for readable XML files and
 * stores the chosen path in msDbConnectionPath. Start stays disabled until a path is chosen. Start
 * passes copies of the inputs to a thread that calls Controller.DoAnalysis, and progress and
 * result dialogs are marshalled back with Invoke. While mbAnalysisRunning is set, the form cannot
 * close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace FA_Analysis_Tool
{
    public partial class frmMain : Form
    {
        #region Fields

        /// <summary>
        /// Full path of the chosen connection file; while it is empty, Start stays disabled.
        /// </summary>
        private string msDbConnectionPath = "";
        /// <summary>
        /// Set on the UI thread when Start is pressed and cleared by the worker thread after its
        /// result dialog closes.
        /// </summary>
        private bool mbAnalysisRunning;
        private bool mbAnalysisComplete;
        private Controller moController;

        #endregion

        #region Constructors

        public frmMain()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        private void frmMain_Load(object sender, EventArgs e)
        {
            txtCenterId.Text = Properties.Settings.Default.CenterId;
            txtUserName.Text = Properties.Settings.Default.UserName;
            // Assigning SelectedItem selects a matching entry and raises SelectedIndexChanged,
            // which writes the same text back to Controller.RunMode.
            cboRunMode.SelectedItem = Controller.RunMode;
            this.Text = $"{Application.ProductName} - v{Application.ProductVersion}";
        }

        private void frmMain_Shown(object sender, EventArgs e)
        {
            List<string> asConnPaths = new List<string>();
            List<string> asConnNames = new List<string>();
            List<string> asConnStrings = new List<string>();
            // This default message remains when several connections exist but none matches the
            // last-used name in the config file.
            string sErr = "No valid SoundWave 3.2 database connections found.";
            string sPath = @"C:\ProgramData\Advanced Bionics\SoundWave 3.2\Connections";

            if (Directory.Exists(sPath))
            {
                string[] asFiles = Directory.GetFiles(sPath, "*.xml");
                for (int i = 0; i < asFiles.Length; ++i)
                {
                    // Files that yield no entries are skipped; only the first entry's connection
                    // string is kept, and the three lists stay index-aligned.
                    List<ConnectionData> oData = EncryptedXml.ReadFile(asFiles[i]);
                    if (oData.Count > 0)
                    {
                        asConnPaths.Add(asFiles[i]);
                        asConnNames.Add(Path.GetFileNameWithoutExtension(asFiles[i]));
                        asConnStrings.Add(oData[0].ConnectionString);
                    }
                }
            }

            if (asConnStrings.Count == 0)
            {
                sErr = "No SoundWave 3.2 database connections found.";
            }

            if (asConnStrings.Count == 1)
            {
                msDbConnectionPath = asConnPaths[0];
                lblConnFile.Text = asConnNames[0];
                sErr = "";
            }
            else if (asConnStrings.Count > 1)
            {
                // With several connections, the one recorded as last used in the per-user config
                // file wins; if the file, the tag or the name is missing, sErr stays set.
                string sConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Advanced Bionics\SoundWave 3.2\Config.xml";
                if (File.Exists(sConfigPath))
                {
                    StreamReader oReader = new StreamReader(sConfigPath);
                    string sConfig = oReader.ReadToEnd();
                    oReader.Close();

                    int iTagStart = 0;
                    int iValueStart = 0;
                    int iValueEnd = 0;
                    int iTagEnd = 0;

                    // Each search runs only if the previous one returned a positive index, so a
                    // missing marker leaves iTagEnd at 0 and skips the extraction.
                    iTagStart = sConfig.IndexOf("<LastUsedConnection");
                    if (iTagStart > 0)
                        iValueStart = sConfig.IndexOf("&gt;", iTagStart + 1);
                    if (iValueStart > 0)
                        iValueEnd = sConfig.IndexOf("&lt;", iValueStart + 1);
                    if (iValueEnd > 0)
                        iTagEnd = sConfig.IndexOf("</LastUsedConnection>", iValueEnd + 1);

                    if (iTagEnd > 0)
                    {
                        // Skips the four characters of "&gt;"; for
                        // "<LastUsedConnection>&gt;Main&lt;</LastUsedConnection>" the extracted
                        // name is "Main".
                        string sLastUsed = sConfig.Substring(iValueStart + 4, iValueEnd - iValueStart - 4);
                        if (asConnNames.Contains(sLastUsed))
                        {
                            int iIndex = asConnNames.IndexOf(sLastUsed);
                            msDbConnectionPath = asConnPaths[iIndex];
                            lblConnFile.Text = asConnNames[iIndex];
                            sErr = "";
                        }
                    }
                }
            }

            if (sErr.Length > 0)
            {
                ShowMessage($"{sErr}\r\n\r\nClosing application.");
                Close();
            }

            CheckEnabled();
        }
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is refused while the worker runs, whether it is requested by the close box
            // or by Exit.
            if (mbAnalysisRunning)
            {
                e.Cancel = true;
                return;
            }

            Properties.Settings.Default.CenterId = txtCenterId.Text.Trim();
            Properties.Settings.Default.UserName = txtUserName.Text.Trim();
            Properties.Settings.Default.Save();
        }
        private void frmMain_Resize(object sender, EventArgs e)
        {
            // Invalidate redraws the gradient across the new size; a minimized window is skipped.
            if (this.WindowState != FormWindowState.Minimized)
                this.Invalidate();
        }
        private void frmMain_DoubleClick(object sender, EventArgs e)
        {
            // Only the exact Ctrl+Shift+Alt combination counts, and both run-mode controls take
            // the inverse of the combo's visibility so they toggle together.
            if (ModifierKeys == (Keys.Control | Keys.Shift | Keys.Alt))
            {
                cboRunMode.Visible =
                lblRunMode.Visible = !cboRunMode.Visible;
            }
        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // LinearGradientBrush rejects an empty rectangle, so painting stops when the client
            // area has zero width or height.
            if (this.DisplayRectangle.Width == 0 || this.DisplayRectangle.Height == 0)
                return;
            using (LinearGradientBrush brush = new LinearGradientBrush(this.DisplayRectangle,
                Color.Cyan, Color.FromArgb(0, 160, 255), LinearGradientMode.Horizontal))
                e.Graphics.FillRectangle(brush, this.DisplayRectangle);
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void btnStart_Click(object sender, EventArgs e)
        {
            moController = new Controller();
            // A fresh Controller is created for each run, and its progress event is hooked up
            // before the worker starts so early updates reach the bar.
            moController.ProgressChanged += new ProgressEventHandler(Controller_ProgressChanged);

            mbAnalysisRunning = true;
            // Control values are read here on the UI thread, because the worker must not touch the
            // controls itself.
            string sCenterId = txtCenterId.Text, sRadiusId = txtRadiusId.Text, sUserName = txtUserName.Text;
            bool bPdf = chkPdf.Checked, bIncludeName = chkIncludeName.Checked;
            new Thread(() => { DoAnalysis(sCenterId, sRadiusId, sUserName, bPdf, bIncludeName); })
            {
                Name = "DoAnalysis"
            }.Start();
            CheckEnabled();
        }
        private void cboRunMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            Controller.RunMode = cboRunMode.Text;
        }
        private void picHelp_MouseDown(object sender, MouseEventArgs e)
        {
            picHelp.Image = picMouseDown.Image;
        }
        private void picHelp_MouseUp(object sender, MouseEventArgs e)
        {
            picHelp.Image = picMouseUp.Image;
            frmHelp oForm = new frmHelp();
            oForm.ShowDialog(this);
        }
        private void txt_TextChanged(object sender, EventArgs e)
        {
            CheckEnabled();
        }

        private void Controller_ProgressChanged(object sender, ProgressEventArgs e)
        {
            // Progress arrives from the worker thread, so it is marshalled to the UI thread before
            // the progress bar is changed.
            if (this.InvokeRequired)
                this.Invoke(new Action(() => { SetProgress(e); }));
            else
                SetProgress(e);
        }

        #endregion

        #region Methods

        private void CheckEnabled()
        {
            // Start needs a non-blank center, a non-empty user name, a chosen connection and no
            // run in progress; the case ID is optional, so bRadiusIdValid stays true.
            bool bCenterIdEntered = (txtCenterId.Text.Trim().Length > 0);
            bool bRadiusIdValid = true;
            bool bUserNameEntered = (txtUserName.Text.Length > 0);

            btnStart.Enabled =  !mbAnalysisRunning && !mbAnalysisComplete && 
                                bCenterIdEntered &&
                                bRadiusIdValid && bUserNameEntered && (msDbConnectionPath.Length > 0);
            btnExit.Enabled = (!mbAnalysisRunning);
        }
        private void DoAnalysis(string sCenterId, string sRadiusId, string sUserName, bool bPdf, bool bIncludeName)
        {
            // The report type follows the two check boxes: PDF with name gives "pdf", PDF without
            // name gives "pdfNoName", and PDF unchecked gives "RadiusReport".
            ControllerResult oResult = moController.DoAnalysis(
                sCenterId.Trim(),
                sRadiusId, 
                msDbConnectionPath,
                null,
                sUserName,
                bPdf ? (bIncludeName ? "pdf" : "pdfNoName") : "RadiusReport");
            if (!oResult.Success)
            {
                string sMessage = oResult.ErrorMessage;
                if (sMessage.Contains("incomplete"))
                {
                    sMessage += $"\r\n{oResult.ExceptionMessage} Percent transmitted.";
                }
                sMessage += "\r\n\r\nPlease retry.";
                // Invoke blocks until the dialog is dismissed, so the running flag below is
                // cleared only after the user has seen the result.
                this.Invoke(new Action(() => { ShowMessage(sMessage); }));
            }
            else if (bPdf)
                this.Invoke(new Action(() => { ShowReport(oResult.Report); }));
            else
                this.Invoke(new Action(() => { ShowMessage("Submission complete."); }));

            // Clearing the flag re-enables Exit and allows closing; CheckEnabled must run on the
            // UI thread, hence the Invoke.
            mbAnalysisRunning = false;
            this.Invoke(new Action(() => { CheckEnabled(); }));
        }
        private void SetProgress(ProgressEventArgs e)
        {
            progBar.Value = e.Value;
            this.Refresh();
        }

        private DialogResult ShowMessage(string message, MessageBoxButtons buttons = MessageBoxButtons.OK)
        {
            return MessageBox.Show(this, message, Application.ProductName, buttons);
        }
        private void ShowReport(string report)
        {
            if (ShowMessage(
                $@"Pdf files saved in C:\Users\Public\Documents\FA_Analysis

Do you want to view the file now?", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // Opens the returned report path with its associated program.
                Process.Start(report);
            }
        }

        #endregion
    }
}
