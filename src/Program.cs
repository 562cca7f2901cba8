/*
 * Validates one CSV export named on the command line, then either renames it to a fixed name or
 * writes it out again in several parts. The file name picks one of three layouts, and checkCsvFile
 * runs the checks in order: header names against that layout's column list, then Shift_JIS byte
 * length and platform-dependent characters in selected columns, then rows whose control column
 * holds d. Header and content errors end the run through showError. Rows marked d are refused for
 * item files and need user confirmation for the other two types. Files with at least
 * MAX_LINE_NUMBER records are written in Shift_JIS parts under timestamped folders beside the
 * input; smaller files are moved to the fixed name. The column lists, byte caps, line cap and
 * regex are static fields that all of these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace bralevel
{
    /// <summary>
    /// Holds only static state and methods; all work runs from Main through checkCsvFile.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Name patterns, matched case-insensitively against the file name only. The index of the
        /// matching pattern is the file type (0 item, 1 select, 2 item-cat), and checkCsvFile uses
        /// it to pick column lists, byte caps, the control column and output names.
        /// </summary>
        static List<string> FILE_NAME_REGEX_LIST = new List<string> { "^dl-item[^\\.]*.csv$", "^dl-select.*?.csv$", "^dl-item-cat.*?.csv$" };

        /// <summary>
        /// Allowed header names for type 0. The header check only tests membership, so it does not
        /// check column order, missing columns or repeated columns.
        /// </summary>
        static List<string> STRING_LIST_ITEM_COLUMN_NAME = new List<string> { "コントロールカラム", "商品管理番号（商品URL）", "商品番号", "全商品ディレクトリID", "タグID", "PC用キャッチコピー", "モバイル用キャッチコピー", "商品名", "販売価格", "表示価格", "消費税", "送料", "個別送料", "送料区分1", "送料区分2", "代引料", "倉庫指定", "商品情報レイアウト", "注文ボタン", "資料請求ボタン", "商品問い合わせボタン", "再入荷お知らせボタン", "モバイル表示", "のし対応", "PC用商品説明文", "モバイル用商品説明文", "スマートフォン用商品説明文", "PC用販売説明文", "商品画像URL", "商品画像名（ALT）", "動画", "販売期間指定", "注文受付数", "在庫タイプ", "在庫数", "在庫数表示", "項目選択肢別在庫用横軸項目名", "項目選択肢別在庫用縦軸項目名", "項目選択肢別在庫用残り表示閾値", "RAC番号", "サーチ非表示", "闇市パスワード", "カタログID", "在庫戻しフラグ", "在庫切れ時の注文受付", "在庫あり時納期管理番号", "在庫切れ時納期管理番号", "予約商品発売日", "ポイント変倍率", "ポイント変倍率適用期間", "ヘッダー・フッター・レフトナビ", "表示項目の並び順", "共通説明文（小）", "目玉商品", "共通説明文（大）", "レビュー本文表示", "あす楽配送管理番号", "海外配送管理番号", "サイズ表リンク", "英語商品番号", "英語PC用キャッチコピー", "英語商品名", "英語PC用商品説明文", "英語PC用販売説明文", "英語商品画像URL", "英語商品画像名（ALT）" };

        /// <summary>
        /// Allowed header names for type 1; this type's own control column name is the one the d
        /// check reads.
        /// </summary>
        static List<string> STRING_LIST_SELECT_COLUMN_NAME = new List<string> { "項目選択肢用コントロールカラム", "商品管理番号（商品URL）", "選択肢タイプ", "Select/Checkbox用項目名", "Select/Checkbox用選択肢", "項目選択肢別在庫用横軸選択肢", "項目選択肢別在庫用横軸選択肢子番号", "項目選択肢別在庫用縦軸選択肢", "項目選択肢別在庫用縦軸選択肢子番号", "項目選択肢別在庫用取り寄せ可能表示", "項目選択肢別在庫用在庫数", "在庫戻しフラグ", "在庫切れ時の注文受付", "在庫あり時納期管理番号", "在庫切れ時納期管理番号", "英語Select/Checkbox用項目名", "英語Select/Checkbox用選択肢", "英語項目選択肢別在庫用横軸項目名", "英語項目選択肢別在庫用縦軸項目名", "英語項目選択肢別在庫用横軸選択肢", "英語項目選択肢別在庫用縦軸選択肢" };

        static List<string> STRING_LIST_ITEM_CAT_COLUMN_NAME = new List<string> { "コントロールカラム", "商品管理番号（商品URL）", "商品名", "表示先カテゴリ", "優先度", "URL", "1ページ複数形式", "カテゴリセット管理番号", "カテゴリセット名" };

        /// <summary>
        /// Shift_JIS byte caps per column for type 0 rows. A key is checked only when the parsed
        /// record has that column, and the same keys are also scanned with regex.
        /// </summary>
        static Dictionary<string, int> ITEM_CHECK_COLUMN_NAME = new Dictionary<string, int>() { { "PC用キャッチコピー", 174 }, { "モバイル用キャッチコピー", 60 }, { "商品名", 255 }, { "PC用商品説明文", 10249 }, { "モバイル用商品説明文", 1024 }, { "スマートフォン用商品説明文", 5120 }, { "PC用販売説明文", 10249 } };

        /// <summary>
        /// Byte caps for type 1 rows, checked the same way as the type 0 caps.
        /// </summary>
        static Dictionary<string, int> SELECT_CHECK_COLUMN_NAME = new Dictionary<string, int>() { { "Select/Checkbox用項目名", 32 }, { "Select/Checkbox用選択肢", 32 }, { "項目選択肢別在庫用横軸選択肢", 32 }, { "項目選択肢別在庫用横軸選択肢子番号", 32 }, { "項目選択肢別在庫用縦軸選択肢", 32 }, { "項目選択肢別在庫用縦軸選択肢子番号", 32 } };

        /// <summary>
        /// Line cap per output file, header included. Comparing the record count with it also
        /// decides between splitting and renaming.
        /// </summary>
        static int MAX_LINE_NUMBER = 50000;

        /// <summary>
        /// Character class of platform-dependent symbols such as circled numbers, Roman numerals
        /// and squared unit signs; a single occurrence anywhere in a value is enough for
        /// checkKishuizon to report it.
        /// </summary>
        static Regex regex = new Regex(@"[①②③④⑤⑥⑦⑧⑨⑩⑪⑫⑬⑭⑮⑯⑰⑱⑲⑳ⅠⅡⅢⅣⅤⅥⅦⅧⅨⅩ㍉㌢㍍㌔㌘㌧㌃㌶㍑㍗㌍㌦㌣㌫㍊㌻㎜㎝㎞㎎㎏㏄㎡㍻〝〟㊤㊥㊦㊧㊨№℡㈱㈲㈹㍾㍽㍼≒∪∩∑≡∟⊥∠∵∫]");

        static void Main(string[] args)
        {
            // With no arguments or with several, the program exits without any message.
            if (args.Length != 1)
            {
                return;
            }
            string filePath = args[0];
            // A missing path is reported in a message box shown on its own, with no form created.
            if (!File.Exists(filePath))
            {
                System.Windows.Forms.MessageBox.Show("指定したファイルは存在しません。");
                return;
            }
            checkCsvFile(filePath);
        }

        /// <summary>
        /// CSVファイルの検査を行います
        /// </summary>
        /// <param name="filePath">検査するファイルのパス</param>
        public static void checkCsvFile(string filePath)
        {
            // fileTypeIndex stays 0 when no pattern matches, so isMatchFlg is what tells an
            // unmatched name apart from type 0.
            bool isMatchFlg = false;
            int fileTypeIndex = 0;

            // Patterns are tried from last to first because a name like dl-item-cat.csv also
            // matches the type 0 pattern ("-cat" contains no dot). Scanning backward lets index 2
            // claim it first, and the first match ends the loop.
            for (int i = FILE_NAME_REGEX_LIST.Count - 1; i >= 0; i--)
            {
                string fileNameRegex = FILE_NAME_REGEX_LIST[i];
                // IgnoreCase lets a name such as DL-ITEM.CSV match as well.
                Regex r = new Regex(fileNameRegex, RegexOptions.IgnoreCase | RegexOptions.Singleline);

                if (r.IsMatch(Path.GetFileName(filePath)))
                {
                    isMatchFlg = true;
                    fileTypeIndex = i;
                    break;
                }
            }

            if (!isMatchFlg)
            {
                MessageBox.Show("ファイル名は、以下のいずれかで始まり、csv で終わっている必要があります。\r\ndl-item\r\ndl-select\r\ndl-item-cat\r\n");
                return;
            }

            try
            {
                List<string> lstErrorMsg = new List<string>();
                // Raw rows as lists of cell strings, header first. These rows drive the header
                // check and the lines written when splitting, while the keyed records read later
                // drive the content checks.
                List<List<string>> lstListLine = CSVUtil.getListListFromCsvFile1(filePath);

                // Without at least one row there is no header to check, so an empty file is
                // reported and nothing else happens.
                if (lstListLine.Count < 1)
                {
                    MessageBox.Show("ファイルの中身が空です。" + filePath);
                    return;
                }

                // Any index other than 0 or 1 falls through to the item-cat list; the match loop
                // only yields 0, 1 or 2.
                List<string> strColumnNames;
                if (fileTypeIndex == 0)
                {
                    strColumnNames = STRING_LIST_ITEM_COLUMN_NAME;
                }
                else if (fileTypeIndex == 1)
                {
                    strColumnNames = STRING_LIST_SELECT_COLUMN_NAME;
                }
                else
                {
                    strColumnNames = STRING_LIST_ITEM_CAT_COLUMN_NAME;
                }
                // Each header cell must appear somewhere in the type's list. The message uses a
                // 1-based column number, so the first cell is column 1.
                List<string> lstStr = lstListLine[0];
                for (int i = 0; i < lstStr.Count; i++)
                {
                    string column = lstStr[i];
                    if (strColumnNames.IndexOf(column) == -1)
                    {
                        lstErrorMsg.Add((i + 1) + "列目の列名が正しくないです。" + column);
                    }
                }
                // Header errors stop the run here, before the file is read a second time as keyed
                // records.
                if (lstErrorMsg.Count > 0)
                {
                    showError(lstErrorMsg);
                    return;
                }

                // Second read of the same file, this time as one dictionary per data row, looked
                // up by column name. The record at index i is reported as row i + 2 because the
                // header is row 1.
                List<Dictionary<string, string>> lstRecord = CSVUtil.getDictionaryListFromCsvFile(filePath);
                // Byte and character checks apply only to item and select files; item-cat files go
                // straight to the d check.
                if (fileTypeIndex == 0 || fileTypeIndex == 1)
                {
                    Dictionary<string, int> dicCheckColumn;
                    if (fileTypeIndex == 0)
                    {
                        dicCheckColumn = ITEM_CHECK_COLUMN_NAME;
                    }
                    else
                    {
                        dicCheckColumn = SELECT_CHECK_COLUMN_NAME;
                    }

                    // Every row and every listed column is checked and all problems are collected
                    // before reporting. Example: a 商品名 value of 130 kanji is 260 Shift_JIS bytes,
                    // over its 255 cap, so that row gets a length message.
                    for (int i = 0; i < lstRecord.Count; i++)
                    {
                        Dictionary<string, string> dicColValues = lstRecord[i];
                        foreach (string key in dicCheckColumn.Keys)
                        {
                            // A column absent from the record is skipped rather than treated as an
                            // error.
                            if (dicColValues.ContainsKey(key))
                            {
                                if (checkByte(dicColValues[key], dicCheckColumn[key]))
                                {
                                    lstErrorMsg.Add((i + 2) + "行目（商品管理番号：" + dicColValues["商品管理番号（商品URL）"] + "）、" + key + "列：文字数オーバーです。" + dicCheckColumn[key] + "バイト以内でお願いします。");
                                }
                                if (checkKishuizon(dicColValues[key]))
                                {
                                    lstErrorMsg.Add((i + 2) + "行目（商品管理番号：" + dicColValues["商品管理番号（商品URL）"] + "）、" + key + "列：機種依存文字が含まれています。");
                                }
                            }
                        }
                    }
                    // Any collected message ends the run, so the d check below always starts with
                    // an empty message list.
                    if (lstErrorMsg.Count > 0)
                    {
                        showError(lstErrorMsg);
                        return;
                    }
                }

                // Collects rows whose control column is exactly "d"; the comparison is
                // case-sensitive, and any other value passes.
                for (int i = 0; i < lstRecord.Count; i++)
                {
                    Dictionary<string, string> dicColValues = lstRecord[i];
                    string colName;
                    // Item and item-cat files share one control column name; select files use
                    // their own.
                    if (fileTypeIndex == 0 || fileTypeIndex == 2)
                    {
                        colName = "コントロールカラム";
                    }
                    else
                    {
                        colName = "項目選択肢用コントロールカラム";
                    }
                    if (dicColValues[colName] == "d")
                    {
                        lstErrorMsg.Add((i + 2) + "行目（商品管理番号：" + dicColValues["商品管理番号（商品URL）"] + "）：" + colName + "列がd（削除）になっていいます。 ");
                    }
                }

                // Because earlier failures returned, every message here is a d row. Item files are
                // refused outright; select and item-cat files only need confirmation, and Cancel
                // returns before any file is written or moved.
                if (lstErrorMsg.Count > 0)
                {
                    if (fileTypeIndex == 0)
                    {
                        // Two lines are appended before showError, so it sees the d row count plus
                        // 2. For example, 9 d rows give 11 entries, which sends the list to the
                        // log file rather than a message box.
                        lstErrorMsg.Add("");
                        lstErrorMsg.Add("コントロールカラムにdが含まれています。商品を削除してはいけません。");
                        showError(lstErrorMsg);
                        return;
                    }
                    else if (lstErrorMsg.Count < 11)
                    {
                        // Ten or fewer d rows are listed in the confirmation dialog itself. From
                        // eleven on, only a fixed warning is shown.
                        lstErrorMsg.Add("");
                        lstErrorMsg.Add("コントロールカラムにdが含まれています。削除しても問題ないですか？");
                        string errorMsg = listToString(lstErrorMsg);
                        if (MessageBox.Show(errorMsg, "削除確認", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (MessageBox.Show("11件以上、コントロールカラムにdが含まれています！！！\r\n\r\n削除しても問題ないです？", "削除確認", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            return;
                        }
                    }
                }

                // Taken once, so every part folder of one split has the same minute stamp and
                // differs only in fileNo.
                DateTime dt = DateTime.Now;
                // The split decision counts keyed records, while the writing below walks the raw
                // rows in lstListLine.
                if (lstRecord.Count >= MAX_LINE_NUMBER)
                {
                    if (fileTypeIndex == 0)
                    {
                        // lineCount counts the lines in the current part, header included, which
                        // is why it becomes 1 once the header is built.
                        int lineCount = 0;
                        int fileNo = 1;
                        // Each part gets its own folder named from the type prefix, the part
                        // number and the stamp, and the file inside is always item.csv, so parts
                        // do not overwrite each other.
                        if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "itemcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "itemcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                        }
                        string headerLine = "";
                        if (lstListLine.Count > 0)
                        {
                            List<string> listColumn = lstListLine[0];
                            lineCount++;
                            for (int i = 0; i < listColumn.Count; i++)
                            {
                                // Each cell is passed through CSVUtil.convertToCSVString and the
                                // cells are joined with commas, with no comma after the last one;
                                // data rows are rebuilt the same way.
                                headerLine = headerLine + CSVUtil.convertToCSVString(listColumn[i]);
                                if (i != listColumn.Count - 1)
                                {
                                    headerLine = headerLine + ",";
                                }
                            }
                            // Written as Shift_JIS; append is false, so an existing item.csv in
                            // that folder is replaced.
                            StreamWriter sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "itemcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "item.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                            sw.WriteLine(headerLine);
                            if (lstListLine.Count > 1)
                            {
                                for (int i = 1; i < lstListLine.Count; i++)
                                {
                                    string line = "";
                                    for (int j = 0; j < lstListLine[i].Count; j++)
                                    {
                                        line = line + CSVUtil.convertToCSVString(lstListLine[i][j]);
                                        if (j != lstListLine[i].Count - 1)
                                        {
                                            line = line + ",";
                                        }
                                    }
                                    sw.WriteLine(line);
                                    lineCount++;
                                    // A new part opens only when rows remain, so no part holds a
                                    // header alone. Example: 120000 data rows give parts of 49999,
                                    // 49999 and 20002 data rows, each under its own header.
                                    if (lineCount >= MAX_LINE_NUMBER)
                                    {
                                        if (i < (lstListLine.Count - 1))
                                        {
                                            sw.Close();
                                            fileNo++;
                                            lineCount = 0;
                                            if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "itemcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                                            {
                                                Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "itemcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                                            }
                                            sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "itemcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "item.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                                            sw.WriteLine(headerLine);
                                            // The repeated header counts toward the new part's
                                            // lines.
                                            lineCount++;
                                        }
                                    }
                                }
                            }
                            sw.Close();
                        }
                    }
                    else if (fileTypeIndex == 1)
                    {
                        // Select rows are split by group: consecutive rows with the same value in
                        // the second cell stay in one part, so no group is cut across two files.
                        int lineCount = 0;
                        int fileNo = 1;
                        // Key of the group being buffered. It starts empty, so the first row
                        // normally opens a new group with nothing to flush.
                        string preSelectName = "";
                        // Already formatted lines of the current group, written only when the key
                        // changes or the rows run out.
                        List<string> listLineHenko = new List<string>();
                        if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                        }
                        string headerLine = "";
                        // Counts lines already written to the current part, header included; the
                        // group fit checks use this count rather than lineCount.
                        int writeLineCount = 0;
                        bool isError = false;
                        if (lstListLine.Count > 0)
                        {
                            List<string> listColumn = lstListLine[0];
                            lineCount++;
                            for (int i = 0; i < listColumn.Count; i++)
                            {
                                headerLine = headerLine + CSVUtil.convertToCSVString(listColumn[i]);
                                if (i != listColumn.Count - 1)
                                {
                                    headerLine = headerLine + ",";
                                }
                            }
                            StreamWriter sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "select.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                            writeLineCount = 0;
                            sw.WriteLine(headerLine);
                            writeLineCount++;
                            if (lstListLine.Count > 1)
                            {
                                for (int i = 1; i < lstListLine.Count; i++)
                                {
                                    string line = "";
                                    for (int j = 0; j < lstListLine[i].Count; j++)
                                    {
                                        line = line + CSVUtil.convertToCSVString(lstListLine[i][j]);
                                        if (j != lstListLine[i].Count - 1)
                                        {
                                            line = line + ",";
                                        }
                                    }
                                    // A change in the second cell marks a group boundary: the
                                    // finished group is written and the new row starts the next
                                    // buffer. Equal keys join one group only when their rows are
                                    // adjacent.
                                    if (lstListLine[i][1] != preSelectName)
                                    {
                                        if (listLineHenko.Count > 0)
                                        {
                                            // A group that would push the part past the cap moves
                                            // whole to a new part. Example: with 49990 lines
                                            // written, a 15-line group gives 50005 > 50000, so a
                                            // new part holds header plus 15 = 16 lines; a 10-line
                                            // group gives exactly 50000 and still fits.
                                            if (writeLineCount + listLineHenko.Count > MAX_LINE_NUMBER)
                                            {
                                                sw.Close();
                                                // A group longer than MAX_LINE_NUMBER - 1 lines
                                                // cannot fit even beside a lone header, so splitting
                                                // stops with an error, and parts already written
                                                // stay on disk.
                                                if (listLineHenko.Count > MAX_LINE_NUMBER - 1)
                                                {
                                                    isError = true;
                                                    break;
                                                }
                                                fileNo++;
                                                if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                                                {
                                                    Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                                                }
                                                sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "select.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                                                writeLineCount = 0;
                                                sw.WriteLine(headerLine);
                                                writeLineCount++;
                                            }
                                            foreach (string lineHenko in listLineHenko)
                                            {
                                                sw.WriteLine(lineHenko);
                                                writeLineCount++;
                                            }
                                            listLineHenko = new List<string>();
                                        }
                                        preSelectName = lstListLine[i][1];
                                        listLineHenko.Add(line);
                                    }
                                    else
                                    {
                                        listLineHenko.Add(line);
                                    }
                                }
                                // The last group is never followed by a key change, so it is
                                // flushed here with the same fit check as inside the loop.
                                if (listLineHenko.Count > 0)
                                {
                                    if (writeLineCount + listLineHenko.Count > MAX_LINE_NUMBER)
                                    {
                                        sw.Close();
                                        if (listLineHenko.Count > MAX_LINE_NUMBER - 1)
                                        {
                                            isError = true;
                                        }
                                        else
                                        {
                                            fileNo++;
                                            if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                                            {
                                                Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                                            }
                                            sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "selectcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "select.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                                            writeLineCount = 0;
                                            sw.WriteLine(headerLine);
                                            writeLineCount++;
                                        }
                                    }
                                    // On error the final group is not written; its writer was
                                    // closed just above.
                                    if (!isError)
                                    {
                                        foreach (string lineHenko in listLineHenko)
                                        {
                                            sw.WriteLine(lineHenko);
                                            writeLineCount++;
                                        }
                                    }
                                }
                            }
                            sw.Close();
                        }
                        // A split error is reported through showError and ends the run without the
                        // success message.
                        if (isError)
                        {
                            lstErrorMsg.Add("ファイル分割中にエラーが発生しました。");
                            showError(lstErrorMsg);
                            return;
                        }
                    }
                    else
                    {
                        // Same splitting as for item files, using the itemcatcsv folder prefix and
                        // item-cat.csv as the file name.
                        int lineCount = 0;
                        int fileNo = 1;
                        if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "itemcatcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                        {
                            Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "itemcatcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                        }
                        string headerLine = "";
                        if (lstListLine.Count > 0)
                        {
                            List<string> listColumn = lstListLine[0];
                            lineCount++;
                            for (int i = 0; i < listColumn.Count; i++)
                            {
                                headerLine = headerLine + CSVUtil.convertToCSVString(listColumn[i]);
                                if (i != listColumn.Count - 1)
                                {
                                    headerLine = headerLine + ",";
                                }
                            }
                            StreamWriter sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "itemcatcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "item-cat.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                            sw.WriteLine(headerLine);
                            if (lstListLine.Count > 1)
                            {
                                for (int i = 1; i < lstListLine.Count; i++)
                                {
                                    string line = "";
                                    for (int j = 0; j < lstListLine[i].Count; j++)
                                    {
                                        line = line + CSVUtil.convertToCSVString(lstListLine[i][j]);
                                        if (j != lstListLine[i].Count - 1)
                                        {
                                            line = line + ",";
                                        }
                                    }
                                    sw.WriteLine(line);
                                    lineCount++;
                                    if (lineCount >= MAX_LINE_NUMBER)
                                    {
                                        if (i < (lstListLine.Count - 1))
                                        {
                                            sw.Close();
                                            fileNo++;
                                            lineCount = 0;
                                            if (!Directory.Exists(Path.Combine(Path.GetDirectoryName(filePath), "itemcatcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"))))
                                            {
                                                Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(filePath), "itemcatcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm")));
                                            }
                                            sw = new StreamWriter(Path.Combine(Path.GetDirectoryName(filePath), "itemcatcsv" + fileNo + "_" + dt.ToString("yyyyMMddHHmm"), "item-cat.csv"), false, Encoding.GetEncoding("Shift_JIS"));
                                            sw.WriteLine(headerLine);
                                            lineCount++;
                                        }
                                    }
                                }
                            }
                            sw.Close();
                        }
                    }
                    // Shown after a split of any of the three types completes.
                    System.Windows.Forms.MessageBox.Show("ファイルの形式が正しいことを確認し、ファイルを分割して出力しました。");
                }
                else
                {
                    // Below the cap the content is not rewritten; the input is only moved to its
                    // type's fixed name in the same folder.
                    string fileName;
                    if (fileTypeIndex == 0)
                    {
                        fileName = Path.Combine(Path.GetDirectoryName(filePath), "item.csv");
                    }
                    else if (fileTypeIndex == 1)
                    {
                        fileName = Path.Combine(Path.GetDirectoryName(filePath), "select.csv");
                    }
                    else
                    {
                        fileName = Path.Combine(Path.GetDirectoryName(filePath), "item-cat.csv");
                    }
                    // An existing target is never replaced: the user is told to delete or move it,
                    // and the input keeps its name.
                    if (File.Exists(fileName))
                    {
                        System.Windows.Forms.MessageBox.Show(Path.GetFileName(fileName) + "が既に存在します。削除か移動してから再度実行してください。");
                    }
                    else
                    {
                        // File.Move renames the input itself, so after a successful run the
                        // original name no longer exists.
                        File.Move(filePath, fileName);
                        System.Windows.Forms.MessageBox.Show("ファイルの形式が正しいことを確認し、ファイル名を変更しました。");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches exceptions from reading, checking and writing alike; folders or parts
                // created before the exception stay on disk, and only the stack trace follows the
                // fixed text.
                System.Windows.Forms.MessageBox.Show("何らかの原因でエラーが発生しました。製作者にお問い合わせ願います。\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// エラーメッセージを表示
        /// </summary>
        /// <param name="lstErrorMsgs">エラーメッセージリスト</param>
        private static void showError(List<string> lstErrorMsgs)
        {
            // The joined text is built first because both branches use the same content.
            string errorMsg = listToString(lstErrorMsgs);
            // Ten or fewer messages go to a message box. Eleven or more are written to a text file
            // in a folder on the user's desktop, and the folder is created on first use.
            if (lstErrorMsgs.Count < 11)
            {
                System.Windows.Forms.MessageBox.Show(errorMsg);
            }
            else
            {
                string errorFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                errorFolder = Path.Combine(errorFolder, @"ドロップチェッカー楽天版_エラーログ");
                if (!Directory.Exists(errorFolder))
                {
                    Directory.CreateDirectory(errorFolder);
                }
                // The timestamp goes down to seconds, so logs written in different seconds get
                // distinct names.
                string errorFileName = "ドロップチェッカー楽天版_エラーログ_" + DateTime.Now.ToString("yyyy年M月d日H時m分s秒") + ".txt";
                string errorFilePath = Path.Combine(errorFolder, errorFileName);
                // Written as Shift_JIS, replacing any file of the same name.
                File.WriteAllText(errorFilePath, errorMsg, Encoding.GetEncoding("shift-jis"));
                System.Windows.Forms.MessageBox.Show("エラーが11件以上になりましたのでエラーログを出力しました。詳しくはエラーログをご確認ください。");
            }

        }

        /// <summary>
        /// listをStringに変えます。
        /// </summary>
        /// <param name="strList">listをStringに変えたいリスト</param>
        /// <returns>文字列に変えた結果</returns>
        private static string listToString(List<string> strList)
        {
            // Each entry is followed by CRLF, the last one included, so ["a", ""] gives
            // "a\r\n\r\n"; an empty list yields an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (string str in strList)
            {
                sb.Append(str + "\r\n");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Byte数をチェックします
        /// </summary>
        /// <param name="value">検査相手の文字列</param>
        /// <param name="max">最大バイト数</param>
        /// <returns>最大バイト数を超えている場合true</returns>
        private static bool checkByte(string value, int max)
        {
            // Length is measured in Shift_JIS bytes, not characters: ASCII letters count 1 byte
            // and kanji 2. For example, 17 kanji make 34 bytes, which exceeds a 32-byte cap.
            int length = System.Text.Encoding.GetEncoding("Shift_JIS").GetByteCount(value);
            // True means too long; a value exactly at the cap passes.
            return length > max;
        }

        /// <summary>
        /// 機種依存チェックを行います
        /// </summary>
        /// <param name="value">検査相手の文字列</param>
        private static bool checkKishuizon(string value)
        {
            // Finds the first listed character, so the result only says whether one occurs, not
            // which or how many.
            Match mc = regex.Match(value);
            if (mc.Success)
            {
                return true;
            }
            return false;
        }
    }
}
