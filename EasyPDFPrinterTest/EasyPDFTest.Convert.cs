using System.Runtime.InteropServices;
using BCL.easyPDF.Interop.EasyPDFPrinter;

namespace EasyPDFPrinterTest
{
	public partial class EasyPDFTest
	{
		private void Convert(string filename, string save_filename)
		{
			PrintOut(new PrintJob(), filename, save_filename);
		}

		private void ConvertHtmlToPdf(string filename, string save_filename)
		{
			PrintOut(new HTMLPrintJob(), filename, save_filename);
		}

		/// <summary>
		/// Runs the print job under the form's monitor, which is created and hooked to the
		/// status handlers the first time only. A failed job leaves its error in the status label.
		/// </summary>
		private void PrintOut(PrintJob oPrintJob, string filename, string save_filename)
		{
			if (oPrintJobMonitor == null)
			{
				oPrintJobMonitor = new PrintJobMonitor();
				oPrintJobMonitor.OnPrinterInit += oPrintJobMonitor_OnPrinterInit;
				oPrintJobMonitor.OnPrinterUpdate += oPrintJobMonitor_OnPrinterUpdate;
				oPrintJobMonitor.OnPrinterStart += oPrintJobMonitor_OnPrinterStart;
				oPrintJobMonitor.OnPageStart += oPrintJobMonitor_OnPageStart;
				oPrintJobMonitor.OnPrinterEnd += oPrintJobMonitor_OnPrinterEnd;
			}

			try
			{
				oPrintJob.PrintOut(filename, save_filename, oPrintJobMonitor);
			}
			catch (COMException ex)
			{
				label_Status.Text = "Error: " + ex.Message;
			}
		}
	}
}
