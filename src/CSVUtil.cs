/*
 * Reads CSV data into lists of rows, header-keyed dictionaries, keyed or grouped dictionaries and
 * single name-to-value maps, and escapes values for writing as CSV fields. Every reading path ends
 * in getListListFromCsvFile1, a character-by-character parser over a StreamReader that uses
 * Shift_JIS unless another encoding is passed. String input is first written to a file and then
 * parsed by that same parser. The parser keeps only rows whose field count equals that of the
 * first kept row. Most callers therefore treat row 0 as the header and index later rows by its
 * positions. All members are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.IO;
using System.Windows.Forms;


namespace bralevel
{
    /// <summary>
    /// CSVファイルの読み取りのための様々な便利メソッド
    /// </summary>
    public class CSVUtil
    {
        /// <summary>
        /// Returns the field from convertToCSVString and adds surrounding quotes only when that
        /// method did not already quote it. For example abc becomes "abc", a,b becomes "a,b"
        /// (quoted once, not twice), and an empty string stays as the two-quote field. Null passes
        /// through as null.
        /// </summary>
        public static String convertToCSVStringWithダブルクォーテーション(string str)
        {
            if (str == null)
            {
                return null;
            }
            String csvString = convertToCSVString(str);
            if (csvString.StartsWith("\""))
            {
                return csvString;
            }
            return "\"" + csvString + "\"";
        }
        /// <summary>
        /// Formats the date with the given format before escaping, so a format that yields commas
        /// or quotes still gives a valid field.
        /// </summary>
        public static String convertToCSVString(DateTime dt, string format)
        {
            return convertToCSVString(dt.ToString(format));
        }

        /// <summary>
        /// Boolean.ToString gives True or False, which contain no character that needs quoting.
        /// </summary>
        public static String convertToCSVString(bool value)
        {
            return convertToCSVString( value.ToString());
        }

        /// <summary>
        /// CSV文字列にする。
        /// </summary>
        public static String convertToCSVString(string str)
        {
            // Null returns null rather than an empty field, so the caller decides what an absent
            // value becomes.
            if (str == null)
            {
                return null;
            }

            // The two replacements turn every line break into CRLF. CRLF is first collapsed to LF
            // so that the second step cannot produce CR CR LF. Lone LF becomes CRLF, and a lone CR
            // is left as it is.
            str = str.Replace("\r\n", "\n");
            str = str.Replace("\n", "\r\n");

            if (str != null && str.Length > 0)
            {
                // Quoting is needed for a comma, CR, LF or quote. For example a"b,c is written as
                // "a""b,c".
                if (    str.Contains( "," )
                     || str.Contains( "\r" )
                     || str.Contains( "\n" )
                     || str.Contains( "\"" )
                     )
                {
                    // ダブルクォーテーションで囲んだ場合は、
                    // 元データ値内のダブルクォーテーションは「""」とエスケープする必要あり。
                    str = str.Replace( "\"" , "\"\""  );

                    // ダブルクォーテーションで囲む
                    return "\"" + str + "\"";
                }
                else
                {
                    return str;
                }
            }
            else
            {
                // An empty string becomes a field of two quote characters rather than nothing.
                return "\"\"";
            }
        }

        /// <summary>
        /// Reads a file whose first row holds names and whose second row holds values into one
        /// name-to-value map. The result is null when the file is missing or parses to no rows.
        /// </summary>
        public static Dictionary<string, string> getDictionaryFromCsvFile1行目見出しで2行目値(string filePath)
        {
            List<List<string>> strListList = getListListFromCsvFile1(filePath);
            return getDictionaryFromCSVString1行目見出しで2行目値(strListList);
        }
        /// <summary>
        /// Parses the string through a temporary file, so the same parser rules apply as for files.
        /// </summary>
        public static Dictionary<string, string> getDictionaryFromCSVString1行目見出しで2行目値(string str)
        {
            List<List<string>> strListList = getListListFromCsvStr(str);
            return getDictionaryFromCSVString1行目見出しで2行目値(strListList);
        }
        /// <summary>
        /// Keys come from row 0 and values from row 1 by position, and rows after the second are
        /// ignored. A duplicate name makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, string> getDictionaryFromCSVString1行目見出しで2行目値(List<List<string>> strListList)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();

            if (strListList == null || strListList.Count == 0)
            {
                return null;
            }

            List<string> strList1 = strListList[0];

            // With only one row, every name maps to an empty string.
            if (strListList.Count == 1)
            {
                for (int i = 0; i < strList1.Count; i++)
                {
                    string key = strList1[i];
                    dic.Add(key, "");
                }
                return dic;
            }

            List<string> strList2 = strListList[1];
            for (int i = 0; i < strList1.Count; i++)
            {
                string key = strList1[i];
                string val = strList2[i];

                dic.Add(key, val);
            }

            return dic;
        }

        /// <summary>
        /// Uses Shift_JIS and the whole file, with no excluded columns.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvFile(string filePath)
        {
            return getDictionaryListFromCsvFile(filePath, Encoding.GetEncoding("shift-jis"));
        }
        /// <summary>
        /// Joins dir and fileName with Path.Combine, then reads as Shift_JIS.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvFile(string dir , String fileName )
        {
            return getDictionaryListFromCsvFile(Path.Combine( dir , fileName ), Encoding.GetEncoding("shift-jis"));
        }

        public static List<Dictionary<string, string>> getDictionaryListFromCsvFile(string filePath, Encoding enc)
        {
            return getDictionaryListFromCsvFile(filePath, enc, null, 0, Int32.MaxValue);
        }

        /// <summary>
        /// Named columns in strList除外 are removed by the parser before the rows become
        /// dictionaries.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvFile(string filePath, List<string> strList除外)
        {
            return getDictionaryListFromCsvFile(filePath, Encoding.GetEncoding("shift-jis"), strList除外, 0, Int32.MaxValue);
        }
        /// <summary>
        /// Turns parsed rows into one dictionary per data row, keyed by the header cells in row 0.
        /// </summary>
        public static List<Dictionary<string, string>> convertListListToDictionayList(List<List<string>> strListList)
        {
            List<Dictionary<string, string>> strDicList = new List<Dictionary<string, string>>();

            // Fewer than two rows (missing file, empty file or header only) gives an empty list,
            // not null.
            if (strListList == null || strListList.Count < 2)
            {
                return strDicList;
            }


            List<string> 見出し行 = strListList[0];
            for (int i = 1; i < strListList.Count; i++)
            {
                List<string> value = strListList[i];
                // Rows shorter than the header are skipped. Cells beyond the header width are
                // ignored by the loop bound.
                if (見出し行.Count > value.Count)
                {
                    continue;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int j = 0; j < 見出し行.Count && j < value.Count; j++)
                {
                    // When a header name repeats, the first column with that name wins and later
                    // ones are dropped.
                    if (dic.ContainsKey(見出し行[j]))
                    {
                        continue;
                    }
                    dic.Add(見出し行[j], value[j]);
                }

                strDicList.Add(dic);

            } // 次の行処理へ


            return strDicList;
        }

        /// <summary>
        /// startLine and endLine are zero-based, inclusive indices of parsed rows, counting the
        /// header as row 0. If startLine is above 0, the first row in the range becomes the header
        /// for the conversion.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvFile(string filePath
                                                    , Encoding enc, List<string> strList除外, int startLine, int endLine)
        {

            List<List<string>> strListList = getListListFromCsvFile1(filePath, strList除外, startLine, endLine, enc);
            
            return convertListListToDictionayList(strListList);



        }

        public static Dictionary<string, Dictionary<string, string>> getDictionaryDictionaryFromCsvFile(string filePath, string key)
        {
            return getDictionaryDictionaryFromCsvFile(filePath, key, null);
        }
        /// <summary>
        /// Maps the value in the column named key to that row's dictionary. Excluded columns are
        /// left out here by name, because the file is parsed without exclusion. The result is null
        /// when there are fewer than two rows.
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> getDictionaryDictionaryFromCsvFile(string filePath, string key, List<string> strList除外)
        {
            List<List<string>> strListList = getListListFromCsvFile1(filePath);

            Dictionary<string, Dictionary<string, string>> dics = new Dictionary<string, Dictionary<string, string>>();

            if (strListList == null || strListList.Count < 2)
            {
                return null;
            }
            List<string> cols1 = strListList[0];
            int keyCols = cols1.IndexOf(key);
            for (int i = 1; i < strListList.Count; i++)
            {
                List<string> cols = strListList[i];
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int j = 0; j < cols1.Count && j < cols.Count; j++)
                {
                    if (strList除外 != null && strList除外.Contains(cols1[j]))
                    {
                        continue;
                    }
                    dic.Add(cols1[j], cols[j]);
                }
                // keyCols indexes the full row, so the key is still read even when its column is
                // excluded. Rows with an empty key are skipped, and a repeated key value makes Add
                // throw.
                string keyLine = cols[keyCols];
                if (keyLine != "")
                {
                    dics.Add(keyLine, dic);
                }
            }

            return dics;
        }

        /// <summary>
        /// Groups row dictionaries by their value in the key column, and each group keeps file
        /// order. A missing file gives an empty result. A missing column makes the dictionary
        /// indexer throw KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, List<Dictionary<string, string>>> getDictionaryListDictionary(string filePath, string key)
        {
            List<Dictionary<string, string>> dicList = getDictionaryListFromCsvFile(filePath);
            Dictionary<string, List<Dictionary<string, string>>> listDics = new Dictionary<string, List<Dictionary<string, string>>>();

            foreach (Dictionary<string, string> dic in dicList)
            {
                List<Dictionary<string, string>> list;
                if (listDics.ContainsKey(dic[key]))
                {
                    list = listDics[dic[key]];
                }
                else
                {
                    list = new List<Dictionary<string, string>>();
                    listDics.Add(dic[key], list);
                }
                list.Add(dic);
            }

            return listDics;
        }


        /// <summary>
        /// Builds a ControlName-to-PropertyValue map from a headed file. Both columns must exist,
        /// and a repeated ControlName makes Add throw.
        /// </summary>
        public static Dictionary<string, string> getControlDictionaryFromCsvFile(string path)
        {
            List<Dictionary<string, string>> dicList = getDictionaryListFromCsvFile(path);
            if (dicList == null)
            {
                return null;
            }
            Dictionary<string, string> dic = new Dictionary<string, string>();
            foreach (Dictionary<string, string> d in dicList)
            {
                dic.Add(d["ControlName"], d["PropertyValue"]);
            }
            return dic;
        }

        /// <summary>
        /// Unlike the header-based methods, every row including the first maps column 0 to column
        /// 1. A missing file gives an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> getDictionaryFromCSVStr1列目見出しで2列目値(string filePath)
        {
            List<List<string>> strListList = getListListFromCsvFile1(filePath);
            Dictionary<string, string> dic = new Dictionary<string, string>();

            if (strListList != null)
            {
                for (int i = 0; i < strListList.Count; i++)
                {
                    List<string> cols = strListList[i];
                    string key = cols[0];
                    string val = cols[1];
                    dic.Add(key, val);
                }
            }

            return dic;
        }


        /// <summary>
        /// Reads the whole file with no exclusion and the default Shift_JIS encoding.
        /// </summary>
        public static List<List<string>> getListListFromCsvFile1(string filePath)
        {
            return getListListFromCsvFile1(filePath, null, 0, Int32.MaxValue);
        }


        /// <summary>
        /// Returns one list of field strings per parsed row, or null when the file does not exist.
        /// Quoted fields may hold commas, line breaks and doubled quotes.
        /// </summary>
        public static List<List<string>> getListListFromCsvFile1(string filePath, List<string> strList除外, int startLine, int endLine, Encoding enc = null)
        {
            // csvファイルが存在していなかったら処理しない
            if (File.Exists(filePath) == false)
            {
                return null;
            }

            // csvファイル読み込み
            StreamReader sr = null;
            {
                // Each failed open shows a modal OK/Cancel box. OK retries, and Cancel throws, so
                // this loop only ends once the file is open.
                while (sr == null)
                {
                    try
                    {
                        sr = new StreamReader(filePath, enc ?? Encoding.GetEncoding("shift_jis"));
                    }
                    catch ( Exception ex )
                    {
                        if (MessageBox.Show("ファイル\r\n" + filePath + "\r\nが開けません。閉じてからOKボタンを押してください。", "", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                        {
                            throw new Exception("他で開いていてCSVファイルが読めない。");
                        }
                    }
                }


                try
                {
                    List<List<string>> stringListList = new List<List<string>>();

                    //データは ("ab""cd",123"459") という感じ。最初と最後の"は省略。

                    bool ダブルクォーテ中 = false;
                    StringBuilder sb = new StringBuilder();
                    char ch = '\x0';
                    // Stays null until the first row ends. After that it holds the original column
                    // positions whose header names are in strList除外.
                    List<int> 除外列番リスト = null;
                    // Despite its name, this holds the fields of whichever row is being read, not
                    // only the header.
                    List<string> 見出し行 = new List<string>();
                    // The original column position within the row, counted before any exclusion,
                    // so it can be matched against 除外列番リスト.
                    int item列番 = 0;
                    // Counts every completed row, including rows later dropped for width, and is
                    // compared with startLine and endLine.
                    int 処理行 = 0;
                    while (true)
                    {
                        if (sr.Peek() > -1)
                        {
                            ch = Convert.ToChar(sr.Read()); // peekを使ってる関係で読めなかった場合は-1が帰ってくるので文字列に変換できない。
                        }
                        else
                        {
                            // At end of input the last row is flushed unless it is empty. A last
                            // line of x, without a newline still has x stored, so an empty
                            // trailing field is added, giving [x, ""]. A file ending in a line
                            // break has nothing pending, so no extra row appears.
                            if (sb.ToString().Length > 0 || 見出し行.Count > 0)//最終行の最後の方が","とかで終了していたらそれもデータに入れる必要がある。
                            {
                                // 除外するものを含んでいたら見出し行に加えない。
                                if (strList除外 == null
                                || 除外列番リスト == null
                                || (strList除外 != null && 除外列番リスト != null && !除外列番リスト.Contains(item列番)))
                                {
                                    見出し行.Add(sb.ToString());    
                                }
                                item列番++;

                                if (処理行 >= startLine && 処理行 <= endLine)
                                {
                                    // The first kept row fixes the width, and later rows with
                                    // another field count are discarded. For example a blank line
                                    // yields [""] and is dropped under a three-column header.
                                    if ( stringListList.Count == 0 || stringListList.Count > 0 && stringListList[0].Count == 見出し行.Count )
                                    stringListList.Add(見出し行);
                                }
                                処理行++;

                                if (strList除外 != null && 除外列番リスト == null)
                                {
                                    除外列番リスト = new List<int>();
                                    foreach (string disp除外列 in 見出し行)
                                    {
                                        if (strList除外.Contains(disp除外列))
                                        {
                                            除外列番リスト.Add(見出し行.IndexOf(disp除外列));//ここでカラム単位で除外リストを作ります。
                                        }
                                    }
                                }
                            }
                            break;
                        }


                        if (ダブルクォーテ中)
                        {
                            // A quote inside a quoted section needs one character of look-ahead to
                            // tell an escaped "" from the closing quote.
                            if (ch == '\"') // ""は"に置き換える
                            {
                                // 読み終わらないようにしないといけない

                                if (sr.Peek() > -1)
                                {
                                    ch = Convert.ToChar( sr.Read() ); // peekを使ってる関係で読めなかった場合は-1が帰ってくるので文字列に変換できない。
                                }
                                else
                                {

                                    // 除外するものを含んでいたら見出し行に加えない。
                                    if (strList除外 == null
                                    || 除外列番リスト == null
                                    || (strList除外 != null && 除外列番リスト != null && !除外列番リスト.Contains(item列番)))
                                    {
                                        // The closing quote was the last character of the input,
                                        // so the field and row are finished just as at end of
                                        // input.
                                        見出し行.Add(sb.ToString());
                                    }
                                    item列番++;

                                    if (処理行 >= startLine && 処理行 <= endLine)
                                    {
                                        if (stringListList.Count == 0 || stringListList.Count > 0 && stringListList[0].Count == 見出し行.Count)
                                            stringListList.Add(見出し行);
                                    }
                                    処理行++;

                                    if (strList除外 != null && 除外列番リスト == null)
                                    {
                                        除外列番リスト = new List<int>();
                                        foreach (string disp除外列 in 見出し行)
                                        {
                                            if (strList除外.Contains(disp除外列))
                                            {
                                                除外列番リスト.Add(見出し行.IndexOf(disp除外列));//ここでカラム単位で除外リストを作ります。
                                            }
                                        }
                                    }
                                    break;
                                }

                                // A doubled quote stores one literal quote and stays inside the
                                // quoted section, so "ab""cd" gives ab"cd.
                                if (ch == '\"') // ""は"に置き換える
                                {
                                    sb.Append('"');
                                    continue;
                                }
                                // Any other character closes the quoted section and falls through,
                                // so this same character is then handled as a comma, line break or
                                // plain text.
                                ダブルクォーテ中 = false;
                            }
                            else
                            {
                                // Inside quotes, commas and line breaks are kept as data.
                                sb.Append(ch);
                                continue;
                            }

                        }
                        // A comma ends the field. After the first row, excluded columns are
                        // skipped by their original position, so later rows already match the
                        // reduced header width.
                        if (ch == ',')
                        {
                            // 除外するものを含んでいたら見出し行に加えない。
                            if (strList除外 == null
                            || 除外列番リスト == null
                            || (strList除外 != null && 除外列番リスト != null && !除外列番リスト.Contains(item列番)))
                            {
                                見出し行.Add(sb.ToString());
                            }
                            item列番++;

                            sb = new StringBuilder();
                            continue;
                        }
                        else if (ch == '\r' || ch == '\n')
                        {
                            // 除外するものを含んでいたら見出し行に加えない。
                            if (strList除外 == null
                            || 除外列番リスト == null
                            || (strList除外 != null && 除外列番リスト != null && !除外列番リスト.Contains(item列番)))
                            {
                                見出し行.Add(sb.ToString());
                            }
                            item列番++;

                            sb = new StringBuilder();

                            // This runs only when the first row ends. It records the header
                            // positions of excluded names and then removes them from that row,
                            // which was stored in full because the list did not exist yet.
                            if (strList除外 != null && 除外列番リスト == null)
                            {
                                除外列番リスト = new List<int>();
                                foreach (string disp除外列 in 見出し行)
                                {
                                    if (strList除外.Contains(disp除外列))
                                    {
                                        除外列番リスト.Add(見出し行.IndexOf(disp除外列));
                                    }
                                }

                                // 除外列番リストは大きい数字から消していく。
                                for (int i = 見出し行.Count - 1; i >= 0; i--)
                                {
                                    // Removing from the highest index down keeps lower indices
                                    // valid. For [a,b,c,d] with 1 and 3 excluded, index 3 is
                                    // removed and then index 1, giving [a,c].
                                    if (除外列番リスト.Contains(i))
                                    {
                                        見出し行.RemoveAt(i);
                                    }
                                }
                            }

                            if (処理行 >= startLine && 処理行 <= endLine)
                            {
                                if (stringListList.Count == 0 || stringListList.Count > 0 && stringListList[0].Count == 見出し行.Count)
                                stringListList.Add(見出し行);
                            }
                            処理行++;

                            // A new list is needed for each row because the previous one is now
                            // stored in the result.
                            見出し行 = new List<string>();
                            item列番 = 0;

                            // After a CR the next character is consumed, so CRLF ends one row.
                            // Without this, the LF would end a second, empty row.
                            if (ch == '\r')
                            {
                                if (sr.Peek() > -1)
                                {
                                    ch = Convert.ToChar( sr.Read() );
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                        else if (ch == '"')
                        {
                            // The opening quote is not stored, and it may start mid-field. For
                            // example ab"c,d"e reads as abc,de.
                            ダブルクォーテ中 = true;

                            continue;
                        }
                        else
                        {
                            sb.Append(ch);
                            continue;
                        }
                    }


                    // The finally block closes the reader whether parsing returns or throws.
                    return stringListList;
                }
                finally
                {
                    // 閉じる
                    sr.Close();
                }
            }
            return null;


        }
        public static List<List<string>> getListListFromCsvStr(string csvStr)
        {
            // The timestamp goes down to the second, and the file name is relative, so the file is
            // written to the current directory before it is parsed.
            string dateStr = DateTime.Now.ToString("yyyyMMddHHmmss");
            string filePath = "一時作業ファイル_" + dateStr + ".csv";
            File.WriteAllText(filePath, csvStr, Encoding.GetEncoding("shift-jis"));
            return getListListFromCsvFile1(filePath);
        }

        /// <summary>
        /// Applies the file parser's rules, then treats the first row as the header.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvStr(string csvStr)
        {
            List<List<string>> strListList = getListListFromCsvStr(csvStr);
            return convertListListToDictionayList(strListList);
        }

        /// <summary>
        /// Returns the rows whose value in the nallowKeyWord column is in itemCodeList. The result
        /// is null when no keyed rows exist and an empty list when none match.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvFile(string filePath, List<string> itemCodeList, string nallowKeyWord)
        {
            Dictionary<string, Dictionary<string, string>> dic = getDictionaryDictionaryFromCsvFile(filePath, nallowKeyWord);
            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            if (dic == null || dic.Count < 1)
            {
                return null;
            }

            for (int i = 0; i < dic.Count; i++)
            {
                string itemCode = dic.ElementAt(i).Key;
                if (itemCodeList.Contains(itemCode))
                {
                    result.Add(dic.ElementAt(i).Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds dictionaries only for rows whose key is in itemCodeList. Unlike
        /// getDictionaryDictionaryFromCsvFile, empty keys are not skipped here, and a repeated
        /// matching key makes Add throw.
        /// </summary>
        public static List<Dictionary<string, string>> getDictionaryListFromCsvFileForツボール(string filePath, List<string> itemCodeList, string nallowKeyWord)
        {
            List<List<string>> strListList = getListListFromCsvFile1(filePath);
            Dictionary<string, Dictionary<string, string>> dics = new Dictionary<string, Dictionary<string, string>>();
            if (strListList == null || strListList.Count < 2)
            {
                return null;
            }
            List<string> cols1 = strListList[0];
            int keyCols = cols1.IndexOf(nallowKeyWord);
            for (int i = 1; i < strListList.Count; i++)
            {
                List<string> cols = strListList[i];
                Dictionary<string, string> dic = new Dictionary<string, string>();
                string keyLine = cols[keyCols];
                if (itemCodeList.Contains(keyLine))
                {
                    // The dictionary is added before it is filled. It is the same instance, so the
                    // stored entry gets the filled contents.
                    dics.Add(keyLine, dic);
                    for (int j = 0; j < cols1.Count && j < cols.Count; j++)
                    {
                        dic.Add(cols1[j], cols[j]);
                    }
                }
            }


            List<Dictionary<string, string>> result = new List<Dictionary<string, string>>();
            if (dics == null || dics.Count < 1)
            {
                return null;
            }

            for (int i = 0; i < dics.Count; i++)
            {
                string itemCode = dics.ElementAt(i).Key;
                if (itemCodeList.Contains(itemCode))
                {
                    result.Add(dics.ElementAt(i).Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Collects the non-empty values of the named column in file order, keeping duplicates. The
        /// result is null when there are fewer than two rows.
        /// </summary>
        public static List<string> getStringListFromCsvFile(string filePath, string key)
        {
            List<List<string>> strListList = getListListFromCsvFile1(filePath);
            List<string> list = new List<string>();

            if (strListList == null || strListList.Count < 2)
            {
                return null;
            }
            List<string> cols1 = strListList[0];
            int keyCols = cols1.IndexOf(key);
            for (int i = 1; i < strListList.Count; i++)
            {
                List<string> cols = strListList[i];
                string keyLine = cols[keyCols];
                if (keyLine != "")
                {
                    list.Add(keyLine);
                }
            }

            return list;
        }

    }
}
