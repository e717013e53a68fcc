/*
 * Reads and writes Windows INI settings through the Kernel32 GetPrivateProfileString and
 * WritePrivateProfileString functions. loadIniFile checks that the file exists, then fetches the
 * data-folder path and the port name through ReadString into PathName and ComName. The
 * string-array and integer readers are also built on ReadString. Each reader reports a missing,
 * empty or unparsable value by throwing an exception whose message names the file, section and
 * key, so callers handle failures with try/catch rather than return codes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace D_Meter
{
    class Class_IniFile
    {		/// <summary>
        /// GetPrivateProfileStringのラッパー
        /// 指定したキーの設定値を取得します。
        /// </summary>
        /// <param name="lpAppName">iniファイル内のセクション名</param>
        /// <param name="lpKeyName">指定されたセクション名内のキー名</param>
        /// <param name="lpDefault">iniファイルから取得できなかった場合の初期値</param>
        /// <param name="lpReturnedString">[out] iniファイルから取得した値</param>
        /// <param name="nSize">[in] lpReturnedStringのサイズ</param>
        /// <param name="lpFileName">iniファイルのパス名</param>
        /// <returns>lpReturnedString の文字数</returns>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            uint nSize,
            string lpFileName);

        /// <summary>
        /// WritePrivateProfileStringのラッパー
        /// 指定したキーの設定値を上書き
        /// </summary>
        /// <param name="lpAppName">iniファイルのセクション名</param>
        /// <param name="lpKeyName">指定されたセクション名内のキー名</param>
        /// <param name="lpString">書き込む値</param>
        /// <param name="lpFileName">iniファイルのパス名</param>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint WritePrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpString,
            string lpFileName);

        /// <summary>
        /// PathName and ComName are set only by loadIniFile and stay null until it runs.
        /// Form_Main.Proc_Exit compares ComName with the current port name.
        /// </summary>
        public static String PathName { get; set; }

        public static String ComName { get; set; }
        
        /// <summary>
        /// System.iniを解析して読み込む
        /// </summary>
        public static int loadIniFile(String _FileName )
        {
            // Never returns 0: every failure throws, so callers see 1 or an exception.
            //ファイルの存在チェック
            if (!File.Exists(_FileName))
            {
                throw new Exception(_FileName + "ファイルがありません、正常な動作ができません。");
            }

            // Cleared first so that, if the first read throws, ComName is left empty rather than
            // keeping a value from an earlier load.
            PathName = "";
            ComName = "";

            //データフォルダとポート名の取得
            PathName = ReadString(Class_Def.PATH_SECTION_NAME_C, Class_Def.PATH_KEY_NAME_C, _FileName);
            ComName = ReadString(Class_Def.COM_SECTION_NAME_C, Class_Def.COM_KEY_NAME_C, _FileName);

            if (PathName == "" || ComName == "")
            {
                throw new Exception(_FileName + "の記述に間違いがあります。");
            }

            return 1;
        }
        /*============================loadIniFile=============================*/

        //値取得関数
        private static string ReadString(string lpAppName, string lpKeyName, string FileName)
        {
            try
            {
                // The API writes at most Capacity characters including the terminating null, so
                // values longer than 1023 characters come back cut short.
                StringBuilder stbRet = new StringBuilder(1024);     // 初期値  必要文字数がわからないので適当に1024
                // The empty default makes a missing section or key look the same as an empty
                // value, and both lead to the exception below.
                Class_IniFile.GetPrivateProfileString(
                            lpAppName,
                            lpKeyName,
                            "",             //空文字
                            stbRet,
                            (uint)stbRet.Capacity,
                            FileName);

                string rc = stbRet.ToString();

                //値が見つからなかった
                if (string.IsNullOrEmpty(rc))
                {
                    throw new Exception( FileName + " [" + lpAppName + "] " + lpKeyName + "の記述に間違いがあります。");
                }
                return rc;
            }
            catch (Exception)
            {
                // Any exception from the lookup, including the one thrown just above, is replaced
                // by a new one with the same file, section and key text.
                throw new Exception(FileName + " [" + lpAppName + "] " + lpKeyName + "の記述に間違いがあります。");
            }
        }

        //カンマ区切り文字列取得
        public static string[] ReadStringArray(string _RootNoStr, string _SelectStr, string _FileName)
        {
            string[] values = null;

            try
            {
                string svalues = "";
                //文字列取得
                svalues = ReadString(_RootNoStr, _SelectStr, _FileName);
                // Split keeps empty entries and surrounding spaces: "a,,b" gives three items, with
                // the middle one empty.
                values = svalues.Split(',');
            }
            catch (Exception)
            {
                throw new Exception(_FileName + " [" + _RootNoStr + "] " + _SelectStr + "の記述に間違いがあります。");
            }

            return values;
        }
        //int値取得関数
        private static int ReadInt32(string lpAppName, string lpKeyName, string FileName)
        {
            string rc = "";
            int rci = 0;

            try
            {
                //文字列取得
                rc = ReadString(lpAppName, lpKeyName, FileName);
            }
            catch (Exception e)
            {
                throw e;
            }

            //int型に変換
            if (!(int.TryParse(rc, out rci)))
            {
                throw new Exception(FileName + " [" + lpAppName + "] " + lpKeyName + "の記述に間違いがあります。");
            }

            return rci;
        }

        //int値カンマ区切り取得関数
        private static int[] ReadInt32Array(string lpAppName, string lpKeyName, string FileName)
        {
            // Starts as null; Array.Resize on a null array allocates a new one of the requested
            // length.
            int[] values = null;
            string[] svalues = null;

            try
            {
                string rc = "";

                //文字列取得
                rc = ReadString(lpAppName, lpKeyName, FileName);

                //カンマで区切る
                svalues = rc.Split(',');

                //svaluesの件数分の配列を確保
                Array.Resize(ref values, svalues.Length);

                //svaluesの件数分ループ
                for (int j = 0; j < svalues.Length; j++)
                {
                    // The first item that fails to parse ends the method. For "10,20,x" the
                    // exception comes at index 2 and no partial array is returned.
                    if (!(int.TryParse(svalues[j], out values[j])))
                    {
                        throw new Exception(FileName + " [" + lpAppName + "] " + lpKeyName + "の記述に間違いがあります。");
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return values;
        }

        //int値書込み関数
        private static void WriteInt32(string lpAppName, string lpKeyName, int lpData, string FilePath)
        {
            // The integer is written as its decimal ToString text. Managed exceptions from the
            // call are rewrapped with the file, section and key.
            try
            {
                //int値処理
                Class_IniFile.WritePrivateProfileString(lpAppName, lpKeyName, lpData.ToString(), FilePath);
            }
            catch (Exception ex)
            {
                throw new Exception(FilePath + " [" + lpAppName + "] " + lpKeyName + " " + ex.Message);
            }
        }

        /// <summary>
        /// Form_Main.Proc_Exit uses this to store the port name under the COM section.
        /// </summary>
        public static void WriteString(string lpAppName, string lpKeyName, string lpString, string FilePath)
        {
            try
            {
                //文字列処理
                Class_IniFile.WritePrivateProfileString(lpAppName, lpKeyName, lpString, FilePath);
            }
            catch (Exception ex)
            {
                throw new Exception(FilePath + " [" + lpAppName + "] " + lpKeyName + " " + ex.Message);
            }
        }

    }
}
