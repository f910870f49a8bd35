// Stand-in for the ArabicSupport plug-in's ArabicFixer (not on this machine), written from the
// Unicode rules: each Arabic letter takes its contextual form from the Arabic Presentation
// Forms-B block (isolated, final, initial, medial), lam with alef takes the ligature, and each
// line is put in display order: right to left, with runs of Latin letters and digits kept left
// to right.
using System.Collections.Generic;
using System.Text;

namespace ArabicSupport
{
    public class ArabicFixer
    {
        // For each letter U+0621..U+064A, its first form in Presentation Forms-B and how many forms
        // it has: 1 (never joins), 2 (joins only to the letter before it: alef, dal, thal, reh,
        // zain, waw ...) or 4 (joins on both sides).
        static readonly Dictionary<char, KeyValuePair<char, int>> _forms = Forms();

        static Dictionary<char, KeyValuePair<char, int>> Forms()
        {
            // Form counts of U+0621..U+063A, then of U+0641..U+064A.
            int[] counts =
            {
                1, 2, 2, 2, 2, 4, 2, 4, 2, 4, 4, 4, 4, 4, 2, 2, 2, 2, 4, 4, 4, 4, 4, 4, 4, 4,
                4, 4, 4, 4, 4, 4, 4, 2, 2, 4
            };
            Dictionary<char, KeyValuePair<char, int>> forms = new Dictionary<char, KeyValuePair<char, int>>();
            char form = '\uFE80';
            for (int i = 0; i < counts.Length; i++)
            {
                char letter = (char)(i < 26 ? 0x0621 + i : 0x0641 + i - 26);
                forms[letter] = new KeyValuePair<char, int>(form, counts[i]);
                form = (char)(form + counts[i]);
            }
            return forms;
        }

        const char Lam = '\u0644', Tatweel = '\u0640';

        // Lam followed by one of these alefs makes one ligature (isolated form; the next is final).
        static readonly Dictionary<char, char> _lamAlef = new Dictionary<char, char>
        {
            { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' }
        };

        public static string Fix(string str)
        {
            if (string.IsNullOrEmpty(str)) return str;
            string[] lines = str.Split('\n');
            for (int i = 0; i < lines.Length; i++) lines[i] = Order(Shape(lines[i]));
            return string.Join("\n", lines);
        }

        // Harakat and other marks sit on a letter and do not break its joining.
        static bool Transparent(char c) { return (c >= '\u064B' && c <= '\u065F') || c == '\u0670'; }

        static bool JoinsBefore(char c) { return c == Tatweel || (_forms.ContainsKey(c) && _forms[c].Value > 1); }
        static bool JoinsAfter(char c) { return c == Tatweel || (_forms.ContainsKey(c) && _forms[c].Value == 4); }

        static int Neighbour(string s, int i, int step)
        {
            for (i += step; i >= 0 && i < s.Length; i += step)
                if (!Transparent(s[i])) return i;
            return -1;
        }

        static string Shape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (!_forms.ContainsKey(c))
                {
                    b.Append(c);
                    continue;
                }
                int prev = Neighbour(s, i, -1), next = Neighbour(s, i, 1);
                bool joinPrev = prev >= 0 && JoinsAfter(s[prev]);
                char alef;
                if (c == Lam && next >= 0 && _lamAlef.TryGetValue(s[next], out alef))
                {
                    b.Append((char)(alef + (joinPrev ? 1 : 0)));
                    for (int k = i + 1; k < next; k++) b.Append(s[k]);
                    i = next;
                    continue;
                }
                bool joinNext = next >= 0 && JoinsAfter(c) && JoinsBefore(s[next]);
                KeyValuePair<char, int> f = _forms[c];
                int offset = joinPrev && f.Value > 1 ? (joinNext ? 3 : 1) : (joinNext ? 2 : 0);
                b.Append((char)(f.Key + offset));
            }
            return b.ToString();
        }

        // Arabic (including its presentation forms) reads right to left; Latin letters and digits
        // left to right; other characters take the direction of the letters on both sides when
        // those agree on left to right, else right to left.
        static bool Rtl(char c)
        {
            return (c >= '\u0600' && c <= '\u06FF' && !(c >= '\u0660' && c <= '\u0669'))
                || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFC');
        }
        static bool Ltr(char c) { return !Rtl(c) && char.IsLetterOrDigit(c); }

        static string Order(string s)
        {
            bool[] ltr = new bool[s.Length];
            for (int i = 0; i < s.Length; i++)
            {
                if (Ltr(s[i])) ltr[i] = true;
                else if (!Rtl(s[i]))
                {
                    int before = i - 1, after = i + 1;
                    while (before >= 0 && !Ltr(s[before]) && !Rtl(s[before])) before--;
                    while (after < s.Length && !Ltr(s[after]) && !Rtl(s[after])) after++;
                    ltr[i] = before >= 0 && after < s.Length && Ltr(s[before]) && Ltr(s[after]);
                }
            }
            StringBuilder b = new StringBuilder();
            for (int i = s.Length - 1; i >= 0; )
            {
                if (!ltr[i])
                {
                    b.Append(Mirror(s[i--]));
                    continue;
                }
                int end = i;
                while (i >= 0 && ltr[i]) i--;
                b.Append(s, i + 1, end - i);
            }
            return b.ToString();
        }

        // Brackets read right to left are drawn facing the other way.
        static char Mirror(char c)
        {
            const string pairs = "()[]{}<>";
            int k = pairs.IndexOf(c);
            return k < 0 ? c : pairs[k ^ 1];
        }
    }
}
