/*
 * Shows a scanned image, asks whether it is an invoice or a check, and uploads it as a Base64 JPEG
 * to a web service. The constructor fills the store list from Settings, and Load shrinks the
 * preview to fit the picture box. Save checks the inputs, calls the service and writes the reply
 * into the shared Uploader. Both Save and Cancel leave a one-line summary in messageBack and hide
 * the form.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace InvoiceUploader
{
	public partial class SaveInvoice : Form
	{
		#region Fields

		/// <summary>
		/// Summary text set by both buttons. It names the Uploader's FileName, plus the invoice
		/// number on success or the service error on failure.
		/// </summary>
		public string messageBack;
		/// <summary>
		/// The unresized image as passed in. The upload at 360 encodes this, not the scaled preview
		/// that SetImage puts in the picture box.
		/// </summary>
		private readonly Image img;
		private readonly Uploader upldr;

		#endregion Fields

		#region Constructors

		public SaveInvoice(Image img, Uploader upldr)
		{
			this.InitializeComponent();
			this.img = img;
			this.upldr = upldr;
			this.EvreroIdComboBox.Items.Clear();
			Settings settings = new Settings();
			foreach (EvreroStore store in settings.EvreroStores)
			{
				this.EvreroIdComboBox.Items.Add(store.StoreName + " " + store.EvreroId);
			}
			// Needs at least one store in Settings, since index 0 must exist in the list.
			this.EvreroIdComboBox.SelectedIndex = 0;
			this.pictureBox1.Image = img;
		}

		#endregion Constructors

		#region Methods

		private void SaveInvoice_Load(object sender, EventArgs e)
		{
			this.SetImage(this.pictureBox1);
		}

		private void FormCancelButton_Click(object sender, EventArgs e)
		{
			this.Hide();
			this.messageBack = "File " + this.upldr.FileName + " Canceled.";
		}

		private void FormSaveButton_Click(object sender, EventArgs e)
		{
			// enforce invoice constraints.
			string selectedVal = this.EvreroIdComboBox.SelectedItem.ToString();
			// parts[1] is the text after the first space, which the check at 352 needs to be
			// non-empty. A store "Main" with an empty id gives "Main ", which splits to ["Main",
			// ""] and is refused.
			string[] parts = selectedVal.Split(' ');

			// The invoice and check options are mutually exclusive, so at most one of these two
			// required-field checks applies.
			if (this.InvoiceRadioButton.Checked)
			{
				if (string.IsNullOrEmpty(this.InvoiceNumber.Text.Trim()))
				{
					MessageBox.Show("You must have an invoice number for invoice upload.");
					this.InvoiceNumber.Focus();
					return;
				}
			}

			if (this.CheckRadioButton.Checked)
			{
				if (string.IsNullOrEmpty(this.CustNoTextBox.Text.Trim()))
				{
					MessageBox.Show("You must have an customer number for check upload.");
					this.CustNoTextBox.Focus();
					return;
				}
			}

			if (parts.Length <= 1 || !(parts[1].Length > 0))
			{
				MessageBox.Show("You must have a valid store location selected.  Check your setup screen.");
				return;
			}

			// Abort stays the result unless the reply contains "success". This lets a failed
			// upload be told apart from OK and from the Cancel button's Cancel.
			this.DialogResult = DialogResult.Abort;
			MemoryStream ms = new MemoryStream();
			this.img.Save(ms, ImageFormat.Jpeg);
			this.FormCancelButton.Hide();
			this.FormSaveButton.Text = "Sending to Evrero";
			// Repaints now so the hidden Cancel button and the new Save caption show before the
			// blocking service call.
			this.Refresh();
			com.epartconnection.srv.Service1 srv = new com.epartconnection.srv.Service1();
			string encoded = Convert.ToBase64String(ms.ToArray());
			bool success = true;
			// Copied before the call so the summary at 397 can use the invoice number whatever the
			// outcome.
			this.upldr.InvoiceNumber = this.InvoiceNumber.Text;
			this.upldr.Date = this.dateTimePicker1.Value;
			try
			{
				if (this.InvoiceRadioButton.Checked)
				{
					// The date goes as six digits: month, day, two-digit year.
					string sr = srv.AcceptPictureForInvoiceWithDateSigned(encoded, parts[1],
						this.upldr.InvoiceNumber, this.upldr.Date.ToString("MMddyy"), 1);
					this.upldr.ErrorMessage = sr;
					if (sr.ToLower().Contains("success"))
						this.DialogResult = DialogResult.OK;
					else
						success = false;
				}
				else
				{
					// The check path sends the customer number and the picker's DateTime as is,
					// not a formatted string.
					string sr = srv.AcceptPictureForCheck(encoded, parts[1], this.CustNoTextBox.Text, this.dateTimePicker1.Value);
					this.upldr.ErrorMessage = sr;
					if (sr.ToLower().Contains("success"))
						this.DialogResult = DialogResult.OK;
					else
						success = false;
				}
			}
			catch (Exception ex)
			{
				// A service that cannot be reached fails the file like a refusal.
				this.upldr.ErrorMessage = ex.Message;
				success = false;
			}
			if (success)
				this.messageBack = "File " + this.upldr.FileName + "/" + this.upldr.InvoiceNumber;
			else
				this.messageBack = "File " + this.upldr.FileName + " Failed: " + this.upldr.ErrorMessage;
			this.Hide();
		}

		/// <summary>
		/// Scales by width when the target is taller than wide, otherwise by height, and both
		/// orientations use the same rule, except that a landscape image too wide for the target
		/// is scaled by width. For 1000x2000 into 800x315: 315/2000 = 0.1575, giving 157x315.
		/// </summary>
		private Size GenerateImageDimensions(int currW, int currH, int destW, int destH)
		{
			double scaleFactor = 0;
			string orientation;
			if (currH > currW)
				orientation = "portrait";
			else
				orientation = "landscape";
			// For a 2000x1000 landscape into 800x315: min(315/1000, 800/2000) = 0.315, giving
			// 630x315.
			switch (orientation.ToLower())
			{
				case "portrait":
					if (destH > destW)
						scaleFactor = (double)destW / currW;
					else
						scaleFactor = (double)destH / currH;
					break;

				case "landscape":
					if (destH > destW)
						scaleFactor = (double)destW / currW;
					else
						scaleFactor = Math.Min((double)destH / currH, (double)destW / currW);
					break;
			}
			return new Size((int)(currW * scaleFactor), (int)(currH * scaleFactor));
		}

		private void SetImage(PictureBox pb)
		{
			try
			{
				Image img = pb.Image;
				// Runs from Load, so the picture box already has the size the fill docking and
				// maximized window give it.
				Size sz = this.GenerateImageDimensions(img.Width, img.Height, this.pictureBox1.Width, this.pictureBox1.Height);
				Bitmap resized = new Bitmap(img, sz.Width, sz.Height);
				pb.Image = null;
				pb.SizeMode = PictureBoxSizeMode.CenterImage;
				pb.Image = resized;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion Methods
	}
}
