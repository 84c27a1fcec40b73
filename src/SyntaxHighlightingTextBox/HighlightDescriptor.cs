using System.Drawing;

namespace myOleDbExpress.SyntaxHighlightingTextBox {
    /// <summary> How far a token colours: the word itself, to the end of the line, or to its close token. </summary>
    public enum DescriptorType {
        Word,
        ToEOL,
        ToCloseToken
    }

    /// <summary> WholeWord: the token must stand as a word of its own. StartsWith: the text only has to begin with it. </summary>
    public enum DescriptorRecognition {
        WholeWord,
        StartsWith
    }

    /// <summary>
    /// One token that SyntaxHighlightingTextBox colours, with the colour and the font (null keeps the box's font) it
    /// gets. useForAutoComplete names the words an auto-complete list would offer; the box has no such list.
    /// </summary>
    public class HighlightDescriptor {
        public readonly string Token;
        public readonly string CloseToken;
        public readonly Color Color;
        public readonly Font Font;
        public readonly DescriptorType DescriptorType;
        public readonly DescriptorRecognition DescriptorRecognition;

        public HighlightDescriptor(string token, Color color, Font font, DescriptorType descriptorType, DescriptorRecognition dr, bool useForAutoComplete)
            : this(token, null, color, font, descriptorType, dr, useForAutoComplete) {
        }

        public HighlightDescriptor(string token, string closeToken, Color color, Font font, DescriptorType descriptorType, DescriptorRecognition dr, bool useForAutoComplete) {
            Token = token;
            CloseToken = closeToken;
            Color = color;
            Font = font;
            DescriptorType = descriptorType;
            DescriptorRecognition = dr;
        }
    }
}
