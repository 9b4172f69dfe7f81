/*
 * These tests drive frmMain without showing it. They call its private event handlers through
 * reflection, Load first and then Shown as the window itself would, and read its private controls
 * by field name. They cover which connection file is shown, when Start is enabled, how the run
 * mode carries over through the static Controller.RunMode, and what closing saves. They also check
 * that the help window is owned by the main window and closed by its button.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace FA_Analysis_Tool.Tests
{
    /// <summary>
    /// Drives the main window as its events do; needs a display (xvfb-run under CI).
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// GetField returns null for an unknown name, so a renamed field surfaces here as a
        /// NullReferenceException.
        /// </summary>
        private static Object Member(Form form, String name)
        {
            return form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static void Raise(Form form, String handler, EventArgs e = null)
        {
            // Handlers take the form as sender, and EventArgs.Empty is used when no arguments are
            // given.
            form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new Object[] { form, e ?? EventArgs.Empty });
        }

        private static frmMain OpenMainForm()
        {
            frmMain form = new frmMain();
            Raise(form, "frmMain_Load");
            Raise(form, "frmMain_Shown");
            return form;
        }

        [Fact]
        public void TheWindowShowsTheConnectionToUse()
        {
            String directory = TestSupport.NewWorkingDirectory();
            TestSupport.WriteConnection("Alpha", "Data Source=127.0.0.1,1433");
            // With a single connection file, its name without the .xml extension is shown.
            using (frmMain form = OpenMainForm())
            { Assert.Equal("Alpha", ((Label)Member(form, "lblConnFile")).Text); }

            // With several connections, the one last used says which.
            TestSupport.WriteConnection("Beta", "Data Source=127.0.0.1,1434");
            // On Linux, .NET resolves ApplicationData from XDG_CONFIG_HOME, so the config file
            // below lands in this test's directory.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", directory);
            // The config path relative to ApplicationData is read from frmMain.cs by regex, so it
            // stays in step with the program.
            String config = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                TestSupport.MainFormLiteral(@"SpecialFolder\.ApplicationData\) \+ @""([^""]+)""");
            // LastUsedConnection holds an escaped string element naming Beta.
            File.WriteAllText(config, "<Config>\n  <LastUsedConnection>&lt;string&gt;Beta&lt;/string&gt;</LastUsedConnection>\n</Config>");
            try
            {
                using (frmMain form = OpenMainForm())
                { Assert.Equal("Beta", ((Label)Member(form, "lblConnFile")).Text); }
            }
            finally
            {
                // The variable is cleared in finally, so later tests resolve ApplicationData as
                // usual even if an assertion fails.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
            }
        }

        [Fact]
        public void StartAnalysisNeedsCenterAndUserName()
        {
            TestSupport.NewWorkingDirectory();
            TestSupport.WriteConnection("Alpha", "Data Source=127.0.0.1,1433");
            using (frmMain form = OpenMainForm())
            {
                TextBox center = (TextBox)Member(form, "txtCenterId");
                TextBox user = (TextBox)Member(form, "txtUserName");
                Button start = (Button)Member(form, "btnStart");

                // Setting Text fires the boxes' change handlers, which enable Start only when both
                // fields hold more than whitespace.
                center.Text = "Center 7";
                user.Text = "";
                Assert.False(start.Enabled);
                user.Text = "Tester";
                Assert.True(start.Enabled);
                center.Text = "  ";
                Assert.False(start.Enabled);
            }
        }

        [Fact]
        public void APickedRunModeIsKeptAndShownByTheNextWindow()
        {
            TestSupport.NewWorkingDirectory();
            TestSupport.WriteConnection("Alpha", "Data Source=127.0.0.1,1433");
            // RunMode is static and outlives each window, so it is set first to make the change
            // below visible.
            Controller.RunMode = "Production";
            using (frmMain form = OpenMainForm())
            { ((ComboBox)Member(form, "cboRunMode")).SelectedItem = "Development"; }

            // Picking an item in the combo box writes Controller.RunMode, and the next window
            // selects that same value when it loads.
            Assert.Equal("Development", Controller.RunMode);
            using (frmMain form = OpenMainForm())
            { Assert.Equal("Development", ((ComboBox)Member(form, "cboRunMode")).SelectedItem); }
        }

        [Fact]
        public void ClosingSavesCenterAndUserNameUnlessAnAnalysisRuns()
        {
            TestSupport.NewWorkingDirectory();
            TestSupport.WriteConnection("Alpha", "Data Source=127.0.0.1,1433");
            // New each run, so that no earlier run's settings can pass for this one's.
            String center = "Center " + Guid.NewGuid().ToString("N");
            using (frmMain form = OpenMainForm())
            {
                // Runs the FormClosing handler and returns its arguments so that Cancel can be
                // checked.
                Func<FormClosingEventArgs> closing = () =>
                {
                    FormClosingEventArgs e = new FormClosingEventArgs(CloseReason.UserClosing, false);
                    Raise(form, "frmMain_FormClosing", e);
                    return e;
                };
                // mbAnalysisRunning is set directly to stand for a running analysis.
                FieldInfo running = form.GetType().GetField("mbAnalysisRunning", BindingFlags.Instance | BindingFlags.NonPublic);
                ((TextBox)Member(form, "txtCenterId")).Text = $"  {center} ";
                ((TextBox)Member(form, "txtUserName")).Text = " Tester  ";

                running.SetValue(form, true);
                // Closing is cancelled while an analysis runs and allowed once it has stopped.
                Assert.True(closing().Cancel);
                running.SetValue(form, false);
                Assert.False(closing().Cancel);
            }

            // Trimmed as they are kept: the settings file may lose the spaces by itself.
            Assert.Equal(center, Properties.Settings.Default.CenterId);
            // The user name is saved trimmed, just as the center ID is.
            Assert.Equal("Tester", Properties.Settings.Default.UserName);
            // The next window reads what was saved, not what this process still holds.
            Properties.Settings.Default.Reload();
            using (frmMain form = OpenMainForm())
            {
                Assert.Equal(center, ((TextBox)Member(form, "txtCenterId")).Text);
                Assert.Equal("Tester", ((TextBox)Member(form, "txtUserName")).Text);
            }
        }

        [Fact]
        public void TheHelpIconShowsTheHelpOverTheWindowUntilItsButtonClosesIt()
        {
            TestSupport.NewWorkingDirectory();
            TestSupport.WriteConnection("Alpha", "Data Source=127.0.0.1,1433");
            using (frmMain form = OpenMainForm())
            {
                frmHelp help = null;
                Form owner = null;
                // A WinForms timer ticks only while a message loop runs. The test therefore
                // expects picHelp_MouseUp to show the help modally, while the timer finds the
                // window, records its owner and clicks its button to end it.
                Timer timer = new Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    help = Application.OpenForms.OfType<frmHelp>().FirstOrDefault();
                    if (help != null)
                    {
                        timer.Stop();
                        owner = help.Owner;
                        // Single requires the help window to have exactly one button.
                        help.Controls.OfType<Button>().Single().PerformClick();
                    }
                };
                timer.Start();

                Raise(form, "picHelp_MouseUp", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));

                Assert.NotNull(help);
                Assert.Same(form, owner);
                // Once its button is clicked, the help window is no longer visible.
                Assert.False(help.Visible);
            }
        }
    }
}
