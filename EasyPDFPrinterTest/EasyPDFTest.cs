/*
 * A small Windows Forms tool that turns a file the user picks into a PDF, either any file by
 * printing it or an HTML page by converting it. Each button handler disables both buttons, asks
 * for a source file and then for a save path, and then hands both paths to a conversion call
 * before enabling the buttons again. The save dialog is filled with the source path, its extension
 * swapped for ".pdf". The int-returning handlers each write one progress step into the status
 * label and repaint it at once.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using BCL.easyPDF.Interop.EasyPDFPrinter;
using System.IO;

namespace EasyPDFPrinterTest
{
	public partial class EasyPDFTest : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button Printer;
		private System.Windows.Forms.Label label_Status;
        private System.Windows.Forms.Button HtmlToPdfButton;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private PrintJobMonitor oPrintJobMonitor = null;

		public EasyPDFTest()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed components are released only when disposing is true, that is on an explicit
			// Dispose and not from the finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Printer = new System.Windows.Forms.Button();
            this.label_Status = new System.Windows.Forms.Label();
            this.HtmlToPdfButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Printer
            // 
            this.Printer.Location = new System.Drawing.Point(32, 24);
            this.Printer.Name = "Printer";
            this.Printer.Size = new System.Drawing.Size(104, 32);
            this.Printer.TabIndex = 0;
            this.Printer.Text = "Print to  PDF";
            this.Printer.Click += new System.EventHandler(this.Printer_Click);
            // 
            // label_Status
            // 
            this.label_Status.Location = new System.Drawing.Point(24, 80);
            this.label_Status.Name = "label_Status";
            this.label_Status.Size = new System.Drawing.Size(256, 23);
            this.label_Status.TabIndex = 1;
            this.label_Status.Text = "Status: n/a";
            // 
            // HtmlToPdfButton
            // 
            this.HtmlToPdfButton.Location = new System.Drawing.Point(152, 24);
            this.HtmlToPdfButton.Name = "HtmlToPdfButton";
            this.HtmlToPdfButton.Size = new System.Drawing.Size(112, 32);
            this.HtmlToPdfButton.TabIndex = 2;
            this.HtmlToPdfButton.Text = "HTML to PDF";
            this.HtmlToPdfButton.Click += new System.EventHandler(this.HtmlTopdfButton_Click);
            // 
            // EasyPDFTest
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(304, 110);
            this.Controls.Add(this.HtmlToPdfButton);
            this.Controls.Add(this.label_Status);
            this.Controls.Add(this.Printer);
            this.Name = "EasyPDFTest";
            this.Text = "EasyPDF Printer Test";
            this.ResumeLayout(false);

		}
		#endregion




		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Shows the form and runs the message loop until the form is closed.
			Application.Run(new EasyPDFTest());
		}

		private void Printer_Click(object sender, System.EventArgs e)
		{
			// Both buttons stay disabled while dialogs and conversion run, so a second job cannot
			// be started on top of the first.
			Printer.Enabled = false;
            HtmlToPdfButton.Enabled = false;
			label_Status.Text = "Status: n/a";

			OpenFileDialog ofd = new OpenFileDialog();
			
			ofd.Filter = "all files (*.*)|*.*";
			ofd.Title = "Select a File";

			// Cancelling re-enables both buttons before leaving, so the form stays usable.
			if (ofd.ShowDialog() != DialogResult.OK) 
			{
				Printer.Enabled = true;
                HtmlToPdfButton.Enabled = true;
				return;
			}

			// Get new file name and change extension to PDF
			string filename = ofd.FileName;
			string save_filename = filename;
			// Replaces the last extension with ".pdf" for the suggested name, e.g.
			// "C:\docs\report.docx" becomes "C:\docs\report.pdf". A name with no dot just gets
			// ".pdf" added, even when a folder's name has one.
			int index = filename.LastIndexOf('.');
			// A dot at position 0 does not count as an extension, so ".profile" becomes
			// ".profile.pdf".
			if (index > 0 && index > filename.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }))
			{
				save_filename = save_filename.Substring(0, index);
			}
			save_filename += ".pdf";

			SaveFileDialog sfd = new SaveFileDialog();

			sfd.FileName = save_filename;
			sfd.Filter="PDF Files (*.pdf)|*.pdf";
			sfd.Title = "Save PDF File";

			if (sfd.ShowDialog() != DialogResult.OK) 
			{
				Printer.Enabled = true;
                HtmlToPdfButton.Enabled = true;
				return;
			}

			// The user may have changed the suggested name, so the path from the dialog is the one
			// that counts.
			save_filename = sfd.FileName;

			// The buttons are enabled again only after this call returns.
			Convert(filename, save_filename);

			Printer.Enabled = true;
            HtmlToPdfButton.Enabled = true;
		}



		private int oPrintJobMonitor_OnPrinterInit(int uID, PrintJobInfo JobInfo) 
		{
			label_Status.Text = uID.ToString()+" : Pinter initialized";
			// Update repaints the label now instead of waiting for the message loop to get to it.
			this.Update();
			// Every handler here returns 0 whatever happened.
			return(0);
		}


		private int oPrintJobMonitor_OnPrinterUpdate(int uID, PrintJobInfo JobInfo)
		{
			label_Status.Text = uID.ToString()+" : Updated";
			this.Update();
			return(0);
		}

		private int oPrintJobMonitor_OnPrinterStart(int uID) 
		{
			label_Status.Text = uID.ToString()+" : Printing started";
			this.Update();
			return(0);
		}

		private int oPrintJobMonitor_OnPageStart(int uID, int PageNumber) 
		{
			// PageNumber is counted from zero, so page 0 is shown as "Processing page 1".
			label_Status.Text = uID.ToString()+" : Processing page "+(PageNumber+1).ToString();
			this.Update();
			return(0);
		}

		private int oPrintJobMonitor_OnPrinterEnd(int uID, int ErrCode)
		{
			// The error code is shown as it arrives, in parentheses after the message.
			label_Status.Text = uID.ToString()+" : Printing finished ("+ErrCode.ToString()+")";
			this.Update();
			return(0);
		}


        private void HtmlTopdfButton_Click(object sender, System.EventArgs e)
        {
            Printer.Enabled = false;
            HtmlToPdfButton.Enabled = false;
            label_Status.Text = "Status: n/a";

            OpenFileDialog ofd = new OpenFileDialog();

            // The one filter accepts both .html and .htm files.
            ofd.Filter = "HTML files (*.html)|*.html;*.htm";
            ofd.Title = "Select a File";

            if (ofd.ShowDialog() != DialogResult.OK)
            {
                Printer.Enabled = true;
                HtmlToPdfButton.Enabled = true;
                return;
            }

            // Get new file name and change extension to PDF
            string filename = ofd.FileName;
            string save_filename = filename;
            int index = filename.LastIndexOf('.');
            // This is the same rule as the print button. "C:\my.docs\readme" has its only dot in a
            // folder name, so it becomes "C:\my.docs\readme.pdf".
            if (index > 0 && index > filename.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }))
            {
                save_filename = save_filename.Substring(0, index);
            }
            save_filename += ".pdf";

            SaveFileDialog sfd = new SaveFileDialog();

            sfd.FileName = save_filename;
            sfd.Filter = "PDF Files (*.pdf)|*.pdf";
            sfd.Title = "Save PDF File";

            if (sfd.ShowDialog() != DialogResult.OK)
            {
                Printer.Enabled = true;
                HtmlToPdfButton.Enabled = true;
                return;
            }

            save_filename = sfd.FileName;

            // The buttons stay disabled until this conversion returns.
            ConvertHtmlToPdf(filename, save_filename);

            Printer.Enabled = true;
            HtmlToPdfButton.Enabled = true;
        }
    }
}
