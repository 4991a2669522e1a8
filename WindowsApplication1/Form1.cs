/*
 * Shows a window where the user picks a PDF file and lists that file's form fields in a multiline
 * text box. The View button opens a file dialog and passes the chosen path to viewFormFields. That
 * method opens the document through easyPDF interop and walks the fields by index. It switches on
 * each field's Type, casts the field to its concrete class and appends that class's properties.
 * Check box, radio button, combo box and list box fields share printChoiceField for their item
 * lists. All output builds in one string that is assigned to the text box once, at the end.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using BCL.easyPDF.Interop.EasyPDFDocument;

namespace WindowsApplication1
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox textBoxView;
		private System.Windows.Forms.Button buttonView;
		private System.Windows.Forms.Panel panel1;
		/// <summary>
		/// Holds designer components; Dispose releases them only when disposing is true.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Form1()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		// This method is required for Windows Forms designer support.
		// Do not change the method contents inside the source code editor. The Forms designer might
		// not be able to load this method if it was changed manually.
		private void InitializeComponent()
		{
			this.textBoxView = new System.Windows.Forms.TextBox();
			this.buttonView = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// textBoxView
			// 
			this.textBoxView.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.textBoxView.Location = new System.Drawing.Point(0, 40);
			this.textBoxView.Multiline = true;
			this.textBoxView.Name = "textBoxView";
			this.textBoxView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxView.Size = new System.Drawing.Size(544, 429);
			this.textBoxView.TabIndex = 1;
			this.textBoxView.Text = "";
			// 
			// buttonView
			// 
			this.buttonView.Location = new System.Drawing.Point(8, 8);
			this.buttonView.Name = "buttonView";
			this.buttonView.TabIndex = 0;
			this.buttonView.Text = "&View";
			this.buttonView.Click += new System.EventHandler(this.buttonView_Click);
			// 
			// panel1
			// 
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(544, 40);
			this.panel1.TabIndex = 2;
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(544, 469);
			this.Controls.Add(this.buttonView);
			this.Controls.Add(this.textBoxView);
			this.Controls.Add(this.panel1);
			this.Name = "Form1";
			this.Text = "Form1";
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The interop calls and OpenFileDialog need a single-threaded apartment.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.Run(new Form1());
		}

		/// Process "View" button event.
		private void buttonView_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog opd = new OpenFileDialog();

			opd.FileName = "";
			opd.Filter = "PDF Files (*.pdf)|*.pdf";			
			opd.Title = "Open PDF File";
            
			// On Cancel nothing is read and the text box keeps its previous contents.
			if (opd.ShowDialog(this) == DialogResult.OK)
                viewFormFields(opd.FileName);
		}

        /// <summary>
        /// Prints the text fields information.        
        /// </summary>
        /// <param name="inputFileName">
        /// The PDF file to read the store the form fields information.
        /// </param>
        private void viewFormFields(string inputFileName)
		{
			// Declared outside the try so the finally block can close a document even when a later
			// step throws.
			PDFDocument oDoc = null;
			string formFieldsText = "";

			try
			{
				FormFields oFields = null;
				FormField oField = null;
				oDoc = new PDFDocument();

				formFieldsText += "Form fields info:" + "\r\n";

				// If opening fails, the COMException is caught below and the report holds only the
				// header plus the error line.
				oDoc.Open(inputFileName);

				oFields = oDoc.FormFields;  
				
				// With no fields the loop is skipped, and the report is just the header, one
				// separator and "Done.".
				for (int i = 0; i < oFields.Count; i++)
				{
					oField = oFields[i];

					formFieldsText += "------------------------------------------------" + "\r\n";
					formFieldsText += "Name:\t" + oField.Name + "\r\n\r\n";

					formFieldsText += "Properties:" + "\r\n";

                    switch (oField.Type)
					{
						case (docFormFieldType.Text):
						{
							formFieldsText += "\tType: Text" + "\r\n";
							// The cast relies on Type matching the object's class; only
							// COMException is caught, so any other exception leaves this method.
							TextField oTextField = (TextField) oField;

							formFieldsText += "\tMultiline: " + oTextField.Multiline + "\r\n";
							formFieldsText += "\tPassword: " + oTextField.Password + "\r\n";							
							formFieldsText += "\tMaxLen: " + oTextField.MaxLen + "\r\n";


							formFieldsText += "Value:" + "\r\n"; 
							if (oTextField.Value.Length == 0)
							{
								formFieldsText += "\tN/A" + "\r\n"; 							
							}
							else
							{
								// Multiline values are appended raw, with no tab or line break, so
								// the next separator starts right after the value's last
								// character.
								if (oTextField.Multiline)
									formFieldsText += oTextField.Value;
								else
									formFieldsText += "\t" + oTextField.Value + "\r\n"; 							
							}

						}
							break;						

						case (docFormFieldType.CheckBox) :
						{
							formFieldsText += "\tType: Check box" + "\r\n";
							CheckField oCheckField = (CheckField) oField;
							formFieldsText += printChoiceField(oCheckField);							

						}
							break;
						
						case (docFormFieldType.RadioButton) :
						{
							formFieldsText += "\tType: Radio button" + "\r\n";
							RadioField oRadioField = (RadioField) oField;

							formFieldsText += "\tNoToggleToOff: " + oRadioField.NoToggleToOff + "\r\n";
							
							formFieldsText += printChoiceField(oRadioField);

						}
							break;
						
						case (docFormFieldType.ComboBox):
						{
							string customValue;
							formFieldsText += "\tType: Combo box" + "\r\n";
							ComboField oComboField = (ComboField) oField;

							// Gives three outcomes: a non-empty custom value marked "(selected)",
							// "N/A" for an empty one, or "Disabled".
							if (oComboField.CustomValueEnabled) 
							{
								customValue = oComboField.CustomValue;

								if (customValue.Length > 0) 
								{
									formFieldsText += "\tCustom Value: " + customValue + " (selected)" + "\r\n";
								} 
								else 
								{
									formFieldsText += "\tCustom Value: N/A" + "\r\n";
								}
							} 
							else 
							{
								formFieldsText += "\tCustom Value: Disabled" + "\r\n";
							}

							formFieldsText += printChoiceField(oComboField);

						}
							break;
						
						case (docFormFieldType.ListBox):
						{
							formFieldsText += "\tType: List box" + "\r\n";
							ListField oListField = (ListField) oField;

							formFieldsText += "\tMultiSelect: " + oListField.MultiSelect + "\r\n";

							formFieldsText += printChoiceField(oListField);

						}
							break;

						// Unrecognised types report only their name and "Type: Unknown".
						default :
							formFieldsText += "\tType: Unknown" + "\r\n";
							break;

					
					}
				}

				formFieldsText += "------------------------------------------------" + "\r\n";
				formFieldsText += "Done." + "\r\n";
			}
			catch (COMException ex)
			{
				// Text gathered before the failure is kept, and the error is appended after it.
				formFieldsText += "\r\n" + "Error: " + ex.Message + " (" + ex.ErrorCode + ")" + "\r\n";
			}
			finally
			{
				// Runs whether or not an error occurred, so an opened document is always closed.
				if (oDoc != null)
					oDoc.Close(false);
			}
			textBoxView.Text = formFieldsText;
		}

		/// <summary>
		/// Lists items 0 to ItemCount-1, each marked [o] if selected or [ ] if not. For example,
		/// items A and B with only B selected give "\t[ ]  A" and "\t[o]  B", with two spaces
		/// before each value.
		/// </summary>
		private string printChoiceField(ChoiceField oField) 
		{

			string result = "";

			result += "Value:" + "\r\n";
			for (int i=0; i<oField.ItemCount; i++) 
			{

				if (oField.get_ItemSelected(i))
				{
					result += "\t[o] ";
				} 
				else 
				{
					result += "\t[ ] ";
				}

				result += " " + oField.get_ItemValue(i) + "\r\n";
			}

			return result;	
		}        
	}
}
