using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace myOleDbExpress.SyntaxHighlightingTextBox {
    /// <summary>
    /// A RichTextBox that colours its text after every change by its HighlightDescriptors: words between
    /// Seperators, and stretches from a token to the end of the line or to a close token.
    /// </summary>
    public class SyntaxHighlightingTextBox: RichTextBox {
        // Colouring a text this long on every key would make typing too slow.
        private const int MaxHighlightLength = 65535;
        // More colour changes than this are written as RTF at once: each single change is slow in Mono.
        private const int MaxColourChanges = 20;

        private List<char> seperators = new List<char>();
        private List<HighlightDescriptor> highlightDescriptors = new List<HighlightDescriptor>();
        private bool enableHighlighting = true;
        private bool painting;
        private bool replacing;

        // The text as last coloured, and the descriptor that colours each of its characters (null: none).
        // Mono's RichTextBox takes long for each colour change, so only what differs from this is changed.
        private string shownText = "";
        private HighlightDescriptor[] shown = new HighlightDescriptor[0];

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

        public override string Text {
            get { return base.Text; }
            set {
                replacing = true;
                try {
                    base.Text = value;
                }
                finally {
                    replacing = false;
                }
            }
        }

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
                HighlightDescriptor[] want = Colouring(text);
                bool fonts = highlightDescriptors.Any(hd => hd.Font != null);
                List<int> runs = null;
                if(!replacing) {
                    // An edit: the characters before and after it keep their colours; the words it
                    // touches are coloured anew.
                    HighlightDescriptor[] have = new HighlightDescriptor[text.Length];
                    int before = 0;
                    while(before < text.Length && before < shownText.Length && text[before] == shownText[before]) before++;
                    int after = 0;
                    while(after < text.Length - before && after < shownText.Length - before && text[text.Length - 1 - after] == shownText[shownText.Length - 1 - after]) after++;
                    while(before > 0 && !seperators.Contains(text[before - 1])) before--;
                    while(after > 0 && !seperators.Contains(text[text.Length - after])) after--;
                    Array.Copy(shown, have, before);
                    Array.Copy(shown, shownText.Length - after, have, text.Length - after, after);
                    // The words touched are set plain first: Mono's RichTextBox may not colour a single
                    // character on its own.
                    if(text.Length - after > before) {
                        Select(before, text.Length - after - before);
                        SelectionColor = ForeColor;
                        if(fonts) SelectionFont = Font;
                    }
                    // The stretches (start, end) whose colour must change. The colour of a blank does not show.
                    runs = new List<int>();
                    for(int i = 0; i < text.Length; ) {
                        if(want[i] == have[i] || !fonts && char.IsWhiteSpace(text[i])) {
                            want[i] = have[i];
                            i++;
                            continue;
                        }
                        runs.Add(i);
                        for(i++; i < text.Length && want[i] == want[i - 1] && have[i] != want[i]; i++) ;
                        runs.Add(i);
                    }
                }
                if(runs == null || runs.Count > 2 * MaxColourChanges) {
                    // A new text, or many changes: the whole text is written at once as RTF, which
                    // keeps line ends as "\n" only.
                    string plain = text.Replace("\r\n", "\n").Replace('\r', '\n');
                    if(plain != text) {
                        text = plain;
                        want = Colouring(text);
                    }
                    Rtf = ToRtf(text, want);
                    // Mono's RichTextBox gives a stretch of one character the format of the one before it:
                    // a blank is left so, any other character is coloured again.
                    runs = new List<int>();
                    for(int i = 0; i < text.Length; i++) {
                        if(i > 0 && want[i] == want[i - 1] || i + 1 < text.Length && want[i + 1] == want[i]) continue;
                        if(!fonts && char.IsWhiteSpace(text[i])) want[i] = i > 0 ? want[i - 1] : null;
                        else runs.AddRange(new int[] { i, i + 1 });
                    }
                }
                for(int r = 0; r < runs.Count; r += 2) {
                    HighlightDescriptor hd = want[runs[r]];
                    Select(runs[r], runs[r + 1] - runs[r]);
                    SelectionColor = hd == null ? ForeColor : hd.Color;
                    if(fonts) SelectionFont = hd == null || hd.Font == null ? Font : hd.Font;
                }
                Select(Math.Min(selStart, TextLength), selLength);
                shownText = text;
                shown = want;
            }
            finally {
                painting = false;
            }
        }

        /// <summary> The descriptor that colours each character of text; all null while highlighting is off. </summary>
        private HighlightDescriptor[] Colouring(string text) {
            HighlightDescriptor[] want = new HighlightDescriptor[text.Length];
            if(enableHighlighting && text.Length < MaxHighlightLength) {
                int i = 0;
                while(i < text.Length) {
                    int end;
                    HighlightDescriptor hd = Match(text, i, out end);
                    for(int k = i; k < end; k++) want[k] = hd;
                    i = hd == null ? i + 1 : end;
                }
            }
            return want;
        }

        private string ToRtf(string text, HighlightDescriptor[] want) {
            List<Color> colours = new List<Color>();
            List<Font> fonts = new List<Font> { Font };
            foreach(HighlightDescriptor hd in want.Distinct().Where(hd => hd != null)) {
                if(!colours.Contains(hd.Color)) colours.Add(hd.Color);
                if(hd.Font != null && !fonts.Contains(hd.Font)) fonts.Add(hd.Font);
            }
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl");
            for(int i = 0; i < fonts.Count; i++)
                rtf.Append(@"{\f").Append(i).Append(' ').Append(fonts[i].Name).Append(";}");
            rtf.Append(@"}{\colortbl ;");
            foreach(Color c in colours)
                rtf.AppendFormat(@"\red{0}\green{1}\blue{2};", c.R, c.G, c.B);
            rtf.Append('}');
            for(int i = 0; i < text.Length; i++) {
                HighlightDescriptor hd = want[i];
                if(i == 0 || hd != want[i - 1]) {
                    // Colour 0 is the box's own.
                    Font font = hd == null || hd.Font == null ? Font : hd.Font;
                    rtf.AppendFormat(@"\cf{0}\f{1}\fs{2}\b{3}\i{4} ", hd == null ? 0 : colours.IndexOf(hd.Color) + 1, fonts.IndexOf(font),
                        (int)Math.Round(font.SizeInPoints * 2), font.Bold ? "" : "0", font.Italic ? "" : "0");
                }
                char ch = text[i];
                if(ch == '\n') rtf.Append(@"\par ");
                else if(ch == '\t') rtf.Append(@"\tab ");
                else if(ch == '\\' || ch == '{' || ch == '}') rtf.Append('\\').Append(ch);
                else if(ch > 127) rtf.Append(@"\u").Append((short)ch).Append('?');
                else rtf.Append(ch);
            }
            return rtf.Append('}').ToString();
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
