/*
 * Drives the installer's main window in-process with Windows Forms. It opens the window, checks
 * its title, its tabs and the listed application, then registers the checked application through
 * the Register button. A timer closes the message box that the click opens and keeps its text,
 * which is checked together with the log after the form is disposed.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using Zennefen.Installation;

namespace Zennefen.Tests
{
    public class WindowTests : Machine
    {
        private static T Find<T>(Form form, string name) where T : Control
        {
            // Find searches child controls recursively, and Single fails if the name is missing or
            // used twice.
            return (T)form.Controls.Find(name, true).Single();
        }

        [Fact]
        public void TheWindowOpensWithItsTabsAndRegistersTheCheckedApplication()
        {
            AddApp("RFEM", @"RFEM\5\64-bit\", "RFEM64.exe");
            string message = null;

            string log = Logged(() =>
            {
                using (MainForm form = new MainForm())
                {
                    form.Show();
                    Assert.Equal("Zennefen Installer", form.Text);
                    TabControl tabs = Find<TabControl>(form, "tabControl");
                    Assert.Equal(new[] { "Revit", "Diagnostics", "Registration" }, tabs.TabPages.Cast<TabPage>().Select(page => page.Text));
                    CheckedListBox applications = Find<CheckedListBox>(form, "clbApplicationsR");
                    Assert.Equal("RFEM 5.12 (64-bit)", applications.Items.Cast<object>().Single().ToString());

                    // The message box of Register is closed as soon as it shows.
                    Timer timer = new Timer { Interval = 200 };
                    // Ticks run on the UI thread's message loop, which the message box keeps
                    // pumping while it is shown.
                    timer.Tick += (sender, e) =>
                    {
                        // ToArray copies the list first, because closing a form changes
                        // Application.OpenForms.
                        foreach (Form open in Application.OpenForms.Cast<Form>().Where(open => open != form).ToArray())
                        {
                            // Mono's message box draws its text from this field
                            message = open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open) as string;
                            open.Close();
                        }
                    };
                    timer.Start();
                    // Index 2 is the Registration tab, matching the tab order asserted above.
                    tabs.SelectedIndex = 2;
                    applications.SetItemChecked(0, true);
                    Find<Button>(form, "btnRegister").PerformClick();
                    // PerformClick returns only after the message box has been closed, so stopping
                    // the timer here ends the closing loop.
                    timer.Stop();
                }
            });

            Assert.Contains("Registration done", message);
            Assert.Contains("RFEM64.exe /REGSERVER", log);
        }
    }
}
