// Stand-in for the printer interop library that EasyPDFPrinterTest/EasyPDFTest.cs
// imports, which cannot be had here. Instead of printing through a PDF printer driver, a print
// job hands the file to LibreOffice (soffice, headless) to be converted to PDF and raises the
// monitor's events as it goes; the pages of the result are counted with PdfPig. It holds only
// the members that the form uses.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;

namespace BCL.easyPDF.Interop.EasyPDFPrinter
{
	/// <summary>
	/// Handed to OnPrinterInit and OnPrinterUpdate; the form reads none of it.
	/// </summary>
	public class PrintJobInfo
	{
	}

	/// <summary>
	/// Every event gets the ID of the job it tells of.
	/// </summary>
	public class PrintJobMonitor
	{
		public event Func<int, PrintJobInfo, int> OnPrinterInit;
		public event Func<int, PrintJobInfo, int> OnPrinterUpdate;
		public event Func<int, int> OnPrinterStart;
		public event Func<int, int, int> OnPageStart;
		public event Func<int, int, int> OnPrinterEnd;

		internal void PrinterInit(int uID) { OnPrinterInit?.Invoke(uID, new PrintJobInfo()); }
		internal void PrinterUpdate(int uID) { OnPrinterUpdate?.Invoke(uID, new PrintJobInfo()); }
		internal void PrinterStart(int uID) { OnPrinterStart?.Invoke(uID); }
		internal void PageStart(int uID, int PageNumber) { OnPageStart?.Invoke(uID, PageNumber); }
		internal void PrinterEnd(int uID, int ErrCode) { OnPrinterEnd?.Invoke(uID, ErrCode); }
	}

	public class PrintJob
	{
		private static int lastID = 0;

		/// <summary>
		/// soffice's arguments that say how the file is read; none lets it choose by the file.
		/// </summary>
		protected string inputFilter = "";

		/// <summary>
		/// Writes inputFileName as a PDF to outputFileName. A file that cannot be converted
		/// writes nothing, ends the job with ErrCode 1 and throws a COMException with the reason.
		/// </summary>
		public void PrintOut(string inputFileName, string outputFileName, PrintJobMonitor oMonitor)
		{
			int uID = ++lastID;
			string workDir = Path.Combine(Path.GetTempPath(), "printjob-" + Guid.NewGuid().ToString("N"));

			oMonitor.PrinterInit(uID);
			oMonitor.PrinterStart(uID);
			try
			{
				// A profile of the job's own keeps two soffice runs from meeting.
				ProcessStartInfo oStart = new ProcessStartInfo("soffice",
					"-env:UserInstallation=" + new Uri(Path.Combine(workDir, "profile")).AbsoluteUri
					+ " --headless " + inputFilter + "--convert-to pdf --outdir \"" + workDir + "\" \""
					+ inputFileName + "\"");
				oStart.UseShellExecute = false;
				oStart.RedirectStandardError = true;
				string errors;
				using (Process oProcess = Process.Start(oStart))
				{
					errors = oProcess.StandardError.ReadToEnd();
					oProcess.WaitForExit();
				}

				// soffice exits with 0 even when it could not load the file, so only the file it
				// wrote tells whether it worked; the reason is on its error output.
				string result = Path.Combine(workDir, Path.GetFileNameWithoutExtension(inputFileName) + ".pdf");
				if (!File.Exists(result))
					throw new IOException(Regex.Match(errors, "Error: (.*)").Groups[1].Value.Trim());
				File.Copy(result, outputFileName, true);
				oMonitor.PrinterUpdate(uID);

				int pages;
				using (PdfDocument oPdf = PdfDocument.Open(outputFileName))
					pages = oPdf.NumberOfPages;
				for (int i = 0; i < pages; i++)
					oMonitor.PageStart(uID, i);
				oMonitor.PrinterEnd(uID, 0);
			}
			catch (Exception ex)
			{
				oMonitor.PrinterEnd(uID, 1);
				throw new COMException(ex.Message, unchecked((int)0x80004005));
			}
			finally
			{
				if (Directory.Exists(workDir))
					Directory.Delete(workDir, true);
			}
		}
	}

	/// <summary>
	/// Reads the file as an HTML page and lays it out on pages as a text document.
	/// </summary>
	public class HTMLPrintJob : PrintJob
	{
		public HTMLPrintJob()
		{
			inputFilter = "\"--infilter=HTML (StarWriter)\" ";
		}
	}
}
