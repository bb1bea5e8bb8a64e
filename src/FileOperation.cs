/*
 * Provides the file, text-parsing and flash-table helpers that the rest of the tool calls as
 * stateless static methods. The binary helpers open a file, seek, read or write, and close it all
 * within one call. The text helpers turn the tokenized lines of a parameter file into values keyed
 * by an ID column. The search methods form a chain: SearchIndexBlk finds the index block,
 * SearchL2PBlk reads its last index page to get the table block, and SearchL2PTable and
 * GetPairInfo then scan that block's pages, while SearchL2PTableLength supplies the entry count.
 * The compare methods append sector-by-sector mismatch logs, and CheckDevice maps the chip ID to
 * fixed geometry values.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

namespace MPTool
{
    static class FileOperation
    {
        #region Constant

        /// <summary>
        /// Marker values compared with byte 1024 of page data read by the search methods. C_InfoID
        /// and C_IndexID are looked for at page 0 of blocks 1 to 127, C_IndexID is also looked for
        /// on pages of the index block, and C_L2PID is looked for on pages of the table block.
        /// </summary>
        public const byte C_InfoID = 0x8;
        public const byte C_IndexID = 0x9;
        public const byte C_L2PID = 0xB;

        #endregion

        /// <summary>
        /// 讀取檔案資料
        /// </summary>
        /// <param name="path"></param>
        /// <param name="Buf"></param>
        public static bool ReadAllBinFile(string path, ref byte[] Buf)
        {
            // 檔案不存在,不用讀取
            if (!(File.Exists(path)))
            {
                // A missing file leaves Buf untouched and reports false, so callers must not use
                // Buf after a false return.
                return false;
            }

            using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // 取得檔案長度
                    int n = (int)fs.Length;

                    // 清空readdata,讀取指定檔案長度的資料
                    Buf = new Byte[n];
                    // ReadBytes returns a new array of the bytes read, which replaces the one
                    // allocated just above; its length equals the file length at the moment it was
                    // measured.
                    Buf = br.ReadBytes(n);
                }
                fs.Close();
            }

            return true;
        }

        /// <summary>
        /// 讀取檔案指定長度及偏移量的資料
        /// </summary>
        /// <param name="path"></param>
        /// <param name="Length"></param>
        /// <param name="offset"></param>
        /// <param name="Buf"></param>
        public static bool ReadBinFile(string path, int Length, long offset, ref byte[] Buf)
        {
            // 檔案不存在,不用讀取
            if (!(File.Exists(path)))
            {
                return false;
            }

            using(FileStream fs = File.OpenRead(path))
            {
                // Seeking past the end is allowed, and ReadBytes then returns an empty array. A
                // range that runs off the end yields a shorter array, so Buf.Length may be less
                // than Length. Example: a 100-byte file with offset 90 and Length 20 gives 10
                // bytes.
                fs.Seek(offset, SeekOrigin.Begin);

                using (BinaryReader br = new BinaryReader(fs))
                {
                    Buf = br.ReadBytes(Length);
                }
            }

            return true;
        }
        
        /// <summary>
        /// 重覆寫BIN FILE內容
        /// </summary>
        /// <param name="path">要寫到的檔案名</param>
        /// <param name="Buf">要寫入的資料</param>
        /// <param name="offset">檔案的OFFSET</param>
        /// <returns></returns>
        public static bool ReWriteBinFile(string path, long offset, ref byte[] Buf)
        {
            // 檔案不存在,不用讀取
            if (!(File.Exists(path)))
            {
                return false;
            }

            // FileMode.Open with write access keeps the existing content, so only the bytes from
            // offset to offset plus Buf.Length are replaced, and writing past the current end
            // lengthens the file. Example: a 16-byte file, offset 12 and 8 bytes of Buf give a
            // 20-byte file with bytes 0 to 11 unchanged.
            using (FileStream fs = File.Open(path, FileMode.Open, FileAccess.Write))
            {
                fs.Seek(offset, SeekOrigin.Begin);

                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(Buf);
                    bw.Flush();
                }
                fs.Close();
            }
            return true;
        }

        /// <summary>
        /// 寫入檔案 原有資料加上Buf的資料(append)
        /// </summary>
        /// <param name="Buf"></param>
        /// <param name="path"></param>
        public static void WriteBinFileAppend(byte[] Buf, string path)
        {
            // FileMode.Append creates the file when it does not exist and always writes after the
            // existing end, so repeated calls build up a file of binary chunks.
            using (FileStream fs = File.Open(path, FileMode.Append, FileAccess.Write))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(Buf);
                    bw.Flush();
                }
                fs.Close();
            }
        }

        /// <summary>
        /// 寫入檔案
        /// </summary>
        /// <param name="Buf"></param>
        /// <param name="path"></param>
        public static void WriteBinFile(byte[] Buf, string path)
        {
            // FileMode.Create truncates an existing file, so afterwards the file holds exactly
            // Buf.
            using (FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter bw = new BinaryWriter(fs))
                {
                    bw.Write(Buf);
                    bw.Flush();
                }
                fs.Close();
            }
        }

        /// <summary>
        ///  重新寫入Binary檔,指定檔案寫入OFFSET
        /// </summary>
        /// <param name="data">要寫入的資料</param>
        /// <param name="path">檔案路徑</param>
        /// <param name="offset">start point of the selected file</param>
        public static bool WriteBinFile(string path, byte[] data, long offset)
        {
            if (!(File.Exists(path)))
                return false;
            // As in ReWriteBinFile, opening without truncation keeps every byte outside the
            // written range.
            FileStream fs = File.Open(path, FileMode.Open, FileAccess.Write);
            // A freshly opened stream sits at position 0, so seeking relative to Current lands at
            // the same place as seeking from the beginning.
            fs.Seek(offset, SeekOrigin.Current);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(data, 0, data.Length);

            bw.Close();
            fs.Close();
            return true;
        }

        /// <summary>
        /// 寫入訊息進檔案  檔案開啟不append原本的內容和新增日期
        /// </summary>
        /// <param name="path"></param>
        /// <param name="Mes"></param>
        public static void WriteMes(string path, string Mes)
        {
            // Any failure to open or write, such as a locked file or a missing folder, is
            // swallowed, and the caller gets no sign that the log was not written.
            try
            {
                string LogStr = string.Empty;
                // FileMode.Create discards earlier content, so each call starts a new log whose
                // first line is the creation date.
                FileStream fs = File.Open(path, FileMode.Create, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                LogStr = "Creating Date: ";
                // The date is written as day/month/year with zero padding, so day 5 of month 3
                // gives "05/03/" followed by the four-digit year. LogStr already ends in a newline
                // and WriteLine adds another, which leaves a blank line between the header and
                // Mes.
                LogStr = LogStr + string.Format("{0:D2}", DateTime.Now.Day) + "/"
                                + string.Format("{0:D2}", DateTime.Now.Month) + "/"
                                + string.Format("{0:D4}", DateTime.Now.Year) + Environment.NewLine;

                sw.WriteLine(LogStr);
                sw.WriteLine(Mes);
                sw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 寫入訊息進檔案  檔案開啟append原本的內容
        /// </summary>
        /// <param name="path"></param>
        /// <param name="Mes"></param>
        public static void WriteMesContinue(string path, string Mes)
        {
            try
            {
                // Append mode creates the file if needed and adds Mes as one more line with no
                // date header; errors are swallowed as in WriteMes.
                FileStream fs = File.Open(path, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(fs);

                sw.WriteLine(Mes);

                sw.Close();
                fs.Close();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 依指定的長度和檔案的offset讀取file
        /// </summary>
        /// <param name="path"></param>
        /// <param name="startaddr"></param>
        /// <param name="Length"></param>
        public static string ReadFileStyle(string path, int startaddr, int Length)
        {
            byte[] buf = new byte[Length];
            // The constructor flag only affects the byte-order mark emitted when encoding;
            // GetString below decodes the bytes the same way either way.
            UTF8Encoding utf8 = new UTF8Encoding(true);

            // Unlike the binary readers there is no existence check, so a missing file raises an
            // exception from File.OpenRead.
            using (FileStream fs = File.OpenRead(path))
            {
                StringBuilder HeadStr = new StringBuilder();

                fs.Seek(startaddr, SeekOrigin.Begin);
                // Read may fill fewer than Length bytes near the end of the file. The unfilled
                // tail of buf stays zero and decodes to NUL characters, so Length 16 starting 4
                // ASCII bytes before the end returns four characters followed by 12 NULs.
                fs.Read(buf, 0, Length);
                HeadStr.Append(utf8.GetString(buf));
                fs.Close();
                return HeadStr.ToString();
            }

        }

        /// <summary>
        /// Returns the field at position index from the first line whose field at position IDindex
        /// equals FlashID, or null when no line matches.
        /// </summary>
        public static string ReadFlashParam(string path, string FlashID, int IDindex, int lineBounary, int index)
        {
            string line = string.Empty;
            string obj = string.Empty;
            // Splitting on space, colon, comma and tab turns each run of separators into empty
            // tokens, which the loop below removes.
            char[] delimiter = new char[] { ' ', ':', ',', '\t' };

            using (StreamReader sr = new StreamReader(path))
            {
                // The lines are read one at a time, and the using block closes the reader even
                // when a match returns from inside the loop.
                while ((line = sr.ReadLine()) != null)
                {

                    // ignore line start with ; or ' '
                    if ((line != string.Empty) && (line[0] != ';') && line[0] != ' ')
                    {
                        string[] arrayObj = line.Split(delimiter);
                        string[] checkArrayObj = new string[arrayObj.Length];
                        int j = 0;
                        int k;

                        if (arrayObj != null)
                        {
                            for (j = 0; j < arrayObj.Length; j++)
                            {
                                // At the first empty token, the tokens before it are kept and
                                // every later non-empty token is packed after them. The array is
                                // then cut to j entries and the outer loop ends. Example: "ID1,,X
                                // 7" splits to ID1, "", X, 7 and packs to ID1, X, 7.
                                if (arrayObj[j] == null || arrayObj[j] == string.Empty)
                                {
                                    Array.Copy(arrayObj, 0, checkArrayObj, 0, j);
                                    k = j + 1;
                                    for (int l = k; l < arrayObj.Length; l++)
                                    {
                                        if (arrayObj[l] != null && arrayObj[l] != string.Empty)
                                        {
                                            checkArrayObj[j] = arrayObj[l];
                                            j++;
                                        }
                                    }

                                    arrayObj = new string[j];
                                    Array.Copy(checkArrayObj, 0, arrayObj, 0, arrayObj.Length);

                                    break;
                                }
                            }

                            // Field positions count after packing. An IDindex or index beyond the
                            // packed length throws IndexOutOfRangeException instead of skipping
                            // the line. The comparison is an exact, case-sensitive match, and the
                            // first matching line wins.
                            obj = arrayObj[IDindex];

                            if (obj == FlashID)
                            {
                                return arrayObj[index];
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static string ReadToolParam(string path, string FlashID, int IDindex, int lineBounary, int index)
        {
            string line = string.Empty;
            string obj = string.Empty;
            // Space is not a separator here but '!' is, so a field such as "A B" stays one token.
            // Lines beginning with '!' are skipped entirely, while a '!' later in a line splits
            // fields. Example: "ID2:A B!9" gives ID2, "A B" and 9.
            char[] delimiter = new char[] { '!', ':', ',', '\t' };

            using (StreamReader sr = new StreamReader(path))
            {
                while ((line = sr.ReadLine()) != null)
                {

                    // ignore line start with ; or !  or ' '
                    if ((line != string.Empty) && (line[0] != ';') && (line[0] != '!') && line[0] != ' ')
                    {
                        string[] arrayObj = line.Split(delimiter);
                        string[] checkArrayObj = new string[arrayObj.Length];
                        int j = 0;
                        int k;

                        if (arrayObj != null)
                        {
                            for (j = 0; j < arrayObj.Length; j++)
                            {
                                // Empty tokens are packed out the same way as in ReadFlashParam,
                                // keeping the order of the non-empty tokens.
                                if (arrayObj[j] == null || arrayObj[j] == string.Empty)
                                {
                                    Array.Copy(arrayObj, 0, checkArrayObj, 0, j);
                                    k = j + 1;
                                    for (int l = k; l < arrayObj.Length; l++)
                                    {
                                        if (arrayObj[l] != null && arrayObj[l] != string.Empty)
                                        {
                                            checkArrayObj[j] = arrayObj[l];
                                            j++;
                                        }
                                    }

                                    arrayObj = new string[j];
                                    Array.Copy(checkArrayObj, 0, arrayObj, 0, arrayObj.Length);

                                    break;
                                }
                            }

                            // The lookup rules match ReadFlashParam: an exact match is required,
                            // the first matching line wins, and out-of-range positions throw.
                            obj = arrayObj[IDindex];

                            if (obj == FlashID)
                            {
                                return arrayObj[index];
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// OLD!! Read flash Param from flash.txt
        /// </summary>
        /// <param name="path"></param>
        /// <param name="FlashID"></param>
        /// <param name="IDindex"></param>
        /// <param name="lineBounary"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string ReadFlashParam_Old(string path, string FlashID, int IDindex, int lineBounary, int index)
        {
            string line = string.Empty;
            string obj = string.Empty;
            using (StreamReader sr = new StreamReader(path))
            {
                while ((line = sr.ReadLine()) != null)
                {
                   
                    // ignore line start with ;
                    string lineflag= (line!=string.Empty)? line[0].ToString():string.Empty;
                    if ((lineflag != ";") && (lineflag != string.Empty))
                    {
                        // Fields are located by GetObjFromString, which splits only on space and
                        // tab and stops counting at lineBounary, so an IDindex at or beyond
                        // lineBounary yields an empty string instead of a match.
                        obj = GetObjFromString(line, lineBounary, IDindex);

                        if (obj == FlashID)
                        {
                            obj = GetObjFromString(line, lineBounary, index);
                            return obj;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Read Special File Name
        /// </summary>
        /// <param name="path"></param>
        /// <param name="FlashID"></param>
        /// <param name="IDindex"></param>
        /// <param name="lineBounary"></param>
        /// <param name="UniByte"></param>
        /// <returns></returns>
        public static bool ReadFileName(string path, string FlashID, int IDindex, int lineBounary, ref byte[] UniByte)
        {
            string line = string.Empty;
            // Colon is not a separator here, so a value like "a:b" remains one token.
            char[] delimiter = new char[] { ' ', ',', '\t' };

            using (StreamReader sr = new StreamReader(path))
            {
                while ((line = sr.ReadLine()) != null)
                {

                    // ignore line start with ; or ' '
                    if ((line != string.Empty) && (line[0] != ';') && (line[0] != ' '))
                    {
                        string[] arrayObj = line.Split(delimiter);
                        string[] checkArrayObj = new string[arrayObj.Length];
                        int j = 0;
                        int k;

                        if (arrayObj != null)
                        {
                            for (j = 0; j < arrayObj.Length; j++)
                            {
                                if (arrayObj[j] == null || arrayObj[j] == string.Empty)
                                {
                                    Array.Copy(arrayObj, 0, checkArrayObj, 0, j);
                                    k = j + 1;
                                    for (int l = k; l < arrayObj.Length; l++)
                                    {
                                        if (arrayObj[l] != null && arrayObj[l] != string.Empty)
                                        {
                                            checkArrayObj[j] = arrayObj[l];
                                            j++;
                                        }
                                    }

                                    arrayObj = new string[j];
                                    Array.Copy(checkArrayObj, 0, arrayObj, 0, arrayObj.Length);

                                    break;
                                }
                            }

                            // On a match, every token from position 1 onward is joined with single
                            // spaces and stored as UTF-16 little-endian bytes without a byte-order
                            // mark, whatever IDindex is. Example: "K9 Foo Bar" gives the 14 bytes
                            // of "Foo Bar", two per character.
                            if (arrayObj[IDindex] == FlashID)
                            {
                                // With only one token on the matching line the loop does not run,
                                // so UniByte is left as passed in, yet true is still returned.
                                for (int i = 1; i < arrayObj.Length; i++)
                                {
                                    byte[] TempUniByte = Encoding.Unicode.GetBytes(arrayObj[i]);
                                    if (i == 1)
                                    {
                                        // The first token replaces whatever UniByte held. Each
                                        // later token is appended after a two-byte encoded space
                                        // through ArrayReSize, which allocates a new array each
                                        // time.
                                        UniByte = new byte[TempUniByte.Length];
                                        Array.Copy(TempUniByte, UniByte, TempUniByte.Length);
                                    }
                                    else
                                    {
                                        byte[] TempSpace = Encoding.Unicode.GetBytes(" ");
                                        UniByte = ArrayReSize(UniByte, TempSpace);
                                        UniByte = ArrayReSize(UniByte, TempUniByte);
                                    }
                                }
                                return true;
                            }

                        }
                    }

                }
            }
            return false;
        }
        /// <summary>
        /// Returns a new array holding OriArray followed by AddArray; neither input is changed, and
        /// a null input throws. Example: {1,2} and {3} give {1,2,3}.
        /// </summary>
        public static byte[] ArrayReSize(byte[] OriArray, byte[] AddArray)
        {
            byte[] TempArray = new byte[OriArray.Length + AddArray.Length];
            Array.Copy(OriArray, TempArray, OriArray.Length);
            Array.Copy(AddArray, 0, TempArray, OriArray.Length, AddArray.Length);

            return TempArray;
        }
        /// <summary>
        /// Walks the line one character at a time, counting fields split by single space or tab
        /// characters. It returns the characters of field number index, or an empty string when the
        /// count reaches lineBounary or the line ends first.
        /// </summary>
        public static string GetObjFromString(string line, int lineBounary, int index)
        {
            int i = 0;
            int ObjInLine = 0;
            string obj = string.Empty;


            bool flag = false;
            // Before the target field, every separator character advances the field count, so two
            // separators in a row count as an empty field. At the target field, leading separators
            // are skipped without counting. Example: in "AA  BB CC", index 1 and index 2 both
            // return "BB".
            while ((ObjInLine < lineBounary) && !flag && i < line.Length)
            {
                while (i < line.Length && line[i] != ' ' && line[i] != '\t')
                {
                    if (ObjInLine == index)
                    {
                        obj = obj + line[i];
                    }
                    i++;
                }

                // Setting flag once a non-empty target field has been collected ends the outer
                // loop.
                if (ObjInLine == index)
                {
                    if (obj == string.Empty)
                        i++;
                    else
                        flag = true;
                }
                else { i++; ObjInLine++; }
            }

            return obj;

        }
        /// <summary>
        /// string to byte
        /// </summary>
        /// <param name="newstring">the string to conver to byte</param>
        public static byte[] GetBytes(string newstring)
        {
            // 串換成BYTE(讀入的字串為16位數所以兩個轉成一個)
            int bytecount = newstring.Length / 2;   // 產生轉換完長度
            // Each pair of characters becomes one byte, so "1A2B" gives {0x1A, 0x2B}. An odd final
            // character is dropped because the count is Length / 2 rounded down.
            byte[] datastring = new byte[bytecount];
            string s;
            int j = 0;
            for (int i = 0; i < datastring.Length; i++)
            {
                char[] buffer = new char[2];
                buffer[0] = newstring[j];
                buffer[1] = newstring[j + 1];
                s = new string(buffer);
                // A non-hex pair makes byte.Parse throw FormatException; IsHex can screen the
                // string first.
                datastring[i] = HexToBytes(s);
                j = j + 2;
            }
            return datastring;
        }

        /// <summary>
        /// 16進位 轉成bytes
        /// </summary>
        /// <param name="hex">要轉換的hex</param>
        private static byte HexToBytes(string hex)
        {
            byte returnBytes = byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
            return returnBytes;
        }

        /// <summary>
        /// 判斷字串是否為16進位
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsHex(string str)
        {
            bool isit = false;
            // Spaces are removed and letters uppercased before the check, so "1a 2B" passes. An
            // empty or all-space string returns false because only a matching character sets isit.
            // A prefix such as "0x" fails on the 'X'.
            str = str.Replace(" ", "");
            char[] v = str.ToUpper().ToCharArray();
            for (int i = 0; i < v.Length; i++)
            {
                if (Regex.IsMatch(v[i].ToString(), "[0-9]") || Regex.IsMatch(v[i].ToString(), "[A-F]"))
                {
                    isit = true;
                }
                else
                {
                    return false;
                }
            }
            return isit;
        }

        /// <summary>
        /// 判斷字串是否為8進位 
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsOct(string str)
        {
            bool isit = false;
            str = str.Replace(" ", "");
            char[] v = str.ToUpper().ToCharArray();
            for (int i = 0; i < v.Length; i++)
            {
                // Returns true only when every non-space character is a decimal digit 0 to 9;
                // empty or all-space input returns false.
                if (Regex.IsMatch(v[i].ToString(), "[0-9]"))
                {
                    isit = true;
                }
                else
                {
                    return false;
                }
            }
            return isit;
        }


        #region Search Functions

        /// <summary>
        /// Scans blocks in increasing order and returns the first whose page 0 carries C_IndexID at
        /// byte 1024. Block 0 is never read, so a return of 0 always means failure, and Message
        /// tells a read error apart from an absent index block.
        /// </summary>
        public static ushort SearchIndexBlk(SafeFileHandle UsbHandle, ref string Message)
        {
            ushort IndexBlk = 0;
            // Page reads in this region pass 3 with a 1536-byte buffer and 6 with a 3072-byte
            // buffer, so buffer sizes must keep that pairing.
            byte[] SearchBuf = new byte[1536];

            for (int i = 1; i < 128; i++)
            {
                Array.Clear(SearchBuf, 0, SearchBuf.Length);

                if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                    Convert.ToUInt16(i), 0x00, 3, ref SearchBuf))
                {
                    Message = "Physical Read Error";
                    return 0;
                }

                // A match on block 127 breaks before the i == 127 test, so the last block can
                // still be found.
                if (SearchBuf[1024] == C_IndexID)
                {
                    IndexBlk = Convert.ToUInt16(i);
                    break;
                }

                if (i == 127)
                {
                    Message = "No Index Block";
                    return 0;
                }
            }

            // On success Message carries the block number in decimal.
            Message = "Index Blk:" + IndexBlk;

            return IndexBlk;

        }

        /// <summary>
        /// Finds the first block from 1 to 127 whose page 0 carries C_InfoID and returns the table
        /// length stored there. A read error or a missing block returns 0 with Message set, while
        /// success leaves Message unchanged.
        /// </summary>
        public static int SearchL2PTableLength(SafeFileHandle UsbHandle, ref string Message)
        {
            byte[] SearchBuf = new byte[1536];

            for (int i = 1; i < 128; i++)
            {
                Array.Clear(SearchBuf, 0, SearchBuf.Length);

                if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                    Convert.ToUInt16(i), 0x00, 3, ref SearchBuf))
                {
                    Message = "Physical Read Error";
                    return 0;
                }

                if (SearchBuf[1024] == C_InfoID)
                {
                    Convert.ToUInt16(i);
                    break;
                }

                if (i == 127)
                {
                    Message = "No Info Block";
                    return 0;
                }
            }

            // The length is big-endian in bytes 66 and 67 of that page; for example 0x05 and 0x14
            // give 5 * 256 + 20 = 1300 entries.
            int L2PTableLength = SearchBuf[66] * 256 + SearchBuf[67];
            return L2PTableLength;
        }

        /// <summary>
        /// Finds the last page of IndexBlk that carries C_IndexID and returns the table block
        /// number held in that page's first two bytes; 0 signals failure, with Message explaining
        /// it.
        /// </summary>
        public static ushort SearchL2PBlk(SafeFileHandle UsbHandle, int DevPage, ushort IndexBlk, ref string Message)
        {
            // Starting at page 0x20 (32) splits the search: if page 32 carries the marker the scan
            // moves upward, otherwise it moves downward.
            byte PageCnt = 0x20;
            byte[] SearchBuf = new byte[1536];

            if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                IndexBlk, PageCnt, 3, ref SearchBuf))
            {
                Message = "Physical Read Error";
                return 0;
            }

            if (SearchBuf[1024] == C_IndexID)
            {
                PageCnt++;

                // In the upward scan, the first page without the marker ends the run, and the page
                // before it is read again so SearchBuf holds the last marked page. Example: with
                // marked pages 0 to 40, page 41 fails and page 40 is reread. If DevPage is below
                // 33 the loop does not run and page 32 itself is used.
                for (int i = PageCnt; i <= DevPage; i++)
                {
                    Array.Clear(SearchBuf, 0, SearchBuf.Length);

                    // Convert.ToByte throws OverflowException for page numbers above 255, so
                    // DevPage must fit in a byte.
                    if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                        IndexBlk, Convert.ToByte(i), 3, ref SearchBuf))
                    {
                        Message = "Physical Read Error";
                        return 0;
                    }

                    if (SearchBuf[1024] != C_IndexID)
                    {
                        PageCnt = Convert.ToByte(i - 1);
                        Array.Clear(SearchBuf, 0, SearchBuf.Length);
                        if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                            IndexBlk, PageCnt, 3, ref SearchBuf))
                        {
                            Message = "Physical Read Error";
                            return 0;
                        }
                        break;
                    }
                    else if (i == DevPage)
                    {
                        // Reaching DevPage with the marker still present counts as no index page,
                        // because no end of the run was seen.
                        Message = "No Index Page";
                        return 0;
                    }
                }
            }
            else
            {
                PageCnt--;

                // The downward scan from page 31 stops at the highest marked page, whose data is
                // then already in SearchBuf; if no page down to 0 is marked, the result is "No
                // Index Page".
                for (int i = PageCnt; i >= 0; i--)
                {
                    Array.Clear(SearchBuf, 0, SearchBuf.Length);

                    if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                        IndexBlk, Convert.ToByte(i), 3, ref SearchBuf))
                    {
                        Message = "Physical Read Error";
                        return 0;
                    }

                    if (SearchBuf[1024] == C_IndexID)
                    {
                        PageCnt = Convert.ToByte(i);
                        break;
                    }
                    else if (i == 0)
                    {
                        Message = "No Index Page";
                        return 0;
                    }
                }
            }

            Message = "L2P Table Blk:" + Convert.ToString((SearchBuf[0] * 256 + SearchBuf[1]), 16);

            // Bytes 0 and 1 form the block number big-endian; for example 0x01 and 0x2C give 300,
            // shown in Message as 12c.
            return Convert.ToUInt16(SearchBuf[0] * 256 + SearchBuf[1]);
        }

        /// <summary>
        /// Rebuilds the mapping table from banks of 512 two-byte entries spread over the pages of
        /// L2PBlk. For each bank it keeps the copy on the highest-numbered page.
        /// </summary>
        public static bool SearchL2PTable(SafeFileHandle UsbHandle, int DevPage, ushort L2PBlk, int L2PLen, ref int[] L2PTable, ref string Message)
        {
            byte Seq;
            // Each of the 8 slots is one bank: 0xFF means not yet seen, and any other value is the
            // page the bank came from. A bank number of 8 or more in byte 0x401 indexes past this
            // array and throws.
            byte[] StatusBuf = new byte[8];      // Index status ,for check empty index
            byte[] SearchBuf = new byte[1536];

            for (int i = 0; i < 8; i++)
            {
                StatusBuf[i] = 0xFF;
            }

            // Scanning downward from DevPage means the first copy of a bank found is the highest
            // one, and the 0xFF test then ignores lower copies.
            for (int i = DevPage; i >= 0; i--)
            {
                Array.Clear(SearchBuf, 0, SearchBuf.Length);

                if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                    L2PBlk, Convert.ToByte(i), 3, ref SearchBuf))
                {
                    Message = "Set Physical Read Error";
                    return false;
                }

                if (SearchBuf[1024] == C_L2PID)
                {
                    Seq = SearchBuf[0x401];

                    if (StatusBuf[Seq] == 0xFF)
                    {
                        StatusBuf[Seq] = Convert.ToByte(i);
                        int Cnt = 0;
                        int EptCnt;

                        // Every bank holds 512 entries except bank L2PLen / 512, which holds the
                        // remainder. Example: L2PLen 1300 fills banks 0 and 1 with 512 entries
                        // each and bank 2 with 1300 % 512 = 276. When L2PLen is a multiple of 512,
                        // that bank gets no entries.
                        if (Seq == (L2PLen / 512))
                            EptCnt = (L2PLen % 512);
                        else
                            EptCnt = 512;

                        for (int j = 0; j < EptCnt; j++)
                        {
                            // Entries are big-endian pairs taken from bytes 0 to 1023 of the page,
                            // ahead of the marker at byte 1024. Each full bank writes 512 entries,
                            // so the caller's L2PTable must have room for every bank found.
                            L2PTable[Seq * 512 + j] = SearchBuf[Cnt] * 256 + SearchBuf[Cnt + 1];
                            Cnt += 2;
                        }
                    }

                }

            }

            // Only full banks are required; the partial last bank is not checked. With L2PLen
            // 1300, banks 0 and 1 must be present while bank 2 may be absent.
            for (int i = 0; i < (L2PLen / 512); i++)
            {
                if (StatusBuf[i] == 0xFF)
                {
                    Message = "L2P Table Bank" + i + " Error !!";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Scans pages of L2PBlk from DevPage down and fails on the first page carrying C_L2PID
        /// whose bytes 1224 to 1359 are not all zero. Pages without the marker are skipped, and a
        /// block with no marked page passes.
        /// </summary>
        public static bool GetPairInfo(SafeFileHandle UsbHandle, int DevPage, ushort L2PBlk, ref string Message)
        {
            byte[] Temp = new byte[1536];
            byte[] Temp2 = new byte[3072];
            int flag;

            for (int i = DevPage; i >= 0; i--)
            {
                Temp = new byte[1536];

                if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                    L2PBlk, Convert.ToByte(i), 3, ref Temp))
                {
                    Message = "Set Physical Read Error";
                    return false;
                }

                if (Temp[1024] == C_L2PID)
                {
                    Temp2 = new byte[3072];


                    // The page is read again with 6 into a 3072-byte buffer, because the checked
                    // range lies beyond the 1536 bytes of the first read.
                    if (!LBA_DLL.PhysicalBlkPageRead(UsbHandle,
                        L2PBlk, Convert.ToByte(i), 6, ref Temp2))
                    {
                        Message = "Set Physical Read Error";
                        return false;
                    }

                    byte[] Temp3 = new byte[136];
                    Array.Copy(Temp2, 1224, Temp3, 0, Temp3.Length);

                    flag = 0;
                    for (int j = 0; j < Temp3.Length; j++)
                    {
                        if (Temp3[j] != 0)
                        {
                            flag += 1;
                        }
                    }

                    // A single nonzero byte fails the check; flag counts them, but only whether it
                    // is above zero matters. Message gives the block as four hex digits and the
                    // page as two.
                    if (flag > 0)
                    {
                        Message = "Check Pair Info Fail in Blk 0x" + string.Format("{0:X4}", L2PBlk)
                                         + ", Page 0x" + string.Format("{0:X2}", i);
                        
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion

        #region Compare Functions

        /// <summary>
        /// Returns false only when the arrays differ in length; otherwise it returns true and
        /// reports mismatches through ErrorCnt and the log, so callers must test ErrorCnt to learn
        /// whether the data matched.
        /// </summary>
        public static bool CompareTwoArray(uint AddrNow, int LenNow, byte[] WriteData, byte[] ReadData, string FilePath, ref int ErrorCnt, bool Ori, string Hexbit)
        {
            uint ErrorAddr = AddrNow;
            bool IsData;
            int i = 0;

            if (WriteData.Length != ReadData.Length)
            {
                return false;
            }
            // FileMode.Append creates the log when it is missing and adds to it otherwise.
            using (FileStream LogFs = new FileStream(FilePath, FileMode.Append))
            {
                using (StreamWriter LogSw = new StreamWriter(LogFs))
                {
                    IsData = false;
                    ErrorCnt = 0;
                    // Comparing the hex text of both arrays is a whole-array test; the byte loop
                    // runs only when that text differs.
                    if (BitConverter.ToString(WriteData) != BitConverter.ToString(ReadData))
                    {
                        // Only the first LenNow * 512 bytes are walked, so both arrays must be at
                        // least that long, and differences beyond them are neither logged nor
                        // counted.
                        for (int j = 0; j < (LenNow * 512); j++)
                        {
                            if (WriteData[j] != ReadData[j])
                            {
                                if (!IsData)
                                {
                                    // The header is written once, before the first mismatch, and
                                    // Ori only changes its wording.
                                    if (!Ori)
                                        LogSw.WriteLine("Addr - Byte - Write Data : Read Data");
                                    else
                                        LogSw.WriteLine("Addr - Byte - Ori Data : Read Data");
                                }

                                // ErrorAddr is the sector address, formatted with the caller's
                                // Hexbit pattern, and i is the byte offset within that sector.
                                // Example: AddrNow 0x100 with a mismatch at j 1030 logs sector
                                // 0x102, byte 006.
                                LogSw.WriteLine(string.Format(Hexbit, ErrorAddr) + " - " + string.Format("{0:X3}", i)
                                                      + " -  : " + string.Format("{0:X2}", WriteData[j]) + " : "
                                                      + string.Format("{0:X2}", ReadData[j]));
                                IsData = true;
                                ErrorCnt++;
                            }

                            // i wraps after 511, so every 512 bytes advance ErrorAddr by one
                            // sector.
                            if (i == 511)
                            {
                                ErrorAddr++;
                                i = 0;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }

                    // Each comparison that found mismatches is closed by a count line and a blank
                    // line.
                    if (IsData == true)
                    {
                        LogSw.WriteLine("Data Compare Error Count = " + ErrorCnt);
                        LogSw.WriteLine(string.Empty);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Uses the same logging scheme as CompareTwoArray, but a byte counts as an error only when
        /// the read value differs from both the binary data and the written data.
        /// </summary>
        public static bool CompareThreeArray(uint AddrNow, int LenNow, byte[] BinData, byte[] WriteData, byte[] ReadData, string FilePath, ref int ErrorCnt, string Hexbit)
        {
            uint ErrorAddr = AddrNow;
            bool IsData;
            int i = 0;

            if ((WriteData.Length != ReadData.Length) || (BinData.Length != ReadData.Length))
            {
                return false;
            }
            using (FileStream LogFs = new FileStream(FilePath, FileMode.Append))
            {
                using (StreamWriter LogSw = new StreamWriter(LogFs))
                {
                    IsData = false;
                    ErrorCnt = 0;

                    // The byte loop is skipped when ReadData equals either whole array, so nothing
                    // is logged if it matches the binary data or the written data entirely.
                    if ((BitConverter.ToString(WriteData) != BitConverter.ToString(ReadData)) &&
                        (BitConverter.ToString(BinData) != BitConverter.ToString(ReadData)))
                    {
                        for (int j = 0; j < (LenNow * 512); j++)
                        {
                            // Example: binary 0x00, written 0xFF and read 0xFF is not logged,
                            // while read 0x0F is logged with all three values.
                            if ((WriteData[j] != ReadData[j]) && (BinData[j] != ReadData[j]))
                            {
                                if (!IsData)
                                {
                                    LogSw.WriteLine("Addr - Byte - Binary Data : Write Data : Read Data");
                                }

                                LogSw.WriteLine(string.Format(Hexbit, ErrorAddr) + " - " + string.Format("{0:X3}", i)
                                    + " - " + string.Format("{0:X2}", BinData[j])
                                    + " : " + string.Format("{0:X2}", WriteData[j]) + " : "
                                    + string.Format("{0:X2}", ReadData[j]));
                                IsData = true;
                                ErrorCnt++;
                            }

                            if (i == 511)
                            {
                                ErrorAddr++;
                                i = 0;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }

                    if (IsData == true)
                    {
                        LogSw.WriteLine("Data Compare Error Count = " + ErrorCnt);
                        LogSw.WriteLine(string.Empty);
                    }
                }
            }

            return true;
        }

        #endregion

        #region ReadLongData

        /// <summary>
        /// Reads every sector of block BlockNo, starting at sector BlockNo * DevPage * DevSector,
        /// in chunks of at most 128 sectors. ReadArray must hold DevPage * DevSector * 512 bytes.
        /// </summary>
        public static bool ReadWholeBlock(SafeFileHandle UsbHandle, int BlockNo, ref byte[] ReadArray, int DevPage, int DevSector)
        {
            uint Addr = Convert.ToUInt32(BlockNo * DevPage * DevSector);

            int ReadTimes;
            int BlockSectors = DevPage * DevSector;

            // The chunk count rounds up. Example: 100 pages of 3 sectors give 300 sectors and
            // three reads of 128, 128 and 44, while 64 pages of 8 give four full reads.
            if (BlockSectors % 128 > 0)
            {
                ReadTimes = (BlockSectors / 128) + 1;
            }
            else
            {
                ReadTimes = (BlockSectors / 128);
            }

            for (int i = 0; i < ReadTimes; i++)
            {
                int Length = 128;
                uint Addr2 = Convert.ToUInt32(Addr + (i * Length));
                if (i == ReadTimes - 1)
                {
                    // The last chunk takes whatever is left, which is 128 when the sector count
                    // divides evenly.
                    Length = BlockSectors - (128 * i);
                }
                byte[] TempArray = new byte[Length * 512];

                // Because && short-circuits, the second read runs only when the first one fails,
                // giving one retry before false is returned.
                if (!LBA_DLL.ReadBuffer(UsbHandle, Addr2, ref TempArray, Convert.ToByte(Length), false) &&
                        !LBA_DLL.ReadBuffer(UsbHandle, Addr2, ref TempArray, Convert.ToByte(Length), false))
                {
                    return false;
                }

                // Chunk i lands at byte i * 65536, the size of one full 128-sector chunk.
                Array.Copy(TempArray, 0, ReadArray, i * 512 * 128, Length * 512);
            }

            return true;
        }

        #endregion

        #region Write and Read LongData

        /// <summary>
        /// Makes one WriteLong call per 128-sector chunk of LenNow sectors and stops with Message
        /// set at the first failure. A LenNow of zero makes no calls and returns true.
        /// </summary>
        public static bool WriteLongData(SafeFileHandle UsbHandle, uint AddrNow, ushort LenNow, ref byte[] Data, ref string Message)
        {
            bool IfRemain = false;
            int LongOperateTimes = (LenNow / 128);
            byte Length = 128;
            byte First = 0x01;
            ushort CheckWriteLength = LenNow;

            // A remainder adds one final shorter chunk; for example, LenNow 300 gives calls with
            // lengths 128, 128 and 44.
            if (LenNow % 128 != 0)
            {
                IfRemain = true;
                LongOperateTimes += 1;
            }

            for (int i = 0; i < LongOperateTimes; i++)
            {
                if (IfRemain && i == LongOperateTimes - 1)
                {
                    Length = Convert.ToByte(LenNow % 128);
                }

                // The first call passes the full LenNow as the length to check, and later calls
                // pass their own chunk length, so LenNow 300 gives 300, 128 and 44.
                if (i > 0)
                {
                    CheckWriteLength = Length;
                }

                byte[] TempData = new byte[Length * 512];
                Array.Copy(Data, i * 128 * 512, TempData, 0, TempData.Length);

                // First is 1 on the first call and 0 on every later one.
                if (i > 0)
                {
                    First = 0x00;
                }

                if (!LBA_DLL.WriteLong(UsbHandle, AddrNow, ref TempData, CheckWriteLength, 0, 0, First, Length))
                {
                    Message = "Write Long Data Fail";
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads LenNow sectors through ReadLong calls of at most 128 sectors each and copies them
        /// in order into Data, which must hold LenNow * 512 bytes.
        /// </summary>
        public static bool ReadLongData(SafeFileHandle UsbHandle, uint AddrNow, ushort LenNow, ref byte[] Data, ref string Message)
        {
            bool IfRemain = false;
            int LongOperateTimes = (LenNow / 128);
            byte Length = 128;
            byte First = 0x01;
            byte End = 0x00;

            if (LenNow % 128 != 0)
            {
                IfRemain = true;
                LongOperateTimes += 1;
            }

            for (int i = 0; i < LongOperateTimes; i++)
            {
                if (IfRemain && i == LongOperateTimes - 1)
                {
                    Length = Convert.ToByte(LenNow % 128);
                }

                // First is 1 only on the first call and End only on the last, so a single-chunk
                // read passes both as 1. Example: LenNow 300 gives First 1, 0, 0 and End 0, 0, 1.
                if (i == LongOperateTimes - 1)
                {
                    End = 0x01;
                }

                if (i > 0)
                {
                    First = 0x00;
                }

                byte[] TempData = new byte[Length * 512];

                if (!LBA_DLL.ReadLong(UsbHandle, AddrNow, ref TempData, Length, First, End))
                {
                    Message = "Read Long Data Fail";
                    return false;
                }
                // Each chunk is placed at byte i * 65536; only the last chunk can be shorter, so
                // the copied ranges stay contiguous.
                Array.Copy(TempData, 0, Data, i * 128 * 512, TempData.Length);
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Check Device Infomation and give physical address information
        /// </summary>
        /// <param name="UsbHandle"></param>
        public static bool CheckDevice(SafeFileHandle UsbHandle, ref string CardID, ref string Company,
            ref int BlkNo, ref int PageNo, ref int SectorNo, ref uint BlkSize, ref byte ReadTime,
            ref string Message)
        {

            byte[] MediaReadID = new byte[512];
            // On a failed ID read the method returns false, and every ref output keeps its old
            // value.
            if (!LBA_DLL.S1_ReadID(UsbHandle, ref MediaReadID))
            {
                Message = "Unknow Device";
                return false;
            }

            // Bytes 4 to 8 of the ID buffer become a 10-character uppercase hex string, which must
            // equal a case label exactly.
            CardID = string.Format("{0:X2}", MediaReadID[4])
                + string.Format("{0:X2}", MediaReadID[5])
                + string.Format("{0:X2}", MediaReadID[6])
                + string.Format("{0:X2}", MediaReadID[7])
                + string.Format("{0:X2}", MediaReadID[8]);

            // Each known ID sets all six outputs together, so adding a chip means adding a case
            // that assigns every one of them.
            switch (CardID)
            {
                case "98D594BA74":
                    Company = "Toshiba";
                    BlkNo = 4096;
                    PageNo = 128;
                    SectorNo = 8;
                    BlkSize = 3906560;
                    ReadTime = 30;
                    break;
                case "98D3902676":
                    Company = "Toshiba";
                    BlkNo = 4096;
                    PageNo = 64;
                    SectorNo = 8;
                    BlkSize = 1952768;
                    ReadTime = 30;
                    break;
                case "98D3906676":
                    Company = "Toshiba";
                    BlkNo = 4096;
                    PageNo = 64;
                    SectorNo = 4;
                    BlkSize = 975872;
                    ReadTime = 20;
                    break;
                case "98D5943276":
                    Company = "Toshiba";
                    BlkNo = 2048;
                    PageNo = 128;
                    SectorNo = 16;
                    BlkSize = 3906560;
                    ReadTime = 150;
                    break;
                case "98D5902276":
                    Company = "Toshiba";
                    BlkNo = 4096;
                    PageNo = 64;
                    SectorNo = 16;
                    BlkSize = 3906560;
                    ReadTime = 150;
                    break;
                case "98DC802272":
                    Company = "Toshiba";
                    BlkNo = 1024;
                    PageNo = 64;
                    SectorNo = 16;
                    BlkSize = 975872;
                    ReadTime = 20;
                    break;

                case "ECD310A664":
                    Company = "Samsung";
                    BlkNo = 4096;
                    PageNo = 64;
                    SectorNo = 8;
                    BlkSize = 1952768;
                    ReadTime = 30;
                    break;

                case "ADDC909554":
                    Company = "Hynix";
                    BlkNo = 4096;
                    PageNo = 64;
                    SectorNo = 4;
                    BlkSize = 975872;
                    ReadTime = 20;
                    break;
                case "ADDC109554":
                    Company = "Hynix";
                    BlkNo = 4096;
                    PageNo = 64;
                    SectorNo = 4;
                    BlkSize = 975872;
                    ReadTime = 20;
                    break;
                case "ADD5949A74":
                    Company = "Hynix";
                    BlkNo = 1024;
                    PageNo = 256;
                    SectorNo = 16;
                    BlkSize = 3906560;
                    ReadTime = 145;
                    break;

                case "C2F1801DC2":
                    Company = "Mxic";
                    BlkNo = 1024;
                    PageNo = 64;
                    SectorNo = 4;
                    BlkSize = 225280;        //55 * 4096
                    ReadTime = 20;
                    break;

                // An unrecognized ID still returns true with every number zero, so callers must
                // check BlkNo or BlkSize to detect an unsupported chip.
                default:
                    Company = "Not S1 device used flash";
                    BlkNo = 0;
                    PageNo = 0;
                    SectorNo = 0;
                    BlkSize = 0;
                    ReadTime = 0;
                    break;
            }

            return true;
        }
    }
}
