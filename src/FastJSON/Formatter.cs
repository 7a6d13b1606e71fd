/*
 * Reformats a compact JSON string into indented multi-line text by copying it one character at a
 * time. String literals are copied as they are, whitespace and escaped quotes included. Outside
 * strings, whitespace is dropped, and brackets, commas and colons produce line breaks and a
 * running depth that is passed to AppendIndent.
 */
using System.Text;

namespace FastJSON
{
    internal static class Formatter
    {
        /// <summary>
        /// This is appended once per nesting level, and because it is a mutable static, changing it
        /// affects every later call.
        /// </summary>
        public static string Indent = "   ";

        public static void AppendIndent(StringBuilder sb, int count)
        {
            for (; count > 0; --count) sb.Append(Indent);
        }

        public static string PrettyPrint(string input)
        {
            var sb = new StringBuilder();

            var indent = 0;
            var strLen = input.Length;
            var chars = input.ToCharArray();

            for (var i = 0; i < strLen; ++i)
            {
                var ch = chars[i];

                // Copies the literal up to its closing quote, taking the character after a
                // backslash without checking it so that an escaped quote does not end the string;
                // the closing quote itself then reaches the default case below.
                if (ch == '"')
                {
                    var escaped = true;
                    while (escaped)
                    {
                        sb.Append(ch);
                        ch = chars[++i];
                        if (ch == '\\')
                        {
                            sb.Append(ch);
                            ch = chars[++i];
                        }
                        else if (ch == '"')
                        {
                            escaped = false;
                        }
                    }
                }

                switch (ch)
                {
                    case '{':
                    case '[':
                        sb.Append(ch);
                        sb.AppendLine();
                        AppendIndent(sb, ++indent);
                        break;
                    case '}':
                    case ']':
                        sb.AppendLine();
                        AppendIndent(sb, --indent);
                        sb.Append(ch);
                        break;
                    case ',':
                        sb.Append(ch);
                        sb.AppendLine();
                        AppendIndent(sb, indent);
                        break;
                    case ':':
                        sb.Append(" : ");
                        break;
                    default:
                        if (!char.IsWhiteSpace(ch)) sb.Append(ch);
                        break;
                }
            }

            return sb.ToString();
        }
    }
}
