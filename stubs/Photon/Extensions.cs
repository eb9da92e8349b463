// Stand-in for PUN classic's Extensions class: ToStringFull() on a property table.
using System.Collections;
using System.Text;

public static class Extensions
{
    public static string ToStringFull(this IDictionary origin)
    {
        if (origin == null)
        {
            return "null";
        }
        StringBuilder sb = new StringBuilder("{");
        bool first = true;
        foreach (DictionaryEntry entry in origin)
        {
            if (!first)
            {
                sb.Append(", ");
            }
            first = false;
            sb.AppendFormat("({0}){1}=({2}){3}", entry.Key.GetType().Name, entry.Key,
                entry.Value == null ? "null" : entry.Value.GetType().Name, entry.Value);
        }
        sb.Append("}");
        return sb.ToString();
    }
}
