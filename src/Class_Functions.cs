/*
 * Static helpers shared by the forms: a caller lookup used on exception paths, error and status
 * message boxes, and a retrying wrapper around the Win32 PostMessage. m_Folder and m_PortName
 * carry the data folder and port name that Form_Main_Load takes from System.ini or from its
 * defaults.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace D_Meter
{
    class Class_Functions
    {
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);

        /// <summary>
        /// Form_Main_Load sets both fields. Proc_Exit writes m_PortName back to System.ini when it
        /// differs from Class_IniFile.ComName.
        /// </summary>
        public static String m_Folder;
        public static String m_PortName;

        /*
         *========================================================
         *       例外発生箇所の取得
         *========================================================
         */
        public static void DebugOut(string _Message1, string _Message2)
        {
            // Frame 1 is the method that called DebugOut, normally the catch block reporting an
            // exception. File name and line number need debug symbols to be filled in.
            try
            {
                //呼び出し元の関数(関数名取得のため)
                StackFrame sfCurFrame = new StackFrame(1, true);

                //ファイル名
                string sFileName = sfCurFrame.GetFileName();

                //行番号
                int nFileLineNumber = sfCurFrame.GetFileLineNumber();

                //メソッド
                string sMethodName = sfCurFrame.GetMethod().Name;
            }
            catch (Exception ex)
            {
                // Only a failure while inspecting the calling frame reaches this line, and it is
                // shown to the user.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
            }
        }
        /*
         *========================================================
         *       エラー メッセージBOXで通知
         *========================================================
         */
        public static void MyErrMesBox(string _Message1, string _Message2)
        {
            // The two parts are joined without a separator, so callers put any spacing or
            // punctuation in the first part.
            MessageBox.Show(_Message1 + _Message2, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
        /*
         *========================================================
         *       ステータス メッセージBOXで通知
         *========================================================
         */
        public static void MyStsMesBox(string _Message1, string _Message2)
        {
            MessageBox.Show(_Message1 + _Message2, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        public static void MyStsMesBox2(string _Message1, string _Message2)
        {
            // Unlike MyStsMesBox, the second argument becomes the box caption instead of being
            // appended to the text.
            MessageBox.Show(_Message1, _Message2, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
        /*
         *========================================================
         *       MyPostMes（フォーム間通信）
         *========================================================
         */
        //MyPostMesの送信成功
        public const int RC_POST_OK = 1;

        //拡張ウィンドウ スタイル
        public enum WinExValType
        {
            /// <summary>
            /// 0x80 is the Win32 extended style value for a tool window.
            /// </summary>
            WS_EX_TOOLWINDOW = 0x00000080
        }

        public static int MyPostMes(IntPtr _hWnd, uint _Msg, uint _wParam, uint _lParam)
        {
            Int32 sts = 0;
            int sts2 = 0;
            try
            {
                // Tries up to three times and returns RC_POST_OK on the first nonzero PostMessage
                // result. Every failure sleeps one second, including the third, so three failures
                // block the calling thread for about three seconds and then return 0.
                for (int i = 0; i < 3; i++)
                {
                    sts = PostMessage(_hWnd, _Msg, _wParam, _lParam);
                    if (sts != 0)
                    {
                        sts2 = 1;
                        break;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
            }
            catch (Exception ex)
            {
                DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
            return sts2;
        }
        /*===========================MyPostMes END========================*/
    }
}
