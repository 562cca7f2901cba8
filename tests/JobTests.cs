/*
 * Runs Program.checkCsvFile and Program.Main against Shift-JIS CSV files written into a fresh temp
 * folder, then asserts on the message boxes shown and on the files that were renamed, split or
 * left in place. Boxes runs an action while a WinForms timer closes each message box that opens,
 * after recording its caption and text, and answers it with a chosen DialogResult. Check and Main
 * wrap Boxes around the two entry points. Csv, Large and Write build the inputs, and SplitFiles
 * reads back split output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace bralevel
{
    /// <summary>
    /// ドロップチェッカーの各ジョブを、一時フォルダに書いたShift-JISのCSVで確かめます
    /// </summary>
    public class JobTests : IDisposable
    {
        /// <summary>
        /// Fixtures are written and read back in this encoding, so byte limits in the content
        /// checks count Shift-JIS bytes. For example, 'あ' takes two bytes.
        /// </summary>
        static readonly Encoding SJIS = Encoding.GetEncoding("Shift_JIS");
        /// <summary>
        /// CAT_HEADER is a prefix of this header. The large-file theory uses it for item files as
        /// well.
        /// </summary>
        const string ITEM_HEADER = "コントロールカラム,商品管理番号（商品URL）,商品番号,商品名,販売価格,PC用キャッチコピー";
        const string SELECT_HEADER = "項目選択肢用コントロールカラム,商品管理番号（商品URL）,選択肢タイプ,Select/Checkbox用項目名,Select/Checkbox用選択肢";
        const string CAT_HEADER = "コントロールカラム,商品管理番号（商品URL）,商品名";
        /// <summary>
        /// This text is shown when every check passes and the file is renamed for upload.
        /// </summary>
        const string RENAMED = "ファイルの形式が正しいことを確認し、ファイル名を変更しました。";

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder under the
        /// temp path.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "bralevel-" + Guid.NewGuid().ToString("N"));

        public JobTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // The delete is recursive, so split-output subfolders are removed too.
            Directory.Delete(dir, true);
        }

        string Write(string name, string text)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, text, SJIS);
            return path;
        }

        string Csv(string name, params string[] lines)
        {
            // Every line, including the last, ends with CRLF. LastRowEndingWithAnEmptyFieldIsRead
            // calls Write directly to leave that final CRLF off.
            return Write(name, string.Join("\r\n", lines) + "\r\n");
        }

        /// <summary>
        /// Writes the header, then row(i) for i from 0 to rows - 1, each ending in CRLF.
        /// </summary>
        string Large(string name, string header, int rows, Func<int, string> row)
        {
            StringBuilder sb = new StringBuilder(header + "\r\n");
            for (int i = 0; i < rows; i++)
            {
                sb.Append(row(i) + "\r\n");
            }
            return Write(name, sb.ToString());
        }

        /// <summary>
        /// actionを実行し、開いたメッセージボックスに順にanswerで答えます。（キャプション、本文）を返します
        /// </summary>
        static List<(string caption, string text)> Boxes(Action action, Func<DialogResult> answer)
        {
            List<(string caption, string text)> boxes = new List<(string caption, string text)>();
            Timer timer = new Timer { Interval = 20 };
            timer.Tick += (sender, e) =>
            {
                // The forms are copied into a list first, because closing a form changes OpenForms
                // while it is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Every open form is expected to be the program's message box form, which
                    // carries a private msgbox_text field.
                    FieldInfo field = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    boxes.Add((form.Text, (string)field.GetValue(form)));
                    // answer is called once per box, in the order the boxes appear.
                    form.DialogResult = answer();
                    form.Close();
                }
            };
            timer.Start();
            try
            {
                // The action runs on the test thread. The timer can only tick while a modal box
                // runs its message loop, so boxes are captured and closed from inside this call.
                action();
            }
            finally
            {
                // Disposing in finally stops the timer even if the action throws, so it cannot
                // answer boxes from a later test.
                timer.Dispose();
            }
            return boxes;
        }

        static List<(string caption, string text)> Boxes(Action action, params DialogResult[] answers)
        {
            Queue<DialogResult> queue = new Queue<DialogResult>(answers);
            // Once the given answers run out, every further box gets OK.
            return Boxes(action, () => queue.Count > 0 ? queue.Dequeue() : DialogResult.OK);
        }

        static List<(string caption, string text)> Check(string path, params DialogResult[] answers)
        {
            return Boxes(() => Program.checkCsvFile(path), answers);
        }

        static List<(string caption, string text)> Main(params string[] args)
        {
            // Main is non-public, so it is reached by reflection. args is wrapped in object[] so
            // the whole array is passed as Main's single parameter.
            MethodInfo main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return Boxes(() => main.Invoke(null, new object[] { args }));
        }

        [Fact]
        public void StartTakesOneExistingPath()
        {
            string path = Csv("dl-item-1.csv", ITEM_HEADER, "u,A-1,1,商品一,1000,");
            // With no argument, or with two, no box appears and the file is left alone.
            Assert.Empty(Main());
            Assert.Empty(Main(path, path));
            Assert.True(File.Exists(path));
            Assert.Equal("指定したファイルは存在しません。", Main(Path.Combine(dir, "dl-item-2.csv")).Single().text);
        }

        [Fact]
        public void FileNameGatePicksTheType()
        {
            // A name without one of the listed prefixes is refused, and the file stays where it
            // is.
            string wrong = Csv("item-1.csv", ITEM_HEADER, "u,A-1,1,商品一,1000,");
            Assert.Equal("ファイル名は、以下のいずれかで始まり、csv で終わっている必要があります。\r\ndl-item\r\ndl-select\r\ndl-item-cat\r\n", Check(wrong).Single().text);
            Assert.True(File.Exists(wrong));

            // The prefix and extension match regardless of case. Since the file becomes
            // item-cat.csv, dl-item-cat is chosen over the shorter dl-item.
            Assert.Equal(RENAMED, Check(Csv("DL-Item-Cat-1.CSV", CAT_HEADER, "u,A-1,商品一")).Single().text);
            Assert.True(File.Exists(Path.Combine(dir, "item-cat.csv")));
        }

        [Fact]
        public void HeaderMustHoldOnlyTheTypesColumns()
        {
            // A sixth column that does not belong to the select type is reported by its position
            // and name.
            string path = Csv("dl-select-1.csv", SELECT_HEADER + ",商品名", "u,S-1,s,サイズ,S,x");
            Assert.Equal("6列目の列名が正しくないです。商品名\r\n", Check(path).Single().text);
            Assert.True(File.Exists(path));

            // In the empty-file message, the path follows the text with no separator.
            string empty = Write("dl-item-1.csv", "");
            Assert.Equal("ファイルの中身が空です。" + empty, Check(empty).Single().text);
        }

        [Fact]
        public void ContentCheckOfItemAndSelectFiles()
        {
            // Row A-1 has ① in the catch copy and 128 'あ' (256 bytes) in the name, so both errors
            // are reported, catch copy first. Row A-2 is 127 'あ' plus 'a', exactly 255 bytes, and
            // passes.
            string item = Csv("dl-item-1.csv", ITEM_HEADER,
                "u,A-1,1," + new string('あ', 128) + ",1000,①",
                "u,A-2,2," + new string('あ', 127) + "a,1000,");
            Assert.Equal("2行目（商品管理番号：A-1）、PC用キャッチコピー列：機種依存文字が含まれています。\r\n"
                + "2行目（商品管理番号：A-1）、商品名列：文字数オーバーです。255バイト以内でお願いします。\r\n", Check(item).Single().text);
            Assert.True(File.Exists(item));

            // Thirty-three ASCII bytes exceed the 32-byte limit on the item name.
            string select = Csv("dl-select-1.csv", SELECT_HEADER, "u,S-1,s," + new string('a', 33) + ",S");
            Assert.Equal("2行目（商品管理番号：S-1）、Select/Checkbox用項目名列：文字数オーバーです。32バイト以内でお願いします。\r\n", Check(select).Single().text);
            Assert.True(File.Exists(select));

            // The same 256-byte name with ① passes in a category file, so these content checks do
            // not apply to that type.
            Assert.Equal(RENAMED, Check(Csv("dl-item-cat-1.csv", CAT_HEADER, "u,A-1," + new string('あ', 128) + "①")).Single().text);
        }

        [Fact]
        public void DeleteRowsAreRefusedInItemAndConfirmedElsewhere()
        {
            // Row numbers count the header as row 1. An item file with a d row gets one box only,
            // and nothing is renamed.
            string item = Csv("dl-item-1.csv", ITEM_HEADER, "u,A-1,1,商品一,1000,", "d,A-2,2,商品二,1000,");
            Assert.Equal("3行目（商品管理番号：A-2）：コントロールカラム列がd（削除）になっていいます。 \r\n\r\n"
                + "コントロールカラムにdが含まれています。商品を削除してはいけません。\r\n", Check(item).Single().text);
            Assert.True(File.Exists(item));

            string select = Csv("dl-select-1.csv", SELECT_HEADER, "d,S-1,s,サイズ,S");
            // A select file asks for confirmation instead. Cancel leaves the file in place. On a
            // second run, OK leads to the rename box at index 1 and select.csv is created.
            var box = Check(select, DialogResult.Cancel).Single();
            Assert.Equal("削除確認", box.caption);
            Assert.Equal("2行目（商品管理番号：S-1）：項目選択肢用コントロールカラム列がd（削除）になっていいます。 \r\n\r\n"
                + "コントロールカラムにdが含まれています。削除しても問題ないですか？\r\n", box.text);
            Assert.True(File.Exists(select));
            Assert.Equal(RENAMED, Check(select, DialogResult.OK)[1].text);
            Assert.True(File.Exists(Path.Combine(dir, "select.csv")));

            // With eleven d rows, a single summary confirmation replaces the per-row listing.
            string cat = Csv("dl-item-cat-1.csv", new[] { CAT_HEADER }.Concat(Enumerable.Range(1, 11).Select(i => "d,A-" + i + ",商品")).ToArray());
            var boxes = Check(cat, DialogResult.OK);
            Assert.Equal(("削除確認", "11件以上、コントロールカラムにdが含まれています！！！\r\n\r\n削除しても問題ないです？"), boxes[0]);
            Assert.Equal(RENAMED, boxes[1].text);
        }

        [Fact]
        public void LastRowEndingWithAnEmptyFieldIsRead()
        {
            // The last row has no trailing CRLF and ends with an empty field, yet its d is still
            // detected.
            string item = Write("dl-item-1.csv", ITEM_HEADER + "\r\nu,A-1,1,商品一,1000,\r\nd,A-2,2,商品二,1000,");
            Assert.Contains("3行目（商品管理番号：A-2）：コントロールカラム列がd（削除）になっていいます。", Check(item).Single().text);
            Assert.True(File.Exists(item));
        }

        [Fact]
        public void RenameForUploadUnlessTheNameIsTaken()
        {
            string path = Csv("dl-item-1.csv", ITEM_HEADER, "u,A-1,1,商品一,1000,");
            byte[] bytes = File.ReadAllBytes(path);
            Assert.Equal(RENAMED, Main(path).Single().text);
            Assert.False(File.Exists(path));
            // The rename keeps the bytes unchanged.
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, "item.csv")));

            string second = Csv("dl-item-2.csv", ITEM_HEADER, "u,A-2,2,商品二,1000,");
            // An existing item.csv blocks the rename, and both files stay as they were.
            Assert.Equal("item.csvが既に存在します。削除か移動してから再度実行してください。", Main(second).Single().text);
            Assert.True(File.Exists(second));
            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(dir, "item.csv")));
        }

        string[][] SplitFiles(string folder, string name)
        {
            // Folder names sort in part order, so index 0 is the first part.
            return Directory.GetDirectories(dir, folder + "*").OrderBy(d => d)
                .Select(d => File.ReadAllLines(Path.Combine(d, name), SJIS)).ToArray();
        }

        [Theory]
        [InlineData("dl-item-1.csv", "itemcsv", "item.csv")]
        [InlineData("dl-item-cat-1.csv", "itemcatcsv", "item-cat.csv")]
        public void LargeFileIsSplitIntoFolders(string name, string folder, string outName)
        {
            // This is 50001 data rows. The first part holds the header plus A-0 to A-49998 (50000
            // lines), and the second holds A-49999 and A-50000. The original file stays, and the
            // quoted comma survives.
            string path = Large(name, CAT_HEADER, 50001, i => "u,A-" + i + ",\"商品,一\"");
            Assert.Equal("ファイルの形式が正しいことを確認し、ファイルを分割して出力しました。", Check(path).Single().text);
            Assert.True(File.Exists(path));
            // Max picks the last folder by name, which ends in 2_ and twelve digits.
            Assert.Matches("^" + folder + "2_[0-9]{12}$", Path.GetFileName(Directory.GetDirectories(dir).Max()));

            string[][] files = SplitFiles(folder, outName);
            Assert.Equal(new[] { 50000, 3 }, files.Select(f => f.Length));
            Assert.All(files, f => Assert.Equal(CAT_HEADER, f[0]));
            Assert.Equal("u,A-49998,\"商品,一\"", files[0][49999]);
            Assert.Equal("u,A-50000,\"商品,一\"", files[1][2]);
        }

        [Fact]
        public void LargeSelectFileKeepsEachProductInOneFile()
        {
            // Rows 0–49997 are S-1 (49998 rows) and rows 49998–50000 are S-2. All three S-2 rows
            // move to the second part, even though the first part has room for one more row.
            string path = Large("dl-select-1.csv", SELECT_HEADER, 50001, i => "u," + (i < 49998 ? "S-1" : "S-2") + ",s,サイズ," + i);
            Assert.Equal("ファイルの形式が正しいことを確認し、ファイルを分割して出力しました。", Check(path).Single().text);

            string[][] files = SplitFiles("selectcsv", "select.csv");
            Assert.Equal(new[] { 49999, 4 }, files.Select(f => f.Length));
            Assert.Equal(SELECT_HEADER, files[1][0]);
            Assert.Equal("u,S-2,s,サイズ,49998", files[1][1]);

            // 50000 rows of one product cannot fit into a single part, so the split fails.
            string tooLarge = Large("dl-select-2.csv", SELECT_HEADER, 50000, i => "u,S-1,s,サイズ," + i);
            Assert.Equal("ファイル分割中にエラーが発生しました。\r\n", Check(tooLarge).Single().text);
        }

        [Fact]
        public void ElevenErrorsGoToALogOnTheDesktop()
        {
            // A header-only file with eleven wrong column names produces eleven errors.
            string path = Csv("dl-item-1.csv", string.Join(",", Enumerable.Range(1, 11).Select(i => "列" + i)));
            string logFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "ドロップチェッカー楽天版_エラーログ");
            // Taking a snapshot first means only the newly written log is picked up and then
            // deleted.
            string[] before = Directory.Exists(logFolder) ? Directory.GetFiles(logFolder) : new string[0];

            Assert.Equal("エラーが11件以上になりましたのでエラーログを出力しました。詳しくはエラーログをご確認ください。", Check(path).Single().text);
            string log = Directory.GetFiles(logFolder).Except(before).Single();
            string text = File.ReadAllText(log, SJIS);
            File.Delete(log);
            Assert.Matches("^ドロップチェッカー楽天版_エラーログ_.*秒\\.txt$", Path.GetFileName(log));
            Assert.StartsWith("1列目の列名が正しくないです。列1\r\n", text);
            Assert.EndsWith("11列目の列名が正しくないです。列11\r\n", text);
        }

        [Fact]
        public void CsvUtilReadsAndWritesShiftJisCsv()
        {
            // The values contain a comma, quotes and a CRLF, which convertToCSVString must quote
            // so they read back intact.
            string[] values = { "3", "a,\"b\"", "日本\r\n語" };
            string path = Write("values.csv", "名,値,備考\r\n1,\"a,\"\"b\"\"\",x\r\n2,\"日本\r\n語\",\r\n"
                + string.Join(",", values.Select(v => CSVUtil.convertToCSVString(v))) + "\r\n");

            Assert.Equal<IEnumerable<string>>(new[] { new[] { "名", "値", "備考" }, new[] { "1", "a,\"b\"", "x" }, new[] { "2", "日本\r\n語", "" }, values },
                CSVUtil.getListListFromCsvFile1(path));
            Assert.Equal("\"\"", CSVUtil.convertToCSVString(""));
            // Dropping 値 with the arguments 1 and 1 yields only the row for 1, without the header.
            Assert.Equal<IEnumerable<string>>(new[] { new[] { "1", "x" } }, CSVUtil.getListListFromCsvFile1(path, new List<string> { "値" }, 1, 1));
            Assert.Equal("日本\r\n語", CSVUtil.getDictionaryListFromCsvFile(path)[1]["値"]);
            Assert.Equal("x", CSVUtil.getDictionaryDictionaryFromCsvFile(path, "名")["1"]["備考"]);
            // The value of the 値 column for each data row, in file order.
            Assert.Equal(new[] { "a,\"b\"", "日本\r\n語", "a,\"b\"" }, CSVUtil.getStringListFromCsvFile(path, "値"));
            Assert.Equal("x", CSVUtil.getDictionaryListFromCsvFile(Csv("one.csv", "名,値", "1,x"), new List<string> { "1" }, "名").Single()["値"]);
            Assert.Equal("", CSVUtil.getDictionaryListFromCsvFileForツボール(path, new List<string> { "2" }, "名").Single()["備考"]);
            string utf8 = Path.Combine(dir, "utf8.csv");
            File.WriteAllText(utf8, "名,値\r\n日本,1\r\n語,2\r\n", new UTF8Encoding(false));
            // With UTF-8 given explicitly, dropping 値 with the arguments 0 and 1 leaves only the
            // row for 日本.
            Assert.Equal(new Dictionary<string, string> { { "名", "日本" } }, CSVUtil.getDictionaryListFromCsvFile(utf8, Encoding.UTF8, new List<string> { "値" }, 0, 1).Single());

            string cwd = Environment.CurrentDirectory;
            // The working directory is switched to the temp folder for the call. The finally block
            // restores it for later tests.
            Environment.CurrentDirectory = dir;
            try
            {
                Assert.Equal("b", CSVUtil.getDictionaryListFromCsvStr("a\r\nb\r\n")[0]["a"]);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void CsvUtilAsksAgainWhileTheFileIsLocked()
        {
            string path = Csv("locked.csv", "a", "b");
            List<List<string>> rows = null;
            // FileShare.None makes any other open of the file fail until lockStream is disposed.
            using (FileStream lockStream = new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
                // Answering Cancel to the retry prompt makes the read throw Exception.
                var cancelled = Boxes(() => Assert.Throws<Exception>(() => CSVUtil.getListListFromCsvFile1(path)), DialogResult.Cancel);
                Assert.Equal("ファイル\r\n" + path + "\r\nが開けません。閉じてからOKボタンを押してください。", cancelled.Single().text);

                // The answer releases the lock before pressing OK, so the retry succeeds after
                // exactly one prompt.
                var retried = Boxes(() => rows = CSVUtil.getListListFromCsvFile1(path), () => { lockStream.Dispose(); return DialogResult.OK; });
                Assert.Single(retried);
            }
            Assert.Equal<IEnumerable<string>>(new[] { new[] { "a" }, new[] { "b" } }, rows);
        }
    }
}
