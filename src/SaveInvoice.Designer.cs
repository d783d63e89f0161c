using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace InvoiceUploader
{
	partial class SaveInvoice
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		///     true if managed resources should be disposed; otherwise, false.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SaveInvoice));
			this.InvoiceNumber = new TextBox();
			this.pictureBox1 = new PictureBox();
			this.label2 = new Label();
			this.EvreroIdComboBox = new ComboBox();
			this.label3 = new Label();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.saveAsCheck = new TableLayoutPanel();
			this.InvoiceRadioButton = new RadioButton();
			this.CheckRadioButton = new RadioButton();
			this.label1 = new Label();
			this.label4 = new Label();
			this.CustNoTextBox = new TextBox();
			this.dateTimePicker1 = new DateTimePicker();
			this.FormSaveButton = new Button();
			this.FormCancelButton = new Button();
			((ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this.saveAsCheck.SuspendLayout();
			this.SuspendLayout();
			// 
			// InvoiceNumber
			// 
			this.InvoiceNumber.Location = new Point(218, 29);
			this.InvoiceNumber.Name = "InvoiceNumber";
			this.InvoiceNumber.Size = new Size(100, 20);
			this.InvoiceNumber.TabIndex = 1;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Dock = DockStyle.Fill;
			this.pictureBox1.Location = new Point(3, 23);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new Size(800, 315);
			this.pictureBox1.TabIndex = 3;
			this.pictureBox1.TabStop = false;
			// 
			// label2
			// 
			this.label2.Anchor = AnchorStyles.None;
			this.label2.Location = new Point(117, 32);
			this.label2.Name = "label2";
			this.label2.Size = new Size(95, 13);
			this.label2.TabIndex = 5;
			this.label2.Text = "Invoice Number:";
			// 
			// EvreroIdComboBox
			// 
			this.EvreroIdComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.EvreroIdComboBox.FormattingEnabled = true;
			this.EvreroIdComboBox.Location = new Point(117, 55);
			this.EvreroIdComboBox.Name = "EvreroIdComboBox";
			this.EvreroIdComboBox.Size = new Size(95, 21);
			this.EvreroIdComboBox.TabIndex = 6;
			// 
			// label3
			// 
			this.label3.Anchor = AnchorStyles.None;
			this.label3.Location = new Point(3, 60);
			this.label3.Name = "label3";
			this.label3.Size = new Size(108, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Evrero Id:";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.pictureBox1, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.saveAsCheck, 0, 2);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 85F));
			this.tableLayoutPanel1.Size = new Size(806, 426);
			this.tableLayoutPanel1.TabIndex = 8;
			// 
			// saveAsCheck
			// 
			this.saveAsCheck.ColumnCount = 7;
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 14.29848F));
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12.63628F));
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 17.76586F));
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 5.880251F));
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 26.39857F));
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 10.50938F));
			this.saveAsCheck.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 12.51117F));
			this.saveAsCheck.Controls.Add(this.InvoiceNumber, 2, 1);
			this.saveAsCheck.Controls.Add(this.label2, 1, 1);
			this.saveAsCheck.Controls.Add(this.InvoiceRadioButton, 0, 1);
			this.saveAsCheck.Controls.Add(this.CheckRadioButton, 0, 0);
			this.saveAsCheck.Controls.Add(this.label1, 3, 0);
			this.saveAsCheck.Controls.Add(this.label4, 1, 0);
			this.saveAsCheck.Controls.Add(this.CustNoTextBox, 2, 0);
			this.saveAsCheck.Controls.Add(this.dateTimePicker1, 4, 0);
			this.saveAsCheck.Controls.Add(this.label3, 0, 2);
			this.saveAsCheck.Controls.Add(this.EvreroIdComboBox, 1, 2);
			this.saveAsCheck.Controls.Add(this.FormSaveButton, 5, 2);
			this.saveAsCheck.Controls.Add(this.FormCancelButton, 6, 2);
			this.saveAsCheck.Dock = DockStyle.Fill;
			this.saveAsCheck.Location = new Point(3, 344);
			this.saveAsCheck.Name = "saveAsCheck";
			this.saveAsCheck.RowCount = 3;
			this.saveAsCheck.RowStyles.Add(new RowStyle());
			this.saveAsCheck.RowStyles.Add(new RowStyle());
			this.saveAsCheck.RowStyles.Add(new RowStyle());
			this.saveAsCheck.Size = new Size(800, 79);
			this.saveAsCheck.TabIndex = 9;
			// 
			// InvoiceRadioButton
			// 
			this.InvoiceRadioButton.AutoSize = true;
			this.InvoiceRadioButton.Checked = true;
			this.InvoiceRadioButton.Location = new Point(3, 29);
			this.InvoiceRadioButton.Name = "InvoiceRadioButton";
			this.InvoiceRadioButton.Size = new Size(60, 17);
			this.InvoiceRadioButton.TabIndex = 10;
			this.InvoiceRadioButton.TabStop = true;
			this.InvoiceRadioButton.Text = "Invoice";
			this.InvoiceRadioButton.UseVisualStyleBackColor = true;
			// 
			// CheckRadioButton
			// 
			this.CheckRadioButton.AutoSize = true;
			this.CheckRadioButton.Location = new Point(3, 3);
			this.CheckRadioButton.Name = "CheckRadioButton";
			this.CheckRadioButton.Size = new Size(56, 17);
			this.CheckRadioButton.TabIndex = 11;
			this.CheckRadioButton.Text = "Check";
			this.CheckRadioButton.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new Point(360, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(33, 13);
			this.label1.TabIndex = 12;
			this.label1.Text = "Date:";
			// 
			// label4
			// 
			this.label4.Anchor = AnchorStyles.None;
			this.label4.AutoSize = true;
			this.label4.Location = new Point(117, 6);
			this.label4.Name = "label4";
			this.label4.Size = new Size(94, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "Customer Number:";
			// 
			// CustNoTextBox
			// 
			this.CustNoTextBox.Location = new Point(218, 3);
			this.CustNoTextBox.Name = "CustNoTextBox";
			this.CustNoTextBox.Size = new Size(100, 20);
			this.CustNoTextBox.TabIndex = 14;
			// 
			// dateTimePicker1
			// 
			this.dateTimePicker1.Location = new Point(407, 3);
			this.dateTimePicker1.Name = "dateTimePicker1";
			this.dateTimePicker1.Size = new Size(205, 20);
			this.dateTimePicker1.TabIndex = 15;
			// 
			// FormSaveButton
			// 
			this.FormSaveButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.FormSaveButton.AutoSize = true;
			this.FormSaveButton.Location = new Point(618, 55);
			this.FormSaveButton.Name = "FormSaveButton";
			this.FormSaveButton.Size = new Size(78, 23);
			this.FormSaveButton.TabIndex = 8;
			this.FormSaveButton.Text = "Save";
			this.FormSaveButton.UseVisualStyleBackColor = true;
			this.FormSaveButton.Click += new EventHandler(this.FormSaveButton_Click);
			// 
			// FormCancelButton
			// 
			this.FormCancelButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.FormCancelButton.AutoSize = true;
			this.FormCancelButton.DialogResult = DialogResult.Cancel;
			this.FormCancelButton.Location = new Point(703, 55);
			this.FormCancelButton.Name = "FormCancelButton";
			this.FormCancelButton.Size = new Size(94, 23);
			this.FormCancelButton.TabIndex = 9;
			this.FormCancelButton.Text = "Cancel";
			this.FormCancelButton.UseVisualStyleBackColor = true;
			this.FormCancelButton.Click += new EventHandler(this.FormCancelButton_Click);
			// 
			// SaveInvoice
			// 
			this.AcceptButton = this.FormSaveButton;
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.FormCancelButton;
			this.ClientSize = new Size(806, 426);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.Name = "SaveInvoice";
			this.Text = "Which Invoice Did You Scan?";
			this.WindowState = FormWindowState.Maximized;
			this.Load += new EventHandler(this.SaveInvoice_Load);
			((ISupportInitialize)(this.pictureBox1)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.saveAsCheck.ResumeLayout(false);
			this.saveAsCheck.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion Windows Form Designer generated code

		#region Fields

		private TextBox InvoiceNumber;
		private PictureBox pictureBox1;
		private Label label2;
		private ComboBox EvreroIdComboBox;
		private Label label3;
		private TableLayoutPanel tableLayoutPanel1;
		private TableLayoutPanel saveAsCheck;
		private Button FormSaveButton;
		private Button FormCancelButton;
		private RadioButton InvoiceRadioButton;
		private RadioButton CheckRadioButton;
		private Label label1;
		private Label label4;
		private TextBox CustNoTextBox;
		private DateTimePicker dateTimePicker1;

		#endregion Fields
	}
}
