using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace myOleDbExpress.SyntaxHighlightingTextBox {
    /// <summary>
    /// A RichTextBox that colours its text after every change by its HighlightDescriptors: words between
    /// Seperators, and stretches from a token to the end of the line or to a close token.
    /// </summary>
    public class SyntaxHighlightingTextBox: RichTextBox {
        // Colouring a text this long on every key would make typing too slow.
        private const int MaxHighlightLength = 65535;

        private List<char> seperators = new List<char>();
        private List<HighlightDescriptor> highlightDescriptors = new List<HighlightDescriptor>();
        private bool enableHighlighting = true;
        private bool painting;

        /// <summary> Characters that end a word. </summary>
        public List<char> Seperators { get { return seperators; } }

        public List<HighlightDescriptor> HighlightDescriptors { get { return highlightDescriptors; } }

        public bool CaseSensitive { get; set; }

        /// <summary> Off leaves the whole text in the box's own colour and font. </summary>
        public bool EnableHighlihting {
            get { return enableHighlighting; }
            set {
                enableHighlighting = value;
                Highlight();
            }
        }

        // Set by the designer. The box offers no auto-complete list, so these two stay unused while false.
        public bool EnableAutoCompleteForm { get; set; }
        public bool FilterAutoComplete { get; set; }

        public int MaxUndoRedoSteps { get; set; }

        protected override void OnTextChanged(EventArgs e) {
            if(painting) return;
            Highlight();
            base.OnTextChanged(e);
        }

        private void Highlight() {
            if(painting) return;
            painting = true;
            try {
                int selStart = SelectionStart;
                int selLength = SelectionLength;
                string text = Text;
                Select(0, text.Length);
                SelectionColor = ForeColor;
                SelectionFont = Font;
                if(enableHighlighting && text.Length < MaxHighlightLength) {
                    int i = 0;
                    while(i < text.Length) {
                        int end;
                        HighlightDescriptor hd = Match(text, i, out end);
                        if(hd == null) {
                            i++;
                            continue;
                        }
                        Select(i, end - i);
                        SelectionColor = hd.Color;
                        if(hd.Font != null) SelectionFont = hd.Font;
                        i = end;
                    }
                }
                Select(selStart, selLength);
            }
            finally {
                painting = false;
            }
        }

        /// <summary>
        /// The descriptor that matches at pos, and where its coloured stretch ends; null if none.
        /// Stretches (strings, comments) may begin anywhere, words only after a separator.
        /// </summary>
        private HighlightDescriptor Match(string text, int pos, out int end) {
            StringComparison cmp = CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            bool wordStart = pos == 0 || seperators.Contains(text[pos - 1]);
            int wordEnd = pos;
            while(wordEnd < text.Length && !seperators.Contains(text[wordEnd])) wordEnd++;

            foreach(HighlightDescriptor hd in highlightDescriptors) {
                if(hd.DescriptorType == DescriptorType.Word || hd.DescriptorRecognition == DescriptorRecognition.WholeWord && !wordStart)
                    continue;
                if(string.Compare(text, pos, hd.Token, 0, hd.Token.Length, cmp) != 0)
                    continue;
                int from = pos + hd.Token.Length;
                if(hd.DescriptorType == DescriptorType.ToEOL) {
                    end = text.IndexOfAny(new char[] { '\r', '\n' }, from);
                    if(end < 0) end = text.Length;
                }
                else {
                    end = from > text.Length ? -1 : text.IndexOf(hd.CloseToken, from, cmp);
                    end = end < 0 ? text.Length : end + hd.CloseToken.Length;
                }
                return hd;
            }
            if(wordStart && wordEnd > pos) {
                foreach(HighlightDescriptor hd in highlightDescriptors) {
                    if(hd.DescriptorType != DescriptorType.Word) continue;
                    bool found = hd.DescriptorRecognition == DescriptorRecognition.WholeWord
                        ? wordEnd - pos == hd.Token.Length && string.Compare(text, pos, hd.Token, 0, hd.Token.Length, cmp) == 0
                        : wordEnd - pos >= hd.Token.Length && string.Compare(text, pos, hd.Token, 0, hd.Token.Length, cmp) == 0;
                    if(found) {
                        end = wordEnd;
                        return hd;
                    }
                }
            }
            end = pos;
            return null;
        }
    }
}
