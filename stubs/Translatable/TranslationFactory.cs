// Stand-in for the Translatable library: translation classes whose string properties are filled from a
// gettext catalog (.po text file), keeping the class's own English text where the catalog has none.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Translatable
{
    public interface ITranslatable
    {
    }

    public interface ITranslationFactory
    {
        T CreateTranslation<T>() where T : ITranslatable, new();
    }

    public class TranslationFactory : ITranslationFactory
    {
        // Key: msgctxt + '\u0004' + msgid (the gettext convention), value: msgstr.
        private readonly Dictionary<string, string> _catalog = new Dictionary<string, string>();

        /// <param name="catalogFile">The .po file of the language; null or a missing file means no catalog.</param>
        public TranslationFactory(string catalogFile)
        {
            if (!string.IsNullOrEmpty(catalogFile) && File.Exists(catalogFile))
                Parse(File.ReadAllLines(catalogFile, Encoding.UTF8));
        }

        /// <summary>
        /// Looks up each writable string property of T under msgctxt = the name of the class that declares it and
        /// msgid = its English text.
        /// </summary>
        public T CreateTranslation<T>() where T : ITranslatable, new()
        {
            var translation = new T();
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.PropertyType == typeof(string) && p.CanRead && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0);

            foreach (var property in properties)
            {
                var english = (string)property.GetValue(translation);
                if (english != null && _catalog.TryGetValue(property.DeclaringType.Name + '\u0004' + english, out var translated))
                    property.SetValue(translation, translated);
            }

            return translation;
        }

        /// <summary>
        /// Reads msgctxt/msgid/msgstr entries, with "..." continuation lines. Comments (#), blank lines
        /// and other keywords (plural forms) are skipped; the header (empty msgid) is ignored.
        /// </summary>
        private void Parse(IEnumerable<string> lines)
        {
            var entry = new string[3]; // msgctxt, msgid, msgstr
            var field = -1;

            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;

                if (line[0] == '"')
                {
                    if (field >= 0)
                        entry[field] += Unquote(line);
                    continue;
                }

                var space = line.IndexOf(' ');
                var keyword = space < 0 ? line : line.Substring(0, space);
                var newField = keyword == "msgctxt" ? 0 : keyword == "msgid" ? 1 : keyword == "msgstr" ? 2 : -1;

                if (newField < 2 && entry[2] != null)
                {
                    Add(entry);
                    entry = new string[3];
                }

                field = newField;
                if (field >= 0)
                    entry[field] = space < 0 ? "" : Unquote(line.Substring(space + 1).Trim());
            }

            Add(entry);
        }

        private void Add(string[] entry)
        {
            if (!string.IsNullOrEmpty(entry[1]) && !string.IsNullOrEmpty(entry[2]))
                _catalog[(entry[0] ?? "") + '\u0004' + entry[1]] = entry[2];
        }

        private static string Unquote(string quoted)
        {
            var text = new StringBuilder();
            for (var i = 1; i < quoted.Length - 1; i++)
            {
                var c = quoted[i];
                if (c == '\\' && i + 1 < quoted.Length - 1)
                {
                    c = quoted[++i];
                    c = c == 'n' ? '\n' : c == 't' ? '\t' : c == 'r' ? '\r' : c;
                }

                text.Append(c);
            }

            return text.ToString();
        }
    }
}
