/*
 * Drives LicenseView's registration, machine-name, settings, language and verifier forms
 * in-process and checks what they store through the shared License object. Controls are found by
 * name, given values and clicked, and the result is read back from the library or the form's
 * DialogResult. Each test inherits TestHome, so it starts with an empty settings folder and
 * registry key. A form must be shown before Submit, because a hidden button ignores PerformClick.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LicenseVerifierLibrary;
using LicenseView;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// What LicenseView's own forms decide, through the library as the program joins it.
    /// </summary>
    public class LicenseViewTests : TestHome
    {
        /// <summary>
        /// C# runs field initializers before the TestHome base constructor, so this License is
        /// built before Clear empties the folder and registry key; xUnit creates a new instance,
        /// and so a new License, for each test.
        /// </summary>
        private readonly License license = new License();

        /// <summary>
        /// The second argument to Find makes it search nested containers too; Single throws when no
        /// control or more than one control has the name, and the cast throws when the control is
        /// of another type.
        /// </summary>
        private static T Find<T>(Form form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        /// <summary>
        /// Types the text into the box and presses the button of the shown form.
        /// </summary>
        private static DialogResult Submit(Form form, string box, string button, string text)
        {
            // The text is set first so that the click handler reads the typed value.
            Find<TextBox>(form, box).Text = text;
            // PerformClick raises Click only when the button can be selected, meaning visible and
            // enabled, which is why each test calls Show first.
            Find<Button>(form, button).PerformClick();
            // None means the form refused the input and stayed open; OK means it accepted the
            // value.
            return form.DialogResult;
        }

        [Fact]
        public void RegistrationStoresANonEmptyUserId()
        {
            using (RegistrationForm form = new RegistrationForm(license, ""))
            {
                form.Show();
                // A whitespace-only id is refused: the result stays None and the stored id stays
                // empty.
                Assert.Equal(DialogResult.None, Submit(form, "txtNewID", "btnRegister", "  "));
                Assert.Equal(string.Empty, license.GetUserID());

                // The padded, mixed-case id is trimmed and lower-cased before it is stored.
                Assert.Equal(DialogResult.OK, Submit(form, "txtNewID", "btnRegister", " Alice "));
                Assert.Equal("alice", license.GetUserID());
            }
        }

        [Fact]
        public void ChangeMachineNameStoresANonEmptyName()
        {
            // The old name is stored through the library, and the same value is passed to the form
            // to show in lblCurName.
            license.SetMachineName("old-pc");
            using (ChangeMachineName form = new ChangeMachineName(license, license.GetMachineName()))
            {
                form.Show();
                Assert.Contains("old-pc", Find<Label>(form, "lblCurName").Text);
                // An empty name is refused and the stored name is left unchanged.
                Assert.Equal(DialogResult.None, Submit(form, "txtNewName", "btnChange", ""));
                Assert.Equal("old-pc", license.GetMachineName());

                // The form stores "Office-PC" as "office-pc", with the same trimming and
                // lower-casing as the library.
                Assert.Equal(DialogResult.OK, Submit(form, "txtNewName", "btnChange", "Office-PC"));
                Assert.Equal("office-pc", license.GetMachineName());
            }
        }

        [Fact]
        public void SettingsShowTheLibraryValuesAndStoreCredentialsAndLog()
        {
            license.SetUserID("alice");
            using (LicenseView.Settings form = new LicenseView.Settings(license, new SResourcer(), "alice"))
            {
                form.Show();
                // The machine id box shows exactly the value that License computes.
                Assert.Equal(license.GetMachineID(), Find<TextBox>(form, "txtMacID").Text);
                Assert.Equal("alice", Find<TextBox>(form, "txtUID").Text);
                // With an empty credentials store the DefaultCheck box starts checked; it is
                // unchecked here before the proxy user and address are typed.
                Assert.True(Find<CheckBox>(form, "DefaultCheck").Checked);

                Find<CheckBox>(form, "DefaultCheck").Checked = false;
                Find<TextBox>(form, "UserText").Text = "bob";
                Find<TextBox>(form, "AddressText").Text = "http://127.0.0.1:3128";
                Find<CheckBox>(form, "chkLog").Checked = true;
                Find<Button>(form, "btnOK").PerformClick();
            }

            // The row's columns are user, password, address, domain and a fifth value; the
            // password and domain left blank are stored as empty strings.
            Assert.Equal(new object[] { "bob", "", "http://127.0.0.1:3128", "", "" }, license.GetCredentials().Rows[0].ItemArray);
            Assert.True(license.GetLog());

            // Cancel on the modal dialog gives the window that opened it back to the user.
            using (Form owner = new Form())
            using (LicenseView.Settings form = new LicenseView.Settings(license, new SResourcer(), "alice"))
            using (Timer timer = new Timer { Interval = 200 })
            {
                owner.Show();
                // Tick runs on the message loop that ShowDialog pumps, so Cancel is clicked while
                // the dialog is modal; Stop comes first so it is clicked only once.
                timer.Tick += (s, e) => { timer.Stop(); Find<Button>(form, "btnCancel").PerformClick(); };
                // The timer starts on Shown, so the 200 ms delay counts from when the dialog is on
                // screen.
                form.Shown += (s, e) => timer.Start();
                form.ShowDialog(owner);
                // While the modal dialog is open its owner is disabled, so after Cancel the owner
                // must be enabled again.
                Assert.True(owner.Enabled);
            }
        }

        [Fact]
        public void TheChosenLanguageIsStoredForTheNextStart()
        {
            try
            {
                // SetCulture returns true for a culture name .NET can resolve and false for one it
                // cannot.
                Assert.True(SResourcer.SetCulture("el"));
                Assert.False(SResourcer.SetCulture("no such culture"));

                // The failed call left the stored culture at "el".
                Assert.Equal("el", SResourcer.GetCulture());
                // An SResourcer made without a culture uses the stored one.
                Assert.Equal("Ελληνικά", new SResourcer().GetResourceString("Greek"));
                // The .NET settings system nests user.config in generated subfolders, so every
                // file of that name under HOME is searched.
                string home = Environment.GetEnvironmentVariable("HOME");
                Assert.Contains(Directory.GetFiles(home, "user.config", SearchOption.AllDirectories),
                    file => File.ReadAllText(file).Contains("<value>el</value>"));
            }
            finally
            {
                // Setting "en" back in finally keeps a failed assertion from leaving later tests
                // with the Greek culture stored.
                SResourcer.SetCulture("en");
            }
            // Once "en" is stored, the default resource source gives the English text.
            Assert.Equal("Greek", new SResourcer().GetResourceString("Greek"));
            // The form made at start with the stored culture keeps it until the next start.
            Assert.Equal("Ελληνικά", new SResourcer("el").GetResourceString("Greek"));
        }

        [Fact]
        public void WithoutTheServerTheGridShowsTheLocalLicenceAndItsFeatures()
        {
            license.SetUserID("alice");
            // This writes a local licence for ProgA with 30 remaining days and one feature,
            // Export, without any server.
            WriteLicence(30, "Export");

            // No server runs for this class, so the grid can only be filled from the local licence
            // file.
            using (VerifierForm form = new VerifierForm())
            {
                form.Show();
                DataGridView programs = Find<DataGridView>(form, "ProgGrid");
                Assert.Equal("ProgA", programs.Rows[0].Cells["Program"].Value);
                // The Days cell holds the string "30", not a number.
                Assert.Equal("30", programs.Rows[0].Cells["Days"].Value);

                // Selecting the program row fills PermisionsGrid with that program's features.
                programs.Rows[0].Selected = true;
                Assert.Equal("Export", Find<DataGridView>(form, "PermisionsGrid").Rows[0].Cells[0].Value);
            }
        }
    }
}
