/*
 * Drives the program's windows from start to finish. SettingsTest gives each test fresh scan and
 * archive folders plus registry values, and the constructor makes sure the StandIn service is
 * listening. A test then opens Form1, Setup, EvreroIds or SaveInvoice, works their controls found
 * by name, and checks the registry, the status log, the archive and the files StandIn stored.
 * Background work is awaited by pumping messages until a log line appears, and modal dialogs are
 * answered from a timer. Parallel test runs are switched off because tests share one registry key
 * and one service port.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace InvoiceUploader.Tests
{
    /// <summary>
    /// The jobs as a person runs them: the windows under X, behind the licence line, with the
    /// Evrero stand-in answering.
    /// </summary>
    public class FormTests : SettingsTest
    {
        public FormTests()
        {
            // Start has an empty body; calling it runs StandIn's static constructor, which starts
            // the server once per process before any upload in this class.
            StandIn.Start();
        }

        /// <summary>
        /// The form is shown without a modal loop of its own, so each test pumps messages itself
        /// through Ui.PumpUntil.
        /// </summary>
        private static Form1 OpenMainWindow()
        {
            var form = new Form1();
            form.Show();
            return form;
        }

        [Fact]
        public void Start_stops_at_the_licence_and_the_main_window_opens_behind_it()
        {
            // Main fails at the licence step because the stub refuses every licence; the main
            // window is therefore built directly below.
            var refused = Assert.Throws<InvalidOperationException>(() => Form1.Main());
            Assert.Contains("licence was refused", refused.Message);

            using (var form = OpenMainWindow())
            {
                // The expected title uses the file version read from the built assembly, so the
                // test needs no fixed version text.
                var version = FileVersionInfo.GetVersionInfo(typeof(Form1).Assembly.Location).FileVersion;
                Assert.Equal("Invoice Uploader: v" + version, form.Text);
                Assert.Equal("Clear Log", Ui.Find<Button>(form, "ClearLogButton").Text);
                Assert.Equal("Upload Old Files", Ui.Find<Button>(form, "UploadFilesButton").Text);
                Assert.Equal("Setup", Ui.Find<Button>(form, "SetupButton").Text);
            }
        }

        [Fact]
        public void Setup_shows_the_saved_settings_saves_them_on_OK_and_keeps_them_on_Cancel()
        {
            Set("Monitor", "False");
            using (var setup = new Setup())
            {
                setup.Show();
                // These values are the ones SettingsTest wrote to the registry, which shows the
                // dialog loads them on opening.
                Assert.Equal(ScanFolder, Ui.Find<TextBox>(setup, "imagePath").Text);
                Assert.Equal(ArchiveFolder, Ui.Find<TextBox>(setup, "archivePath").Text);
                Assert.False(Ui.Find<CheckBox>(setup, "MonitorCheckBox").Checked);
                Assert.True(Ui.Find<CheckBox>(setup, "DelOnSuc").Checked);

                Ui.Find<CheckBox>(setup, "MonitorCheckBox").Checked = true;
                Ui.Find<TextBox>(setup, "archivePath").Text = "elsewhere";
                // Cancel must leave the registry untouched even though two controls were edited.
                Ui.Find<Button>(setup, "FormCancelButton").PerformClick();
                Assert.Equal("False", Get("Monitor"));
                Assert.Equal(ArchiveFolder, Get("ArchivePath"));

                // The same dialog is shown again, so the edits made before Cancel are still in the
                // controls; OK then saves them together with the new DelOnSuc value.
                setup.Show();
                Ui.Find<CheckBox>(setup, "DelOnSuc").Checked = false;
                Ui.Find<Button>(setup, "FormOkButton").PerformClick();
                Assert.Equal(DialogResult.OK, setup.DialogResult); // ends ShowDialog so that Mono gives the main window back
                Assert.Equal("True", Get("Monitor"));
                Assert.Equal("False", Get("DeleteOnSuccess"));
                Assert.Equal("elsewhere", Get("ArchivePath"));
                Assert.Equal(ScanFolder, Get("Path"));
            }
        }

        [Fact]
        public void Store_ids_dialog_saves_the_filled_rows_and_Cancel_saves_nothing()
        {
            // Each call opens a new dialog and adds two rows; the second row has a name but a null
            // id.
            EvreroIds Open(out DataTable table)
            {
                var dialog = new EvreroIds();
                dialog.Show();
                table = (DataTable)Ui.Find<DataGridView>(dialog, "dataGridView1").DataSource;
                table.Rows.Add("North Side", "N 7");
                table.Rows.Add("No Id", null);
                return dialog;
            }

            using (var dialog = Open(out var rows))
            {
                Ui.Find<Button>(dialog, "FormCancelButton").PerformClick();
                // The value is still the one SettingsTest seeded, so nothing was written.
                Assert.Equal("Main=S1+", Get("EvreroStores"));
            }

            using (var dialog = Open(out var rows))
            {
                // The first row comes from the stored "Main=S1+", which shows the table is filled
                // from the registry.
                Assert.Equal(new object[] { "Main", "S1" }, rows.Rows[0].ItemArray);
                var save = Ui.Find<Button>(dialog, "FormSaveButton");
                // This checks that the buttons' container is tall enough to show them.
                Assert.True(save.Parent.Height >= save.Height, "Save and Cancel are squeezed out of sight");
                save.PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                // "North Side" with "N 7" is stored as "NorthSide=N7", with spaces removed. The
                // row without an id is dropped, and every entry ends in "+".
                Assert.Equal("Main=S1+NorthSide=N7+", Get("EvreroStores"));
            }
        }

        [Fact]
        public void The_stored_store_list_drops_spaces_and_parts_without_an_id()
        {
            var settings = new Settings();
            // The setter writes straight to the registry, as the read that follows shows.
            settings.EvreroStores = new[] { new EvreroStore("North Side", "N 7") };
            Assert.Equal("NorthSide=N7+", Get("EvreroStores"));

            Set("EvreroStores", "A=1+junk+B=2+");
            // Tracing "A=1+junk+B=2+": splitting on "+" gives "A=1", "junk", "B=2" and an empty
            // part. Only the parts with "=" become stores, so two remain.
            Assert.Equal(new[] { "A 1", "B 2" }, settings.EvreroStores.Select(s => s.StoreName + " " + s.EvreroId));
        }

        [Fact]
        public void A_watched_folder_uploads_new_images_of_any_case_and_ignores_other_files()
        {
            Set("Monitor", "True");
            using (var form = OpenMainWindow())
            {
                var seen = Ui.Watch(form);
                // Both files are written after the window has opened, so only the folder watcher
                // can pick them up. The upper-case ".PNG" checks that extensions match in any
                // case.
                File.WriteAllText(Path.Combine(ScanFolder, "notes.txt"), "not a scan");
                // The code's fields are store 1234, invoice INV200, check digit 9, version 1 and
                // date 121626 in MMddyy. StandIn therefore stores the picture as
                // 1234/INV200_121626.jpg.
                Scans.Write(Path.Combine(ScanFolder, "new.PNG"), "1234+INV200+9+1+121626+");

                Ui.PumpUntil(() => seen().Any(l => l.EndsWith(":File new.PNG Saved.")));
                Assert.True(File.Exists(StandIn.Stored("1234", "INV200_121626.jpg")));
                Assert.DoesNotContain(seen(), l => l.Contains("notes.txt"));
            }
        }

        [Fact]
        public void Upload_Old_Files_runs_to_the_end_reports_asks_archives_and_deletes()
        {
            // There are five kinds of file: a valid scan, and a scan for store BLOCKED, which
            // StandIn refuses because a file of that name sits in its folder. There is also a page
            // with no barcode, to be answered by hand, a file that is not an image, and a text
            // file.
            var good = Scans.Write(Path.Combine(ScanFolder, "good.jpg"), "1234+INV100+2+1+121526+");
            var refused = Scans.Write(Path.Combine(ScanFolder, "refused.png"), "BLOCKED+INV9+4+1+121526+");
            var blank = Scans.Write(Path.Combine(ScanFolder, "blank.png"), null);
            var broken = Path.Combine(ScanFolder, "broken.png");
            File.WriteAllText(broken, "not an image");
            var notes = Path.Combine(ScanFolder, "notes.txt");
            File.WriteAllText(notes, "not a scan");
            // The good scan is dated 121526, that is 15 Dec 2026, so it archives under 2026/12/15.
            // An older copy is placed there to show the upload overwrites it.
            var archived = Path.Combine(ArchiveFolder, "2026", "12", "15", "INV100.jpg");
            Directory.CreateDirectory(Path.GetDirectoryName(archived));
            File.WriteAllText(archived, "an older copy");
            var goodBytes = File.ReadAllBytes(good);

            using (var form = OpenMainWindow())
            using (Ui.Answer(dialog =>
            {
                // The Visible check answers the dialog only while it is shown, so each timer tick
                // does not save it again.
                if (dialog is SaveInvoice && dialog.Visible)
                {
                    Ui.Find<TextBox>(dialog, "InvoiceNumber").Text = "MAN1";
                    Ui.Find<Button>(dialog, "FormSaveButton").PerformClick();
                }
            }))
            {
                var seen = Ui.Watch(form);
                var button = Ui.Find<Button>(form, "UploadFilesButton");
                button.PerformClick();
                // The button stays disabled for the whole run and is enabled again only when the
                // run ends.
                Assert.False(button.Enabled);

                // The timeout is longer than the default 30 seconds because the run covers several
                // files and a dialog answered by the timer.
                Ui.PumpUntil(() => seen().Any(l => l.Contains(":Total Run took ")), 90);
                Assert.True(button.Enabled);
                Assert.Contains(seen(), l => l.EndsWith(":File good.jpg Saved."));
                Assert.Contains(seen(), l => l.Contains(":File refused.png Failed: Refused: "));
                // A number typed by hand is logged as "File name/number" rather than "Saved.".
                Assert.Contains(seen(), l => l.EndsWith(":File blank.png/MAN1"));
                Assert.Contains(seen(), l => l.Contains(":File broken.png Failed: "));
                Assert.DoesNotContain(seen(), l => l.Contains("notes.txt"));
            }

            Assert.Equal(goodBytes, File.ReadAllBytes(archived));
            // The hand-entered upload is archived under today's date, named by the typed number
            // with the scan's own extension. It is sent to S1, the only store that SettingsTest
            // seeds, with today's date in MMddyy.
            Assert.True(File.Exists(Path.Combine(ArchiveFolder, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), "MAN1.png")));
            Assert.True(File.Exists(StandIn.Stored("S1", "MAN1_" + DateTime.Now.ToString("MMddyy") + ".jpg")));
            // With DeleteOnSuccess seeded True, only the uploaded scans are deleted; refused,
            // broken and non-image files stay.
            Assert.False(File.Exists(good));
            Assert.False(File.Exists(blank));
            Assert.True(File.Exists(refused));
            Assert.True(File.Exists(broken));
            Assert.True(File.Exists(notes));
        }

        [Fact]
        public void The_manual_dialog_sends_invoices_and_checks_and_refuses_what_is_missing()
        {
            // The third store has an empty id, so a save to it is turned down before anything is
            // sent.
            Set("EvreroStores", "Main=S1+Blocked=BLOCKED+NoId=+");
            // A blank 300 by 400 page, taller than wide, used to check how the picture is fitted
            // into the box.
            var path = Scans.Write(Path.Combine(ScanFolder, "tall.png"), null);

            using (var image = Image.FromFile(path))
            using (Ui.Answer(form =>
            {
                // The timer closes any message box so that a warning does not block the test.
                if (form.GetType().Name == "MessageBoxForm")
                    form.Close();
            }))
            {
                SaveInvoice Open(out ComboBox store)
                {
                    // The Uploader is given a null log callback, since only messageBack is checked
                    // here.
                    var dialog = new SaveInvoice(image, new Uploader(path, null));
                    dialog.Show();
                    store = Ui.Find<ComboBox>(dialog, "EvreroIdComboBox");
                    return dialog;
                }

                var invoice = Open(out var stores);
                // Each item is the name, a space and the id, so the empty id leaves a trailing
                // space.
                Assert.Equal(new[] { "Main S1", "Blocked BLOCKED", "NoId " }, stores.Items.Cast<string>());
                var picture = Ui.Find<PictureBox>(invoice, "pictureBox1");
                Assert.True(picture.Image.Height <= picture.Height && picture.Image.Width <= picture.Width);
                // Saving with no invoice number does nothing: messageBack stays null and the
                // dialog stays open.
                Ui.Find<Button>(invoice, "FormSaveButton").PerformClick();
                Assert.Null(invoice.messageBack);
                Ui.Find<TextBox>(invoice, "InvoiceNumber").Text = "INV7";
                Ui.Find<Button>(invoice, "FormSaveButton").PerformClick();
                Assert.Equal(DialogResult.OK, invoice.DialogResult);
                Assert.Equal("File tall.png/INV7", invoice.messageBack);
                // The first store, S1, is selected by default and the date is today's.
                Assert.True(File.Exists(StandIn.Stored("S1", "INV7_" + DateTime.Now.ToString("MMddyy") + ".jpg")));

                var check = Open(out stores);
                // With the check option the customer number is sent instead, and StandIn names the
                // file after it.
                Ui.Find<RadioButton>(check, "CheckRadioButton").Checked = true;
                Ui.Find<TextBox>(check, "CustNoTextBox").Text = "C42";
                Ui.Find<Button>(check, "FormSaveButton").PerformClick();
                Assert.Equal(DialogResult.OK, check.DialogResult);
                Assert.True(File.Exists(StandIn.Stored("S1", "C42_" + DateTime.Now.ToString("MMddyy") + ".jpg")));

                var refused = Open(out stores);
                Ui.Find<TextBox>(refused, "InvoiceNumber").Text = "INV8";
                // Index 2 is the store with the empty id, so nothing is sent and messageBack stays
                // null.
                stores.SelectedIndex = 2;
                Ui.Find<Button>(refused, "FormSaveButton").PerformClick();
                Assert.Null(refused.messageBack);
                // Index 1 is BLOCKED, which reaches the service and comes back with the service's
                // refusal in the message.
                stores.SelectedIndex = 1;
                Ui.Find<Button>(refused, "FormSaveButton").PerformClick();
                Assert.NotEqual(DialogResult.OK, refused.DialogResult);
                Assert.StartsWith("File tall.png Failed: Refused: ", refused.messageBack);

                const string url = "InvoiceUploader_com_epartconnection_srv_Service1";
                var service = Properties.Settings.Default[url];
                Properties.Settings.Default[url] = "http://127.0.0.1:1/Service1.asmx"; // nothing listens there
                try
                {
                    var unreachable = Open(out stores);
                    Ui.Find<TextBox>(unreachable, "InvoiceNumber").Text = "INV9";
                    Ui.Find<Button>(unreachable, "FormSaveButton").PerformClick();
                    Assert.NotEqual(DialogResult.OK, unreachable.DialogResult);
                    Assert.StartsWith("File tall.png Failed: ", unreachable.messageBack);
                }
                finally
                {
                    // Settings.Default is shared by the whole process, so the address must be put
                    // back for the later tests to reach StandIn.
                    Properties.Settings.Default[url] = service;
                }

                var cancel = Open(out stores);
                Ui.Find<Button>(cancel, "FormCancelButton").PerformClick();
                // Cancel still leaves a message, which the caller can log.
                Assert.Equal("File tall.png Canceled.", cancel.messageBack);
            }
        }

        [Fact]
        public void The_status_log_puts_the_newest_line_first_with_its_time_cuts_to_3072_and_clears()
        {
            // These are ten names of 150 x's, a single digit and ".png". Each blank page has no
            // barcode, so every one is deferred, and the long names fill the log quickly.
            var names = Enumerable.Range(0, 10).Select(i => new string('x', 150) + i + ".png").ToList();
            foreach (var name in names)
                Scans.Write(Path.Combine(ScanFolder, name), null);

            using (var form = OpenMainWindow())
            {
                var seen = Ui.Watch(form);
                Ui.Find<Button>(form, "UploadFilesButton").PerformClick();
                // Watch keeps every line it has seen, so all ten deferred lines are counted even
                // after the log cuts older text.
                Ui.PumpUntil(() => seen().Count(l => l.EndsWith("(deferred).")) == names.Count);

                var log = Ui.Find<TextBox>(form, "TextBox1");
                // The log is held at exactly 3072 characters, and the anchored pattern shows the
                // newest line, with its time, comes first.
                Assert.Equal(3072, log.Text.Length);
                Assert.Matches(@"^\d{1,2}:\d{2}.* :File x+\d\.png needs check/invoice/etc number \(deferred\)\.\r\n", log.Text);

                Ui.Find<Button>(form, "ClearLogButton").PerformClick();
                Assert.Equal("", log.Text);
            }
        }
    }
}
