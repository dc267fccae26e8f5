// Stand-in for the community JsonFormatter script: indents JSON text, one member or element a line, four spaces a
// level; text inside strings is left as it is.
using System.Text;

public static class JsonFormatter
{
    public static string PrettyPrint(string json)
    {
        var sb = new StringBuilder();
        int depth = 0;
        bool quoted = false;
        for (int i = 0; i < json.Length; i++)
        {
            char c = json[i];
            if (quoted)
            {
                sb.Append(c);
                if (c == '\\' && i + 1 < json.Length) sb.Append(json[++i]);
                else if (c == '"') quoted = false;
                continue;
            }
            switch (c)
            {
                case '"':
                    quoted = true;
                    sb.Append(c);
                    break;
                case '{':
                case '[':
                    int next = i + 1;
                    while (next < json.Length && char.IsWhiteSpace(json[next])) next++;
                    if (next < json.Length && (json[next] == '}' || json[next] == ']'))
                    {
                        sb.Append(c).Append(json[next]);
                        i = next;
                        break;
                    }
                    sb.Append(c);
                    NewLine(sb, ++depth);
                    break;
                case '}':
                case ']':
                    NewLine(sb, --depth);
                    sb.Append(c);
                    break;
                case ',':
                    sb.Append(c);
                    NewLine(sb, depth);
                    break;
                case ':':
                    sb.Append(": ");
                    break;
                default:
                    if (!char.IsWhiteSpace(c)) sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }

    static void NewLine(StringBuilder sb, int depth)
    {
        sb.Append('\n').Append(' ', depth * 4);
    }
}
