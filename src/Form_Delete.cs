/*
 * Confirmation dialog for erasing all of the instrument's data. Pressing Yes posts
 * REQ_DATA_DELETE_C to the Form_Ctrl window and passes this dialog's handle so the reply can find
 * its way back. The dialog then stays open until RES_DATA_DELETE_C arrives in WndProc, which shows
 * the outcome and closes it with DialogResult.OK. Pressing No closes it at once with
 * DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using System.Management;
using System.Diagnostics;

namespace D_Meter
{
    public partial class Form_Delete : Form
    {
        /// <summary>
        /// Target window for the delete request; only its Handle is used.
        /// </summary>
        private Form_Ctrl m_fCtrl;
        public Form_Delete(Form_Ctrl _fCtrl)
        {
            InitializeComponent();
            m_fCtrl = _fCtrl;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int PostMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lParam);
        //FindWindowを宣言
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        protected override void WndProc(ref Message m)
        {
            // The system close command (Alt+F4 or the system menu) is swallowed, so the dialog can
            // only close through the No button or the reply handler.
            if (m.Msg == Class_Def.WM_SYSCOMMAND && m.WParam.ToInt32() == Class_Def.SC_CLOSE)
            {
                return;
            }

            // Every message in the application's private range is consumed here and never reaches
            // base.WndProc. Unknown numbers in that range only produce an error box.
            if (m.Msg >= Class_Def.MES_RANG_MIN_C && m.Msg <= Class_Def.MES_RANG_MAX_C)
            {
                switch (m.Msg)
                {
                    case Class_Def.RES_DATA_DELETE_C:           //応答
                        PROC_Res_Data_Delete(m);
                        break;

                    default:
                        //[K099] Debug Out
                        Class_Functions.MyErrMesBox("Form_Delete:WndProc: Illegal MsgNo Receve: 0x", m.Msg.ToString("x4"));
                        break;
                }
                return;
            }

            base.WndProc(ref m); // 親クラスの処理を実行
        }


        #region 機能：データ消去応答処理

        /// <summary>
        /// データ消去応答処理
        /// </summary>
        private void PROC_Res_Data_Delete(Message _m)
        {
            try
            {
                // The result code travels in wParam, while lParam holds the responder's handle.
                Int32 iRes = (Int32)_m.WParam;

                // RES_NG_C goes to the else branch as an unknown response. A code that matches no
                // case below shows no message but still closes the dialog.
                if (iRes != Class_Def.RES_NG_C)
                {
                    switch (iRes)
                    {
                        case Class_Def.RES_OK_C:           //正常終了
                            Class_Functions.MyStsMesBox2("消去が終了しました。\n\r\n\rCompleted.", "データ消去");
                            break;
                        case Class_Def.RES_NG_C:
                        case Class_Def.ERR_NG_C:            //エラー終了
                            Class_Functions.MyErrMesBox("実行中にエラーが発生しました。", "");
                            break;
                        case Class_Def.ERR_PORT_NOT_OPEN_C:            //オプトリーフが接続されていない
                            Class_Functions.MyErrMesBox("オプトリーフが接続されていません。", "");
                            break;
                        case Class_Def.ERR_PORT_USED_C:            //ポートが使用さている
                            Class_Functions.MyErrMesBox("ポートが使用されています。", "");
                            break;
                        case Class_Def.ERR_TIMEOUT_C:            //応答タイムアウト
                            Class_Functions.MyErrMesBox("受信タイムアウトエラーが発生しました。", "");
                            break;
                        case Class_Def.ERR_FORMAT_ERR_C:            //フォーマットエラー
                            Class_Functions.MyErrMesBox("受信フォーマットエラーが発生しました。", "");
                            break;
                        case Class_Def.ERR_PORT_WRITE_ERR_C:            //送信エラー
                            Class_Functions.MyErrMesBox("送信エラーが発生しました。", "");
                            break;
                    }
                }
                else
                {
                    //[K099] Debug Out
                    Class_Functions.MyErrMesBox("Form_Delete:PROC_Res_Data_Delete:不明な応答(0)が発生しました。", "");
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions are only logged; the dialog still closes below.
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }

            // Runs on every path, including after an exception, so the caller always gets OK once
            // a reply arrives, whether or not the erase succeeded.
            this.DialogResult = DialogResult.OK;
        }

        #endregion

        #region ボタンクリック処理

        private void Form_Delete_Load(object sender, EventArgs e)
        {

        }

        private void Bt_Yes_Click(object sender, EventArgs e)
        {
            try
            {
                //*****************************
                //メッセージ送信する
                //*****************************
                IntPtr hWnd = m_fCtrl.Handle;
                uint lCmd = 0;
                // The handler for the request posts its reply to this handle.
                uint hWndCaller = (uint)this.Handle;
                int iRet;

                iRet = Class_Functions.MyPostMes(hWnd, Class_Def.REQ_DATA_DELETE_C, lCmd, hWndCaller);
                // On a failed post the dialog stays open, so the user can press Yes again or
                // cancel with No.
                if (iRet != Class_Functions.RC_POST_OK)
                {
                    Class_Functions.MyErrMesBox("データ消去要求送信でエラーが発生しました。", "[Retry Error]");
                }
            }
            catch (System.Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
        }

        private void Bt_No_Click(object sender, EventArgs e)
        {
            // Assigning DialogResult on a modal form closes it.
            DialogResult = DialogResult.Cancel;
        }

        #endregion
    }
}
