// Compile-only placeholder from the build skeleton: its behaviour is written under its own issue.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace myOleDbExpress.SyntaxHighlightingTextBox
{
	public enum DescriptorType { Word, ToEOL, ToCloseToken }
	public enum DescriptorRecognition { WholeWord, StartsWith }

	public class HighlightDescriptor
	{
		public HighlightDescriptor(string token, Color color, Font font, DescriptorType type, DescriptorRecognition recognition, bool useForAutoComplete) { }
		public HighlightDescriptor(string token, string closeToken, Color color, Font font, DescriptorType type, DescriptorRecognition recognition, bool useForAutoComplete) { }
	}

	public class SyntaxHighlightingTextBox : RichTextBox
	{
		public List<char> Seperators = new List<char>();
		public List<HighlightDescriptor> HighlightDescriptors = new List<HighlightDescriptor>();
		public bool EnableHighlihting { get; set; }
		public bool CaseSensitive { get; set; }
		public bool EnableAutoCompleteForm { get; set; }
		public bool FilterAutoComplete { get; set; }
		public int MaxUndoRedoSteps { get; set; }
	}
}
