/*
 * A fixed-size dialog for editing four settings: the scanned-image folder, archive folder, folder
 * monitoring and delete-on-success. Load copies them from a new Settings into the controls. OK
 * writes the control values into a new Settings and hides the form, while Cancel only hides it.
 * The two path boxes are disabled, so only the folder browser can change them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InvoiceUploader
{
    public class Setup : Form
    {
        #region Fields

        private FolderBrowserDialog folderBrowserDialog1;
        private TextBox archivePath;
        private CheckBox MonitorCheckBox;
        private CheckBox DelOnSuc;
        private Button EvreroIdStuff;
        private Button FormCancelButton;
        private Button FormOkButton;
        private TextBox imagePath;
        private Label label2;
        private Label label3;
        private Label label4;
        private Button ResetArchiveButton;
        private Button ResetImagePathButton;
        /// <summary>
        /// Disposed by Dispose when disposing is true and it has been created.
        /// </summary>
        private Container components = null;

        #endregion Fields

        #region Constructors

        public Setup()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Opens the store-id editor modally. This form waits until that editor closes.
        /// </summary>
        private void EvreroIdStuff_Click(object sender, EventArgs e)
        {

            EvreroIds epartids = new EvreroIds();
            epartids.ShowDialog();
        }

        private void FormCancelButton_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Copies the values before hiding, so they are taken while the controls still hold the
        /// user's edits.
        /// </summary>
        private void FormOkButton_Click(object sender, EventArgs e)
        {
            this.Save();
            this.Hide();
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Setup));
            FormOkButton = new Button();
            FormCancelButton = new Button();
            label2 = new Label();
            folderBrowserDialog1 = new FolderBrowserDialog();
            ResetImagePathButton = new Button();
            label3 = new Label();
            EvreroIdStuff = new Button();
            MonitorCheckBox = new CheckBox();
            label4 = new Label();
            ResetArchiveButton = new Button();
            archivePath = new TextBox();
            DelOnSuc = new CheckBox();
            imagePath = new TextBox();
            SuspendLayout();
            FormOkButton.DialogResult = DialogResult.OK;
            FormOkButton.Location = new Point(200, 221);
            FormOkButton.Name = "FormOkButton";
            FormOkButton.Size = new Size(75, 23);
            FormOkButton.TabIndex = 11;
            FormOkButton.Text = "OK";
            FormOkButton.Click += new EventHandler(FormOkButton_Click);
            FormCancelButton.DialogResult = DialogResult.Cancel;
            FormCancelButton.Location = new Point(290, 221);
            FormCancelButton.Name = "FormCancelButton";
            FormCancelButton.Size = new Size(75, 23);
            FormCancelButton.TabIndex = 12;
            FormCancelButton.Text = "Cancel";
            FormCancelButton.Click += new EventHandler(FormCancelButton_Click);
            label2.Location = new Point(8, 52);
            label2.Name = "label2";
            label2.Size = new Size(120, 23);
            label2.TabIndex = 1;
            label2.Text = "Scanned image folder:";
            folderBrowserDialog1.ShowNewFolderButton = false;
            ResetImagePathButton.Location = new Point(466, 46);
            ResetImagePathButton.Name = "ResetImagePathButton";
            ResetImagePathButton.Size = new Size(121, 24);
            ResetImagePathButton.TabIndex = 3;
            ResetImagePathButton.Text = "Reset Path";
            ResetImagePathButton.Click += new EventHandler(ResetImagePathButton_Click);
            label3.Font = new Font("Microsoft Sans Serif", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            label3.Location = new Point(12, 9);
            label3.Name = "label3";
            label3.Size = new Size(448, 40);
            label3.TabIndex = 0;
            label3.Text = "All files successfully uploaded  will be deleted.  Don't set path to the scanned images to a folder that contains any important data!";
            EvreroIdStuff.Location = new Point(464, 140);
            EvreroIdStuff.Name = "EvreroIdStuff";
            EvreroIdStuff.Size = new Size(121, 24);
            EvreroIdStuff.TabIndex = 9;
            EvreroIdStuff.Text = "Configure Evrero Ids";
            EvreroIdStuff.UseVisualStyleBackColor = true;
            EvreroIdStuff.Click += new EventHandler(EvreroIdStuff_Click);
            MonitorCheckBox.AutoSize = true;
            MonitorCheckBox.Checked = true;
            MonitorCheckBox.CheckState = CheckState.Checked;
            MonitorCheckBox.Location = new Point(326, 75);
            MonitorCheckBox.Name = "MonitorCheckBox";
            MonitorCheckBox.Size = new Size(61, 17);
            MonitorCheckBox.TabIndex = 5;
            MonitorCheckBox.Text = "Monitor";
            MonitorCheckBox.UseVisualStyleBackColor = true;
            label4.AutoSize = true;
            label4.Location = new Point(44, 105);
            label4.Name = "label4";
            label4.Size = new Size(75, 13);
            label4.TabIndex = 6;
            label4.Text = "Archive folder:";
            ResetArchiveButton.Location = new Point(466, 95);
            ResetArchiveButton.Name = "ResetArchiveButton";
            ResetArchiveButton.Size = new Size(121, 24);
            ResetArchiveButton.TabIndex = 8;
            ResetArchiveButton.Text = "Reset Path";
            ResetArchiveButton.Click += new EventHandler(ResetArchiveButton_Click);
            archivePath.Enabled = false;
            archivePath.Location = new Point(124, 98);
            archivePath.Name = "archivePath";
            archivePath.Size = new Size(336, 20);
            archivePath.TabIndex = 7;
            DelOnSuc.AutoSize = true;
            DelOnSuc.Location = new Point(124, 75);
            DelOnSuc.Name = "DelOnSuc";
            DelOnSuc.Size = new Size(140, 17);
            DelOnSuc.TabIndex = 4;
            DelOnSuc.Text = "Delete Files on Success";
            DelOnSuc.UseVisualStyleBackColor = true;
            imagePath.Enabled = false;
            imagePath.Location = new Point(124, 49);
            imagePath.Name = "imagePath";
            imagePath.Size = new Size(336, 20);
            imagePath.TabIndex = 2;
            AcceptButton = FormOkButton;
            AutoScaleBaseSize = new Size(5, 13);
            ClientSize = new Size(597, 256);
            Controls.Add(ResetArchiveButton);
            Controls.Add(label4);
            Controls.Add(archivePath);
            Controls.Add(DelOnSuc);
            Controls.Add(MonitorCheckBox);
            Controls.Add(EvreroIdStuff);
            Controls.Add(label3);
            Controls.Add(ResetImagePathButton);
            Controls.Add(imagePath);
            Controls.Add(label2);
            Controls.Add(FormCancelButton);
            Controls.Add(FormOkButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Setup";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "Setup";
            Load += new EventHandler(this.Setup_Load);
            ResumeLayout(false);
            PerformLayout();
        }

        private void ResetArchiveButton_Click(object sender, EventArgs e)
        {
            // One dialog instance serves both reset buttons, so its SelectedPath carries over from
            // the last pick. Any result other than Cancel takes that path.
            if (this.folderBrowserDialog1.ShowDialog() != DialogResult.Cancel)
            {
                this.archivePath.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }

        private void ResetImagePathButton_Click(object sender, EventArgs e)
        {
            if (this.folderBrowserDialog1.ShowDialog() != DialogResult.Cancel)
            {
                this.imagePath.Text = this.folderBrowserDialog1.SelectedPath;
            }
        }

        private void Save()
        {
            Settings st = new Settings();
            st.Path = this.imagePath.Text;
            st.ArchivePath = this.archivePath.Text;
            st.MonitorFolder = this.MonitorCheckBox.Checked;
            st.DeleteOnSuccess = this.DelOnSuc.Checked;

        }

        /// <summary>
        /// Overrides the designer's default of Monitor checked with the value stored in Settings.
        /// </summary>
        private void Setup_Load(object sender, EventArgs e)
        {
            Settings st = new Settings();
            this.imagePath.Text = st.Path;
            this.archivePath.Text = st.ArchivePath;
            this.MonitorCheckBox.Checked = st.MonitorFolder;
            this.DelOnSuc.Checked = st.DeleteOnSuccess;
        }

        #endregion Methods
    }
}
