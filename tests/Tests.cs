/*
 * Drives the two forms through reflection and reads back what they show. Run calls a private
 * method, returns a control's text and disposes the form. Click also starts a timer that answers
 * the file dialogs while the button's handler waits on them. Temp puts each input file in a fresh
 * folder of its own, so the PDF written beside it cannot clash with another test's.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EasyPDFPrinterTest;
using UglyToad.PdfPig;
using WindowsApplication1;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The tests call the forms' own methods, or click EasyPDFTest's buttons and answer their
// dialogs, and read what the forms show. They need a display (xvfb-run).
static class Forms
{
	const BindingFlags Flags = BindingFlags.NonPublic | BindingFlags.Instance;

	/// <summary>
	/// The form is disposed even when the method throws, so a failed test leaves no window open.
	/// </summary>
	public static string Run(Form oForm, string method, string control, params object[] args)
	{
		using (oForm)
		{
			// For a button handler, args are the sender and event arguments, here null and
			// EventArgs.Empty.
			oForm.GetType().GetMethod(method, Flags).Invoke(oForm, args);
			return ((Control)oForm.GetType().GetField(control, Flags).GetValue(oForm)).Text;
		}
	}

	// Clicks a button of EasyPDFTest: types fileName into the open dialog, then keeps the save
	// dialog's suggested name.
	public static string Click(Form oForm, string method, string fileName)
	{
		// The timer keeps ticking while a dialog is modal, so after the open dialog closes the
		// next tick finds the save dialog.
		using (Timer oTimer = new Timer { Interval = 300 })
		{
			oTimer.Tick += (s, e) =>
			{
				// Tests run one at a time because this looks at every open form, and another
				// test's dialog could be picked up.
				Form oDialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
				if (oDialog == null)
					return;
				// Only the open dialog gets the typed name. The save dialog is accepted with the
				// name it suggests.
				if (oDialog.Text == "Select a File")
					oDialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = fileName;
				oDialog.AcceptButton.PerformClick();
			};
			oTimer.Start();
			return Run(oForm, method, "label_Status", null, EventArgs.Empty);
		}
	}

	public static string Temp(string name, string content)
	{
		string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, content);
		return path;
	}
}

public class Form1Tests
{
	[Fact]
	public void ViewListsEveryKindOfField()
	{
		string line = "------------------------------------------------\n";
		string expected = ("Form fields info:\n" + line
			+ "Name:	Name\n\nProperties:\n	Type: Text\n	Multiline: False\n	Password: False\n	MaxLen: 20\nValue:\n	Jane\n" + line
			+ "Name:	Notes\n\nProperties:\n	Type: Text\n	Multiline: True\n	Password: True\n	MaxLen: 0\nValue:\n	N/A\n" + line
			+ "Name:	Agree\n\nProperties:\n	Type: Check box\nValue:\n	[o]  Yes\n" + line
			+ "Name:	Size\n\nProperties:\n	Type: Radio button\n	NoToggleToOff: True\nValue:\n	[ ]  S\n	[o]  M\n" + line
			+ "Name:	Color\n\nProperties:\n	Type: Combo box\n	Custom Value: Blue (selected)\nValue:\n	[ ]  Red\n	[ ]  Green\n" + line
			+ "Name:	Fruit\n\nProperties:\n	Type: List box\n	MultiSelect: True\nValue:\n	[o]  Apple\n	[ ]  Pear\n	[o]  Plum\n" + line
			+ "Done.\n").Replace("\n", "\r\n");
		Assert.Equal(expected, Forms.Run(new Form1(), "viewFormFields", "textBoxView", "fields.pdf"));
	}

	[Fact]
	public void ViewOfAFileThatIsNotAPdfEndsInTheErrorLine()
	{
		string text = Forms.Run(new Form1(), "viewFormFields", "textBoxView", Forms.Temp("plain.pdf", "not a PDF"));
		// -2147467259 is 0x80004005 read as a signed int, the HResult of the COMException thrown
		// when a file cannot be read.
		Assert.Matches(@"^Form fields info:\r\n\r\nError: .+ \(-2147467259\)\r\n$", text);
	}
}

public class EasyPDFTestTests
{
	static string PdfText(string fileName)
	{
		using (PdfDocument oPdf = PdfDocument.Open(fileName))
			return string.Join(" ", oPdf.GetPages().Select(p => p.Text));
	}

	[Fact]
	public void PrintToPdfWritesThePdfBesideAFileWithNoExtension()
	{
		// The dot is only in the folder name, so the file has no extension and the PDF is expected
		// at the full path plus ".pdf".
		string input = Forms.Temp(Path.Combine("my.dir", "note"), "PlainTextLine");
		string status = Forms.Click(new EasyPDFTest(), "Printer_Click", input);
		Assert.EndsWith(" : Printing finished (0)", status);
		Assert.Contains("PlainTextLine", PdfText(input + ".pdf"));
	}

	[Fact]
	public void HtmlToPdfLaysOutThePageBesideIt()
	{
		string input = Forms.Temp(Path.Combine("my.dir", "page"), "<html><body><p>FirstPara</p><table><tr><td><b>BoldCell</b></td></tr></table></body></html>");
		string status = Forms.Click(new EasyPDFTest(), "HtmlTopdfButton_Click", input);
		Assert.EndsWith(" : Printing finished (0)", status);
		string text = PdfText(input + ".pdf");
		Assert.Contains("FirstPara", text);
		Assert.Contains("BoldCell", text);
		// No "<" in the text shows that the tags were laid out as a page, not printed as text.
		Assert.DoesNotContain("<", text);
	}

	[Fact]
	public void AFileThatCannotBeConvertedLeavesTheErrorAndNoPdf()
	{
		// The zip signature makes soffice treat the file as a document it then fails to load.
		string input = Forms.Temp("broken.docx", "PK\u0003\u0004broken");
		string status = Forms.Run(new EasyPDFTest(), "Convert", "label_Status", input, input + ".pdf");
		Assert.Equal("Error: source file could not be loaded", status);
		Assert.False(File.Exists(input + ".pdf"));
	}
}
