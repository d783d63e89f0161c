/*
 * Watches a folder for new image files and uploads each one on a pool of three background worker
 * threads, keeping its settings in the current user's registry. A file reaches the queue in one of
 * two ways: a FileSystemWatcher Created event, which is marshalled to the UI thread, or the Upload
 * Old Files button. Either way AddFilesToQueue enqueues an Uploader under monitor_lock and pulses
 * the waiting Consumer threads. Each worker dequeues an item, calls Upload with the completed
 * queue, and puts it on the error queue if Upload returns false. Every added file restarts a 30
 * second timer. Its tick only acts once no file is queued and no worker is busy: it resolves the
 * errors, some through a manual save dialog, then archives or deletes the completed files and logs
 * the run time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace InvoiceUploader
{
    /// <summary>
    /// Tracks how many workers are inside Upload right now. One instance is shared by every
    /// Consumer, and doneTimer_Tick reads count directly to decide whether the run has finished.
    /// </summary>
    public class ConsumerCount
    {
        public int count;
        public ConsumerCount()
        {
            count = 0;
        }

        internal void Add()
        {
            lock (this)
            {
                count++;
            }
        }

        internal void Subtract()
        {
            lock (this)
            {
                count--;
            }
        }
    }

    /// <summary>
    /// One worker per thread. It holds references to the queues that Form1 owns, so items it moves
    /// are seen by the UI-side timer.
    /// </summary>
    internal class Consumer
    {
        private readonly object _lock;
        private readonly Queue<Uploader> completedQueue;
        private readonly ConsumerCount consumerCount;
        private readonly Queue<Uploader> errorQueue;
        private readonly Queue<Uploader> inQueue;

        public Consumer(Queue<Uploader> inQueue, Queue<Uploader> errorQueue, Queue<Uploader> completedQueue, ConsumerCount consumerCount, object monitor_lock)
        {
            this.inQueue = inQueue;
            this.errorQueue = errorQueue;
            // This must be the same object that AddFilesToQueue locks and pulses, or Monitor.Wait
            // here never wakes.
            _lock = monitor_lock;
            this.completedQueue = completedQueue;
            this.consumerCount = consumerCount;
        }

        public void ThreadRun()
        {
            while (true)
            {
                Uploader u;
                lock (_lock)
                {
                    // This is a loop rather than a single check because PulseAll wakes all three
                    // workers for one file. Say one file arrives: all three wake, the first
                    // dequeues it, and the other two see Count 0 and wait again.
                    while (inQueue.Count == 0)
                    {
                        Monitor.Wait(_lock);
                    }
                    // The busy count goes up while the lock is still held and before the dequeue.
                    // The item therefore passes from the queue to the count with no moment where
                    // the queue is empty and the count is zero.
                    consumerCount.Add();

                    u = inQueue.Dequeue();
                }

                // Upload runs outside the lock so the other workers can take files at the same
                // time. A false result sends the uploader to the error queue for the timer tick to
                // resolve.
                if (!(u.Upload(completedQueue))) // failure
                {
                    // The error queue is locked on itself, the same lock doneTimer_Tick takes when
                    // draining it.
                    lock (errorQueue)
                    {
                        errorQueue.Enqueue(u);
                    }
                }

                // The count drops only after a failure is already on the error queue, so a tick
                // that sees zero busy workers also sees that failure.
                consumerCount.Subtract();
            }
            /* no halting condition - program terminates
             * abruptly when main function ends
             */
        }
    }

    /// <summary>
    ///     Form for editing the store names and their Evrero ids.
    /// </summary>
    public class EvreroIds : System.Windows.Forms.Form
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Every property read or write on this object goes straight to the registry.
        /// </summary>
        private readonly Settings settings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button FormSaveButton;
        private System.Windows.Forms.Button FormCancelButton;
        private System.Windows.Forms.DataGridView dataGridView1;

        /// <summary>
        /// InitializeComponent has to come first, because LoadData binds the table to
        /// dataGridView1, which it creates.
        /// </summary>
        public EvreroIds()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            settings = new Settings();
            LoadData();
        }

        /// <summary>
        /// The form is hidden rather than closed, so this same instance and its grid can be shown
        /// again.
        /// </summary>
        private void FormCancelButton_Click(object sender, System.EventArgs e)
        {
            Hide();
        }

        /// <summary>
        /// Builds the store list from the grid and replaces the whole saved list with it, so rows
        /// deleted in the grid drop out of the registry.
        /// </summary>
        private void FormSaveButton_Click(object sender, System.EventArgs e)
        {
            var es = new List<EvreroStore>();
            foreach (System.Windows.Forms.DataGridViewRow row in dataGridView1.Rows)
            {
                try
                {
                    // A row with an empty cell is skipped: the grid's blank new-entry row throws
                    // here and is caught by the empty catch, and a cell left empty in a filled row
                    // holds DBNull, which reads as "".
                    var name = row.Cells[0].Value.ToString();
                    var id = row.Cells[1].Value.ToString();
                    if (name.Length > 0 && id.Length > 0)
                        es.Add(new EvreroStore(name, id));
                }
                catch
                {
                }
            }

            // Saving strips spaces from both values. A row with "Main St" and "12 3" is stored as
            // "MainSt=123+".
            settings.EvreroStores = es.ToArray();
            Hide();
        }

        private void LoadData()
        {
            // Column 0 holds the name and column 1 the id. FormSaveButton_Click reads the cells by
            // these indexes, so the order matters.
            var dt = new System.Data.DataTable();
            dt.Columns.Add("Store Name");
            dt.Columns.Add("Evrero Id");

            foreach (var store in settings.EvreroStores)
            {
                dt.Rows.Add(new object[] { store.StoreName, store.EvreroId });
            }

            dataGridView1.DataSource = dt;
            foreach (System.Windows.Forms.DataGridViewColumn col in dataGridView1.Columns)
            {
                col.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            }
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a one-column, three-row table: the instructions, the grid, then the buttons.
        /// Save and Cancel also serve as AcceptButton and CancelButton, so Enter and Escape run
        /// their click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            label1 = new System.Windows.Forms.Label();
            flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            FormSaveButton = new System.Windows.Forms.Button();
            FormCancelButton = new System.Windows.Forms.Button();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            tableLayoutPanel1.SuspendLayout();
            flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(label1, 0, 0);
            tableLayoutPanel1.Controls.Add(flowLayoutPanel1, 0, 2);
            tableLayoutPanel1.Controls.Add(dataGridView1, 0, 1);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(292, 266);
            tableLayoutPanel1.TabIndex = 0;
            //
            // label1
            //
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(283, 26);
            label1.TabIndex = 0;
            label1.Text = "Add each store you are going to be scanning for from your \r\nlocation in to the ta" + "ble and click save";
            //
            // flowLayoutPanel1
            //
            flowLayoutPanel1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            flowLayoutPanel1.AutoSize = true;
            flowLayoutPanel1.Controls.Add(FormSaveButton);
            flowLayoutPanel1.Controls.Add(FormCancelButton);
            flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanel1.Location = new System.Drawing.Point(127, 234);
            flowLayoutPanel1.Name = "flowLayoutPanel1";
            flowLayoutPanel1.Size = new System.Drawing.Size(162, 29);
            flowLayoutPanel1.TabIndex = 1;
            //
            // FormSaveButton
            //
            FormSaveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            FormSaveButton.Location = new System.Drawing.Point(84, 3);
            FormSaveButton.Name = "FormSaveButton";
            FormSaveButton.Size = new System.Drawing.Size(75, 23);
            FormSaveButton.TabIndex = 0;
            FormSaveButton.Text = "Save";
            FormSaveButton.UseVisualStyleBackColor = true;
            FormSaveButton.Click += new System.EventHandler(FormSaveButton_Click);
            //
            // FormCancelButton
            //
            FormCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            FormCancelButton.Location = new System.Drawing.Point(3, 3);
            FormCancelButton.Name = "FormCancelButton";
            FormCancelButton.Size = new System.Drawing.Size(75, 23);
            FormCancelButton.TabIndex = 1;
            FormCancelButton.Text = "Cancel";
            FormCancelButton.UseVisualStyleBackColor = true;
            FormCancelButton.Click += new System.EventHandler(FormCancelButton_Click);
            //
            // dataGridView1
            //
            dataGridView1.AllowUserToOrderColumns = true;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView1.Location = new System.Drawing.Point(3, 29);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.Size = new System.Drawing.Size(286, 150);
            dataGridView1.TabIndex = 2;
            //
            // EvreroIds
            //
            AcceptButton = FormSaveButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = FormCancelButton;
            ClientSize = new System.Drawing.Size(292, 266);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "EvreroIds";
            Text = "Evrero Setup";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ResumeLayout(false);
        }
    }

    /// <summary>
    ///     Main window: watches the folder and uploads the invoice images.
    /// </summary>
    public class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// This is read from the registry each time, so a change made in the Setup dialog applies
        /// to the next file or tick.
        /// </summary>
        private readonly Settings ApplicationSettings;
        /// <summary>
        /// This is the quiet period. Each new file restarts the timer, so a tick comes only 30
        /// seconds after the last file was added.
        /// </summary>
        private readonly int milliSecondsToWait = 30000;
        private readonly Setup setup = new Setup();
        private readonly int threadCount = 3;
        private System.Windows.Forms.Button ClearLogButton;

        /// <summary>
        /// Filled by the workers through Upload and by SaveImageAsDialog, and drained by the timer
        /// tick. It is locked on itself.
        /// </summary>
        private Queue<Uploader> completedFilesQueue;
        private ConsumerCount consumerCount;
        private Queue<Uploader> currentErrorsQueue;
        private System.Windows.Forms.Label CurrentStatus;
        private System.Windows.Forms.Timer doneTimer;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Guards newFilesQueue between AddFilesToQueue and the Consumer threads, which wait and
        /// pulse on it.
        /// </summary>
        private object monitor_lock;
        private Queue<Uploader> newFilesQueue;
        private System.Windows.Forms.Button SetupButton;
        private System.Windows.Forms.TextBox TextBox1;
        /// <summary>
        /// The value new DateTime(0) marks that no run is in progress. The first file added sets
        /// it, and the end of a tick resets it.
        /// </summary>
        private DateTime runStartTime;
        private System.Windows.Forms.Button UploadFilesButton;
        private System.IO.FileSystemWatcher watchFolder;

        public Form1()
        {
            InitializeComponent();
            ApplicationSettings = new Settings();
        }

        /// <summary>
        ///     The main entry point for the application.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // The barcode library's license is loaded from an embedded resource before the form
            // starts.
            var lic = new Aspose.BarCode.License();
            lic.SetLicense(new MemoryStream(InvoiceUploader.Properties.Resources.Aspose_BarCode));

            Application.Run(new Form1());
        }

        protected override void Dispose(bool disposing)
        {
            newFilesQueue = null;
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true only when the file opens with FileShare.None and is not empty. Any
        /// exception, including a missing file or one still held by its writer, gives false.
        /// </summary>
        private static bool IsFileReady(string sFilename)
        {
            // If the file can be opened for exclusive access it means that the file
            // is no longer locked by another process.
            try
            {
                using (FileStream inputStream = File.Open(sFilename, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    if (inputStream.Length > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Handed to each Uploader so that worker threads can log. Invoke runs Log on the UI thread
        /// and blocks the worker until it returns.
        /// </summary>
        private void _Log(string s)
        {
            Invoke(new logDelegate(Log), new object[] { s });
        }

        /// <summary>
        /// Runs on the UI thread, either through Invoke from FileChange or directly from the button
        /// handler, because it touches the timer and the controls.
        /// </summary>
        private void AddFilesToQueue(string path)
        {
            string[] extensions = new[] { ".jpg", ".gif", ".tif", ".tiff", ".bmp", ".png" };

            foreach (string ext in extensions)
            {
                // The comparison ignores case: "scan.JPG" gives ".JPG", which matches ".jpg". An
                // extension not in the list, such as ".jpeg", is skipped silently.
                if (Path.GetExtension(path).ToUpper() == ext.ToUpper())
                {
                    // Turning the timer off and on again restarts its countdown at the full 30
                    // seconds.
                    doneTimer.Enabled = false;
                    doneTimer.Interval = milliSecondsToWait;
                    doneTimer.Enabled = true;

                    string filename = Path.GetFileName(path);
                    lock (monitor_lock)
                    {
                        if (runStartTime == new DateTime(0))
                            runStartTime = DateTime.Now;

                        Status("Added:" + filename);

                        Log("adding " + filename);
                        var upldr = new Uploader(path, _Log);
                        newFilesQueue.Enqueue(upldr);
                        // PulseAll wakes every waiting worker, and the while loop in ThreadRun
                        // sends the ones that lost the race back to waiting.
                        Monitor.PulseAll(monitor_lock);
                    }
                }
            }
        }

        private void ClearLogButton_Click(object sender, EventArgs e)
        {
            TextBox1.Text = "";
        }

        private void doneTimer_Tick(object sender, EventArgs e)
        {
            var done = false;
            // The timer is stopped first because the modal dialogs below pump messages, and a
            // running Windows Forms timer could fire this handler again inside them.
            doneTimer.Stop();

            lock (newFilesQueue)
            {
                // While work is still queued or running, the handler re-arms and waits another
                // interval without touching the errors or the archive.
                if ((newFilesQueue.Count > 0) || (consumerCount.count > 0))
                {
                    // do not disable the timer - if still need to wait
                    doneTimer.Enabled = true;
                    return;
                }
                done = true;
                UploadFilesButton.Enabled = true;
            }

            if (done)
            {
                lock (currentErrorsQueue)
                {
                    while (currentErrorsQueue.Count > 0)
                    {
                        Uploader upldr = currentErrorsQueue.Dequeue();

                        // A null result sends the file to the manual save dialog. Any other result
                        // is logged as it is.
                        string message = upldr.ReuploadOrReport();

                        if (message == null)
                        {
                            Status("Looking at " + upldr.FileName);

                            Image img;
                            try
                            {
                                img = Image.FromFile(upldr.Path);
                            }
                            catch (Exception ex)
                            {
                                // A file that is not a readable image is reported, and the rest
                                // of the run goes on.
                                Log("File " + upldr.FileName + " Failed: " + ex.Message);
                                continue;
                            }

                            // On OK the dialog puts the uploader on the completed queue, so the
                            // archiving step later in this same tick picks it up.
                            Log(SaveImageAsDialog(img, upldr));

                            // Image.FromFile keeps the file open until the image is disposed.
                            // Disposing it here frees the file before archiving copies or deletes
                            // it.
                            img.Dispose();
                        }
                        else
                        {
                            Log(message);
                        }
                    }
                }

                // Restarts the countdown after the dialogs. The last statement of the tick decides
                // whether the timer stays on.
                doneTimer.Start();
            }

            //do archiving for files that worked
            lock (completedFilesQueue)
            {
                while (completedFilesQueue.Count > 0)
                {
                    Uploader upldr = completedFilesQueue.Dequeue();
                    // An empty archive path skips the copy. Deletion is governed separately by
                    // DeleteOnSuccess.
                    if (!String.IsNullOrEmpty(ApplicationSettings.ArchivePath))
                    {
                        // Invoice "1234" with a ".tif" source goes to
                        // ArchivePath\<year>\<MM>\<dd>\1234.tif, and any missing folders are
                        // created.
                        var saveFile = GetImagePath(upldr.Date, upldr.InvoiceNumber, Path.GetExtension(upldr.Path));
                        // File.Copy without its overwrite flag throws if the target exists, so an
                        // earlier copy of the same invoice is removed first.
                        if (File.Exists(saveFile))
                            File.Delete(saveFile);
                        File.Copy(upldr.Path, saveFile);
                    }

                    if (ApplicationSettings.DeleteOnSuccess)
                    {
                        try
                        {
                            // A failed delete is ignored, and the source file stays in the watched
                            // folder.
                            File.Delete(upldr.Path);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            var elapsedTime = new TimeSpan(System.DateTime.Now.Ticks - runStartTime.Ticks);
            // The "#.##" format gives at most two decimals: a 90 second run logs "1.5 minutes".
            var msg = $"Total Run took {elapsedTime.TotalMinutes:#.##} minutes";
            Log(msg);
            Status(msg);
            // Resetting the start time lets the next added file begin a new run.
            runStartTime = new DateTime(0);
            //
            // keep timing while there are errors left or uploads still running
            //
            lock (currentErrorsQueue)
            {
                // The timer keeps running only while failures remain or a worker is still busy.
                doneTimer.Enabled = (currentErrorsQueue.Count > 0) || (consumerCount.count > 0);
            }
        }

        /// <summary>
        /// Runs on a watcher thread. It polls up to 60 times with a short sleep between tries while
        /// the writer finishes. The file is queued whether or not it became ready.
        /// </summary>
        private void FileChange(object sender, FileSystemEventArgs e)
        {
            int tries = 0;
            while (tries < 60)
            {
                if (IsFileReady(e.FullPath))
                {
                    break;
                }
                System.Threading.Thread.Sleep(1);
                tries++;
            }

            // The logDelegate type is reused here because AddFilesToQueue has the same shape: one
            // string in, nothing out.
            Invoke(new logDelegate(AddFilesToQueue), new object[] { e.FullPath });
        }

        /// <summary>
        /// The queues, counter and lock are created before the workers start, because every
        /// Consumer is given these same instances.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(assembly.Location);
            var applicationVersion = fileVersionInfo.FileVersion;

            newFilesQueue = new Queue<Uploader>();
            currentErrorsQueue = new Queue<Uploader>();
            completedFilesQueue = new Queue<Uploader>();

            consumerCount = new ConsumerCount();
            monitor_lock = new object();
            doneTimer.Enabled = false;
            runStartTime = new DateTime(0);

            Status("Starting up...");

            List<System.Threading.Thread> threads = new List<System.Threading.Thread>();
            for (int i = 0; i < threadCount; i++)
            {
                var consumer = new Consumer(
                    newFilesQueue,
                    currentErrorsQueue,
                    completedFilesQueue,
                    consumerCount,
                    monitor_lock
                );

                // Background threads do not keep the process alive, so the endless ThreadRun loops
                // end when the form closes.
                var thread = new System.Threading.Thread(consumer.ThreadRun)
                {
                    IsBackground = true
                };
                threads.Add(thread);
            }
            foreach (var t in threads)
                t.Start();

            System.Threading.Thread.Sleep(500);
            // initialize the file system watcher
            if (Directory.Exists(ApplicationSettings.Path) && ApplicationSettings.MonitorFolder)
            {
                watchFolder = new FileSystemWatcher(ApplicationSettings.Path);
                watchFolder.Created += FileChange;
                watchFolder.EnableRaisingEvents = true;
            }

            Text = "Invoice Uploader: v" + applicationVersion;
            CurrentStatus.Text = "";
        }

        /// <summary>
        /// Builds an archive path by adding year, month and day folders under ArchivePath, creating
        /// each level as needed.
        /// </summary>
        private string GetImagePath(DateTime date, string invoice, string extension)
        {
            // Month and day are zero-padded to two digits; the year is not padded.
            string[] paths = new[] { date.Year.ToString(), $"{date:MM}", $"{date:dd}" };
            var imagepath = ApplicationSettings.ArchivePath;
            foreach (string p in paths)
            {
                imagepath += Path.DirectorySeparatorChar + p;
                if (!Directory.Exists(imagepath))
                {
                    Directory.CreateDirectory(imagepath);
                }
            }
            return (imagepath + Path.DirectorySeparatorChar + invoice + extension);
        }

        /// <summary>
        /// Designer layout. Setting MinimumSize equal to MaximumSize fixes the window size, and the
        /// timer is added to components so it is disposed with the form.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            TextBox1 = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            SetupButton = new System.Windows.Forms.Button();
            ClearLogButton = new System.Windows.Forms.Button();
            UploadFilesButton = new System.Windows.Forms.Button();
            CurrentStatus = new System.Windows.Forms.Label();
            doneTimer = new System.Windows.Forms.Timer(components);
            SuspendLayout();
            //
            // TextBox1
            //
            TextBox1.BackColor = System.Drawing.Color.White;
            TextBox1.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            TextBox1.Location = new System.Drawing.Point(8, 24);
            TextBox1.Multiline = true;
            TextBox1.Name = "TextBox1";
            TextBox1.ReadOnly = true;
            TextBox1.Size = new System.Drawing.Size(342, 169);
            TextBox1.TabIndex = 0;
            //
            // label1
            //
            label1.Location = new System.Drawing.Point(8, 8);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(192, 16);
            label1.TabIndex = 1;
            label1.Text = "Status Log:";
            //
            // SetupButton
            //
            SetupButton.Location = new System.Drawing.Point(275, 231);
            SetupButton.Name = "SetupButton";
            SetupButton.Size = new System.Drawing.Size(75, 23);
            SetupButton.TabIndex = 2;
            SetupButton.Text = "Setup";
            SetupButton.Click += new EventHandler(SetupButton_Click);
            //
            // ClearLogButton
            //
            ClearLogButton.Location = new System.Drawing.Point(8, 231);
            ClearLogButton.Name = "ClearLogButton";
            ClearLogButton.Size = new System.Drawing.Size(75, 23);
            ClearLogButton.TabIndex = 3;
            ClearLogButton.Text = "Clear Log";
            ClearLogButton.UseVisualStyleBackColor = true;
            ClearLogButton.Click += new EventHandler(ClearLogButton_Click);
            //
            // UploadFilesButton
            //
            UploadFilesButton.Location = new System.Drawing.Point(132, 231);
            UploadFilesButton.Name = "UploadFilesButton";
            UploadFilesButton.Size = new System.Drawing.Size(97, 23);
            UploadFilesButton.TabIndex = 4;
            UploadFilesButton.Text = "Upload Old Files";
            UploadFilesButton.UseVisualStyleBackColor = true;
            UploadFilesButton.Click += new EventHandler(UploadFilesButton_Click);
            //
            // CurrentStatus
            //
            CurrentStatus.AutoSize = true;
            CurrentStatus.Location = new System.Drawing.Point(12, 206);
            CurrentStatus.Name = "CurrentStatus";
            CurrentStatus.Size = new System.Drawing.Size(0, 13);
            CurrentStatus.TabIndex = 5;
            //
            // doneTimer
            //
            doneTimer.Tick += new EventHandler(doneTimer_Tick);
            //
            // Form1
            //
            AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            ClientSize = new System.Drawing.Size(354, 261);
            Controls.Add(CurrentStatus);
            Controls.Add(UploadFilesButton);
            Controls.Add(ClearLogButton);
            Controls.Add(SetupButton);
            Controls.Add(label1);
            Controls.Add(TextBox1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MaximumSize = new System.Drawing.Size(370, 300);
            MinimumSize = new System.Drawing.Size(370, 300);
            Name = "Form1";
            Text = "Invoice Uploader";
            Load += new EventHandler(Form1_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Must run on the UI thread. New lines are prepended, and the text is then cut to 3072
        /// characters, so the oldest lines fall off the end. Refresh repaints right away, even
        /// while a tick is still busy in its loop.
        /// </summary>
        private void Log(string msg)
        {
            const int MAX_LOG_LENGTH = 3072;
            TextBox1.Text = DateTime.Now.ToShortTimeString() + " :" + msg + "\r\n" + TextBox1.Text;
            if (TextBox1.Text.Length > MAX_LOG_LENGTH)
            {
                TextBox1.Text = TextBox1.Text.Substring(0, MAX_LOG_LENGTH);
            }
            TextBox1.Refresh();
        }

        /// <summary>
        /// Shows the save dialog for a file that failed. The dialog's message is returned whatever
        /// the result, and only OK marks the file as completed.
        /// </summary>
        private string SaveImageAsDialog(Image img, Uploader upldr)
        {
            using (var savedlg = new SaveInvoice(img, upldr))
            {
                savedlg.ShowDialog();
                if (savedlg.DialogResult == DialogResult.OK)
                {
                    lock (completedFilesQueue)
                    {
                        completedFilesQueue.Enqueue(upldr);
                    }
                }
                return savedlg.messageBack;
            }
        }

        private void SetupButton_Click(object sender, EventArgs e)
        {
            // The same Setup instance is shown each time the button is clicked.
            setup.ShowDialog();
        }

        private void Status(string s)
        {
            CurrentStatus.Text = s;
        }

        private void UploadFilesButton_Click(object sender, EventArgs e)
        {
            // The button stays disabled until a timer tick finds no queued files and no busy
            // workers. With no image queued and no run going, no tick is due, so it comes back
            // at once.
            UploadFilesButton.Enabled = false;
            if (Directory.Exists(ApplicationSettings.Path))
            {
                foreach (string file in Directory.GetFiles(ApplicationSettings.Path))
                {
                    AddFilesToQueue(file);
                }
            }
            UploadFilesButton.Enabled = !doneTimer.Enabled;
        }
    }

    /// <summary>
    /// A store name paired with its id, stored in the registry as "name=id".
    /// </summary>
    internal class EvreroStore
    {
        public EvreroStore(string name, string id)
        {
            StoreName = name;
            EvreroId = id;
        }

        public string EvreroId { get; set; }
        public string StoreName { get; set; }
    }

    /// <summary>
    /// Reads and writes string values under HKEY_CURRENT_USER\SOFTWARE\Invoice Uploader.
    /// CreateSubKey opens the key, creating it if it is missing, so even a read creates it.
    /// </summary>
    internal class Reg
    {
        private const string appKey = "SOFTWARE\\Invoice Uploader";

        /// <summary>
        /// Returns the default when the key cannot be opened or the value is absent.
        /// </summary>
        public static string get(string item, string defaultValue)
        {
            using (var regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(appKey))
            {
                if (regKey != null)
                {
                    var res = (string)regKey.GetValue(item);
                    if (res != null)
                        return res;
                }
            }
            return defaultValue;
        }

        public static void set(string item, string value)
        {
            using (var regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(appKey))
                regKey.SetValue(item, value);
        }
    }

    /// <summary>
    /// No value is cached: each getter reads the registry again, so a change made through any
    /// Settings instance shows up in all of them.
    /// </summary>
    internal class Settings
    {
        private const string archivePath = "ArchivePath";
        private const string deleteOnSuccess = "DeleteOnSuccess";
        private const string directoryPath = "Path";
        private const string monitor = "Monitor";
        private const string storeKey = "EvreroStores";

        public string ArchivePath
        {
            get
            {
                return Reg.get(archivePath, "");
            }

            set
            {
                Reg.set(archivePath, value);
            }
        }

        public bool DeleteOnSuccess
        {
            get
            {
                // Booleans are stored as "True" or "False". A missing value defaults to true, and
                // any other text reads as false.
                return Reg.get(deleteOnSuccess, "True") == "True";
            }
            set
            {
                Reg.set(deleteOnSuccess, value ? "True" : "False");
            }
        }

        public EvreroStore[] EvreroStores
        {
            get
            {
                // Stores are packed into one string as "name=id+name=id+".
                return StoresFromString(Reg.get(storeKey, ""));
            }
            set
            {
                Reg.set(storeKey, StringFromStore(value));
            }
        }

        public bool MonitorFolder
        {
            get
            {
                return Reg.get(monitor, "True") == "True";
            }
            set
            {
                Reg.set(monitor, value ? "True" : "False");
            }
        }

        public string Path
        {
            get
            {
                return Reg.get(directoryPath, "");
            }

            set
            {
                Reg.set(directoryPath, value);
            }
        }

        /// <summary>
        /// Parses "A=1+B=2+" into the pairs A/1 and B/2. The empty piece after the trailing '+' has
        /// no '=' and is skipped, and anything after a second '=' in a piece is dropped.
        /// </summary>
        private EvreroStore[] StoresFromString(string data)
        {
            var res = new List<EvreroStore>();
            if (data == "") //empty string return empty array
                return res.ToArray();

            var strs = data.Split('+');
            foreach (var str in strs)
            {
                var parts = str.Split('=');
                if (parts.Length > 1)
                {
                    res.Add(new EvreroStore(parts[0], parts[1]));
                }
            }
            return res.ToArray();
        }

        private string StringFromStore(EvreroStore[] strs)
        {
            var res = new System.Text.StringBuilder();
            foreach (EvreroStore str in strs)
            {
                // Every entry, including the last, ends with '+', and StoresFromString ignores the
                // empty piece this leaves.
                res.Append($"{str.StoreName.Replace(" ", "")}={str.EvreroId.Replace(" ", "")}+");
            }
            return res.ToString();
        }
    }
}
