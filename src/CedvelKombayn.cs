/*
 * Loads one or more delimited text files into in-memory tables, merges them into one table by
 * matching column names without regard to case, shows the merge in a read-only grid and writes it
 * back as delimited text. Each opened file is parsed with the separator selected at that moment
 * and appended to a list that keeps growing. After every open, the merged table is rebuilt from
 * scratch from all files so far. Saving writes the last merged table with the separator selected
 * at save time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ObleRio.CedvelKombayn
{
    // ---------- Cədvəl modeli ----------
    class Table
    {
        public string Name = "";
        public List<string> Head = new List<string>();
        /// <summary>
        /// Every row built by Parse or by the merge has exactly one cell per header entry, so an
        /// index returned by Col is valid for any row of that table.
        /// </summary>
        public List<string[]> Rows = new List<string[]>();

        /// <summary>
        /// Returns the first header index that matches name ignoring case, or -1; with duplicate
        /// headers, the later copies are never found.
        /// </summary>
        public int Col(string name)
        {
            for (int i = 0; i < Head.Count; i++)
                if (string.Equals(Head[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            return -1;
        }

        public static Table Parse(string text, string name, char sep)
        {
            var t = new Table { Name = name };
            var lines = SplitRecords(text);
            if (lines.Count == 0) return t;
            t.Head = SplitLine(lines[0], sep);
            for (int i = 1; i < lines.Count; i++)
            {
                if (lines[i].Length == 0) continue;
                var f = SplitLine(lines[i], sep);
                var row = new string[t.Head.Count];
                for (int j = 0; j < row.Length; j++) row[j] = j < f.Count ? f[j] : "";
                t.Rows.Add(row);
            }
            return t;
        }

        /// <summary>
        /// Splits on newlines that lie outside double quotes, so a quoted field may span several
        /// lines. Quote characters are kept for SplitLine to interpret; a doubled quote toggles the
        /// flag twice and leaves it unchanged. A trailing carriage return is trimmed, so CRLF and
        /// LF files split the same way.
        /// </summary>
        static List<string> SplitRecords(string text)
        {
            var res = new List<string>();
            var cur = new StringBuilder();
            bool q = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"') { q = !q; cur.Append(c); }
                else if (c == '\n' && !q) { res.Add(cur.ToString().TrimEnd('\r')); cur.Clear(); }
                else cur.Append(c);
            }
            // The last record is added only if it is non-empty, so a final newline does not create
            // an extra blank record.
            if (cur.Length > 0) res.Add(cur.ToString().TrimEnd('\r'));
            return res;
        }

        /// <summary>
        /// Inside quotes, a doubled quote gives one literal quote and the separator is ordinary
        /// text; outside quotes, a quote starts quoting. With sep ';' the line a;"b;""c""" gives
        /// [a, b;"c"].
        /// </summary>
        static List<string> SplitLine(string line, char sep)
        {
            var res = new List<string>();
            var cur = new StringBuilder();
            bool q = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (q)
                {
                    if (c == '"')
                    {
                        if (i + 1 < line.Length && line[i + 1] == '"') { cur.Append('"'); i++; }
                        else q = false;
                    }
                    else cur.Append(c);
                }
                else if (c == '"') q = true;
                else if (c == sep) { res.Add(cur.ToString()); cur.Clear(); }
                else cur.Append(c);
            }
            // The final field is always added, so an empty line gives one empty field and a
            // trailing separator gives a trailing empty field.
            res.Add(cur.ToString());
            return res;
        }

        public string ToCsv(char sep)
        {
            string E(string s)
            {
                s = s ?? "";
                // Quotes a value only when it holds the separator, a quote or a newline, doubling
                // any inner quotes: with ';' the value x;"y" is written as "x;""y""". A null value
                // is written as empty.
                if (s.IndexOf(sep) < 0 && s.IndexOf('"') < 0 && s.IndexOf('\n') < 0) return s;
                return "\"" + s.Replace("\"", "\"\"") + "\"";
            }
            // The header comes first, then each row, and every line ends with CRLF.
            var sb = new StringBuilder(string.Join(sep.ToString(), Head.Select(E))).Append("\r\n");
            foreach (var r in Rows) sb.Append(string.Join(sep.ToString(), r.Select(E))).Append("\r\n");
            return sb.ToString();
        }
    }

    // ---------- Əsas pəncərə ----------
    class MainForm : KyForm
    {
        /// <summary>
        /// Adds the separator picker and the open and save buttons to the inherited header strip,
        /// and fills the body with the grid.
        /// </summary>
        public MainForm() : base("Cədvəl Kombayn", "CSV cədvəllərini sütun adlarına görə birləşdirir",
            "Cədvəl Kombayn bir neçə CSV faylını açır, sütunları adlarına görə (böyük-kiçik hərfə baxmadan) uyğunlaşdırır, hamısını bir cədvəldə göstərir və nəticəni CSV kimi saxlayır.")
        {
            // The item order here must match the character array in S, which is indexed by
            // SelectedIndex.
            Sep.Items.AddRange(new object[] { "; nöqtəli vergül", ", vergül", "Tab" }); Sep.SelectedIndex = 0;
            HeaderButtons.Controls.Add(new Label { Text = "Ayırıcı:", AutoSize = true, Margin = new Padding(12, 4, 0, 0) });
            HeaderButtons.Controls.Add(Sep);
            HeaderButtons.Controls.Add(Ky.Btn("Cədvəl aç", true, (s, e) =>
            {
                // Multiselect lets several files be opened and merged in one step.
                using (var d = new OpenFileDialog { Multiselect = true, Filter = "CSV və mətn faylları|*.csv;*.txt|Bütün fayllar|*.*" })
                    if (d.ShowDialog(this) == DialogResult.OK) Open(d.FileNames);
            }));
            HeaderButtons.Controls.Add(Ky.Btn("Saxla", false, (s, e) =>
            {
                using (var d = new SaveFileDialog { Filter = "CSV faylı|*.csv", DefaultExt = "csv" })
                    if (d.ShowDialog(this) == DialogResult.OK) Save(d.FileName);
            }));
            Body.Controls.Add(Grid);
        }

        /// <summary>
        /// Holds every table opened since start and is never cleared, so each open adds to the
        /// merge.
        /// </summary>
        readonly List<Table> Tables = new List<Table>();
        /// <summary>
        /// The merged result; Combine replaces it and Save writes it.
        /// </summary>
        Table All = new Table();
        readonly ComboBox Sep = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 130, Margin = new Padding(6, 1, 0, 0) };
        readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false, BackgroundColor = Color.White };

        /// <summary>
        /// Maps the picker index to a separator: 0 gives ';', 1 gives ',', and 2 gives a tab.
        /// </summary>
        char S => new[] { ';', ',', '\t' }[Sep.SelectedIndex];

        public void Open(IEnumerable<string> files)
        {
            // Each file is parsed with the separator selected when it is opened, and the table is
            // named by its file name alone.
            foreach (var f in files) Tables.Add(Table.Parse(File.ReadAllText(f), Path.GetFileName(f), S));
            Combine();
        }

        public void Save(string file)
        {
            // Encoding.UTF8 writes a byte order mark before the text.
            File.WriteAllText(file, All.ToCsv(S), Encoding.UTF8);
            Status = "Saxlanıldı: " + file;
        }

        // sütunlar adlarına görə: birincinin sütunları, sonra yeniləri; çatışmayan xana boş qalır
        void Combine()
        {
            All = new Table();
            // Builds the union of columns in first-seen order. For example, heads [Ad, Qiymət] and
            // [ad, Say] give [Ad, Qiymət, Say], keeping the first spelling.
            foreach (var t in Tables)
                foreach (var h in t.Head) if (All.Col(h) < 0) All.Head.Add(h);
            foreach (var t in Tables)
            {
                // map[k] is this table's index for merged column k, or -1. For the second table
                // above it is [0, -1, 1], so its row [x, 5] becomes [x, "", 5].
                var map = All.Head.Select(t.Col).ToArray();
                foreach (var r in t.Rows) All.Rows.Add(map.Select(i => i < 0 ? "" : r[i]).ToArray());
            }
            // Grid rows are cleared and the columns reset to the merged header before rows are
            // added, since each added row supplies one value per column.
            Grid.Rows.Clear(); Grid.ColumnCount = All.Head.Count;
            for (int i = 0; i < All.Head.Count; i++) Grid.Columns[i].HeaderText = All.Head[i];
            foreach (var r in All.Rows) Grid.Rows.Add(r);
            // The status lists the source file names, followed by the merged row and column
            // counts.
            Status = string.Join(", ", Tables.Select(t => t.Name)) + " · " + All.Rows.Count + " sətir, " + All.Head.Count + " sütun";
        }
    }

    static class Program
    {
        /// <summary>
        /// Windows Forms and its file dialogs need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
