// Stand-in for the PDF document interop library that WindowsApplication1/Form1.cs
// imports, which cannot be had here. It reads the real form fields of a PDF through PdfPig and
// holds only the members that Form1 calls. Any failure to read the file comes back as a
// COMException, as it would from the COM server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using UglyToad.PdfPig;
using UglyToad.PdfPig.AcroForms;
using UglyToad.PdfPig.AcroForms.Fields;
using UglyToad.PdfPig.Tokens;

namespace BCL.easyPDF.Interop.EasyPDFDocument
{
	/// <summary>
	/// A field of any other kind (push button, signature) has none of these values.
	/// </summary>
	public enum docFormFieldType { Text = 1, CheckBox, RadioButton, ComboBox, ListBox }

	public class PDFDocument
	{
		public FormFields FormFields { get; private set; }

		public void Open(string fileName)
		{
			try
			{
				List<FormField> oList = new List<FormField>();
				using (PdfDocument oPdf = PdfDocument.Open(fileName))
				{
					AcroForm oForm;
					if (oPdf.TryGetForm(out oForm))
						foreach (AcroFieldBase oField in oForm.Fields)
							AddField(oList, oField, "");
				}
				FormFields = new FormFields(oList);
			}
			catch (Exception ex)
			{
				throw new COMException(ex.Message, unchecked((int)0x80004005));
			}
		}

		/// <summary>
		/// Nothing is ever written back, so the file is left as it is whatever saveChanges says.
		/// </summary>
		public void Close(bool saveChanges)
		{
			FormFields = null;
		}

		private static void AddField(List<FormField> oList, AcroFieldBase oField, string prefix)
		{
			string name = prefix + oField.Information.PartialName;
			ChoiceField oChoice = null;
			IEnumerable<AcroChoiceOption> oOptions = new AcroChoiceOption[0];

			if (oField is AcroTextField)
			{
				AcroTextField oText = (AcroTextField)oField;
				oList.Add(new TextField
				{
					Name = name, Type = docFormFieldType.Text,
					Multiline = oText.Flags.HasFlag(AcroTextFieldFlags.Multiline),
					Password = oText.Flags.HasFlag(AcroTextFieldFlags.Password),
					MaxLen = oText.MaxLength ?? 0, Value = oText.Value ?? ""
				});
				return;
			}
			if (oField is AcroCheckboxField)
			{
				oChoice = new CheckField { Type = docFormFieldType.CheckBox };
				oChoice.AddItem(OnStateName(oField.Dictionary), ((AcroCheckboxField)oField).IsChecked);
			}
			else if (oField is AcroCheckboxesField)
			{
				oChoice = new CheckField { Type = docFormFieldType.CheckBox };
				foreach (AcroCheckboxField oBox in ((AcroCheckboxesField)oField).Children)
					oChoice.AddItem(OnStateName(oBox.Dictionary), oBox.IsChecked);
			}
			else if (oField is AcroRadioButtonsField)
			{
				AcroRadioButtonsField oRadios = (AcroRadioButtonsField)oField;
				oChoice = new RadioField
				{
					Type = docFormFieldType.RadioButton,
					NoToggleToOff = oRadios.Flags.HasFlag(AcroButtonFieldFlags.NoToggleToOff)
				};
				foreach (AcroRadioButtonField oButton in oRadios.Children)
					oChoice.AddItem(OnStateName(oButton.Dictionary), oButton.IsSelected);
			}
			else if (oField is AcroComboBoxField)
			{
				AcroComboBoxField oCombo = (AcroComboBoxField)oField;
				// A selected value that is none of the options is the one typed in.
				oChoice = new ComboField
				{
					Type = docFormFieldType.ComboBox,
					CustomValueEnabled = oCombo.Flags.HasFlag(AcroChoiceFieldFlags.Edit),
					CustomValue = oCombo.SelectedOptions
						.FirstOrDefault(v => !oCombo.Options.Any(o => o.Name == v)) ?? ""
				};
				oOptions = oCombo.Options;
			}
			else if (oField is AcroListBoxField)
			{
				AcroListBoxField oListBox = (AcroListBoxField)oField;
				oChoice = new ListField
				{
					Type = docFormFieldType.ListBox,
					MultiSelect = oListBox.Flags.HasFlag(AcroChoiceFieldFlags.MultiSelect)
				};
				oOptions = oListBox.Options;
			}
			else if (oField is AcroNonTerminalField)
			{
				// The fields of a group are named after it, as in "group.field".
				foreach (AcroFieldBase oChild in ((AcroNonTerminalField)oField).Children)
					AddField(oList, oChild, name + ".");
				return;
			}
			else
			{
				oList.Add(new FormField { Name = name });
				return;
			}
			foreach (AcroChoiceOption oOption in oOptions)
				oChoice.AddItem(oOption.Name, oOption.IsSelected);
			oChoice.Name = name;
			oList.Add(oChoice);
		}

		/// <summary>
		/// The name of a button's "on" state is the key of its normal appearance other than Off.
		/// </summary>
		private static string OnStateName(DictionaryToken oWidget)
		{
			DictionaryToken oAppearances, oNormal;
			if (oWidget.TryGet(NameToken.Ap, out oAppearances) && oAppearances.TryGet(NameToken.N, out oNormal))
				return oNormal.Data.Keys.FirstOrDefault(k => k != "Off") ?? "";
			return "";
		}
	}

	public class FormFields
	{
		private List<FormField> oList;

		internal FormFields(List<FormField> oList)
		{
			this.oList = oList;
		}

		public int Count { get { return oList.Count; } }

		public FormField this[int index] { get { return oList[index]; } }
	}

	public class FormField
	{
		public string Name { get; internal set; }
		public docFormFieldType Type { get; internal set; }
	}

	public class TextField : FormField
	{
		public bool Multiline { get; internal set; }
		public bool Password { get; internal set; }
		public int MaxLen { get; internal set; }
		public string Value { get; internal set; }
	}

	public class ChoiceField : FormField
	{
		private List<string> oValues = new List<string>();
		private List<bool> oSelected = new List<bool>();

		internal void AddItem(string value, bool selected)
		{
			oValues.Add(value);
			oSelected.Add(selected);
		}

		public int ItemCount { get { return oValues.Count; } }

		public bool get_ItemSelected(int index) { return oSelected[index]; }

		public string get_ItemValue(int index) { return oValues[index]; }
	}

	public class CheckField : ChoiceField
	{
	}

	public class RadioField : ChoiceField
	{
		public bool NoToggleToOff { get; internal set; }
	}

	public class ComboField : ChoiceField
	{
		public bool CustomValueEnabled { get; internal set; }
		public string CustomValue { get; internal set; }
	}

	public class ListField : ChoiceField
	{
		public bool MultiSelect { get; internal set; }
	}
}
