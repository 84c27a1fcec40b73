// Plain stand-in for the commercial visual query builder, which is not served here: the SQL syntax it reads.
// GenericSyntaxProvider splits SQL into tokens, knows its keywords and quotes names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActiveDatabaseSoftware.ActiveQueryBuilder {
    public class GenericSyntaxProvider {
        /// <summary>
        /// This stub knows only these keywords. The library's syntax providers know the full
        /// keyword set of their SQL dialect.
        /// </summary>
        private static readonly HashSet<string> keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "SELECT", "DISTINCT", "TOP", "ALL", "AS", "FROM", "WHERE", "GROUP", "BY", "HAVING", "ORDER", "ASC", "DESC",
            "AND", "OR", "NOT", "IN", "IS", "NULL", "LIKE", "BETWEEN", "EXISTS", "JOIN", "INNER", "LEFT", "RIGHT",
            "FULL", "OUTER", "CROSS", "ON", "UNION", "CASE", "WHEN", "THEN", "ELSE", "END"
        };

        internal bool IsKeyword(SqlToken t) {
            return t.Kind == SqlTokenKind.Word && keywords.Contains(t.Text);
        }

        /// <summary> The name as it stands in SQL: bracketed unless it is a plain word that is no keyword. </summary>
        internal string QuoteName(string name) {
            bool plain = name.Length > 0 && (char.IsLetter(name[0]) || name[0] == '_')
                && name.All(c => char.IsLetterOrDigit(c) || c == '_') && !keywords.Contains(name);
            return plain ? name : "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary> Splits sql into tokens, leaving out blanks and comments. Unclosed text throws. </summary>
        internal List<SqlToken> Tokenize(string sql) {
            List<SqlToken> tokens = new List<SqlToken>();
            int i = 0;
            while(i < sql.Length) {
                char c = sql[i];
                char next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int start = i;
                if(char.IsWhiteSpace(c)) {
                    i++;
                    continue;
                }
                if(c == '-' && next == '-') {
                    while(i < sql.Length && sql[i] != '\r' && sql[i] != '\n') i++;
                    continue;
                }
                if(c == '/' && next == '*') {
                    i = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    if(i < 0) throw Error(sql, start, "'*/' expected: the comment is not closed.");
                    i += 2;
                    continue;
                }
                SqlTokenKind kind;
                if(c == '\'' || c == '[' || c == '"' || c == '`') {
                    char close = c == '[' ? ']' : c;
                    i++;
                    while(true) {
                        if(i >= sql.Length) throw Error(sql, start, (c == '\'' ? "The string" : "The quoted name") + " is not closed.");
                        if(sql[i] == close) {
                            if(i + 1 < sql.Length && sql[i + 1] == close) i++;
                            else break;
                        }
                        i++;
                    }
                    i++;
                    kind = c == '\'' ? SqlTokenKind.String : SqlTokenKind.QuotedName;
                }
                else if(char.IsLetter(c) || c == '_' || c == '@' || c == '#') {
                    while(i < sql.Length && (char.IsLetterOrDigit(sql[i]) || "_@#$".IndexOf(sql[i]) >= 0)) i++;
                    kind = SqlTokenKind.Word;
                }
                else if(char.IsDigit(c)) {
                    while(i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                    kind = SqlTokenKind.Number;
                }
                else {
                    i += (c == '<' || c == '>' || c == '!') && (next == '=' || next == '>') ? 2 : 1;
                    kind = SqlTokenKind.Symbol;
                }
                tokens.Add(new SqlToken(kind, sql.Substring(start, i - start), start));
            }
            return tokens;
        }

        /// <summary> An error that tells where in sql it lies. </summary>
        internal static Exception Error(string sql, int pos, string message) {
            int line = 1, column = 1;
            for(int i = 0; i < pos && i < sql.Length; i++) {
                if(sql[i] == '\n') {
                    line++;
                    column = 1;
                }
                else if(sql[i] != '\r')
                    column++;
            }
            return new FormatException(string.Format("Error at line {0}, column {1}: {2}", line, column, message));
        }
    }

    internal enum SqlTokenKind { Word, QuotedName, String, Number, Symbol }

    internal class SqlToken {
        public readonly SqlTokenKind Kind;
        public readonly string Text;
        public readonly int Start;

        public SqlToken(SqlTokenKind kind, string text, int start) {
            Kind = kind;
            Text = text;
            Start = start;
        }

        /// <summary> A word or quoted name without its quotes. </summary>
        public string Name {
            get {
                if(Kind != SqlTokenKind.QuotedName) return Text;
                string close = Text[0] == '[' ? "]" : Text.Substring(0, 1);
                return Text.Substring(1, Text.Length - 2).Replace(close + close, close);
            }
        }

        public bool Is(string text) {
            return (Kind == SqlTokenKind.Word || Kind == SqlTokenKind.Symbol) && string.Equals(Text, text, StringComparison.OrdinalIgnoreCase);
        }
    }
}
