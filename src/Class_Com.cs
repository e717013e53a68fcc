/*
 * Wraps one serial port for the rest of the program. ComOpen builds the port at 19200 baud, 8 data
 * bits, no parity, one stop bit and no handshake, opens it, and records the outcome in
 * m_PortEnable. ComSend and ComRecv then move raw bytes through m_ComPort, and ComClose closes the
 * port only while m_PortEnable reads open. ComOpen must run first, because the other methods use
 * m_ComPort directly. Any exception these methods meet goes to Class_Functions.DebugOut and
 * becomes a 0 result instead of being thrown.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace D_Meter
{
    class Class_Com
    {
        /// <summary>
        /// Stays null until the first ComOpen, which replaces it with a new SerialPort on every
        /// call.
        /// </summary>
        public SerialPort m_ComPort = null;

        /// <summary>
        /// Set to OPEN_C only after a successful ComOpen and back to CLOSE_C by ComClose, which
        /// reads it to decide whether to call Close.
        /// </summary>
        public int m_PortEnable = Class_Def.CLOSE_C;		// ポートオープン状態 

        /*
         *========================================================
         *       ComOpen（シリアルポートのオープン） 
         *========================================================
         */
        public Int16 ComOpen( string _PortName )
        {
            try
            {
                m_ComPort = new SerialPort(_PortName, Class_Def.B_19200_C, Parity.None, Class_Def.BIT8_C, StopBits.One);
                if (m_ComPort != null)
                {
                    // シリアルポートに関する初期化
                    m_ComPort.ReadBufferSize = Class_Def.RECV_BUF_SIZE_C;						/* 受信バッファ サイズ */

                    m_ComPort.DtrEnable = false;		                    /* DTRシグナルON(true)/OFF(false) */
                    m_ComPort.RtsEnable = false;		                    /* RTSシグナルON(true)/OFF(false)  */
                    m_ComPort.Handshake = Handshake.None;					/* ハードウェア通信確立方法 */

                    // シリアルポートのオープン
                    m_ComPort.Open();

                    // This line is reached only when Open did not throw. If Open throws, the catch
                    // runs and m_PortEnable keeps its value from before the call.
                    if (m_ComPort.IsOpen)
                    {
                        // The 2000 ms limits bound each blocking Read in ComRecv and each Write in
                        // ComSend. When a limit is hit, the call throws TimeoutException and the
                        // method returns 0.
                        m_ComPort.ReadTimeout = 2000;								/* 受信タイムアウト時間 */
                        m_ComPort.WriteTimeout = 2000;								/* 送信タイムアウト時間 */
                        m_PortEnable = Class_Def.OPEN_C;
                        return (Class_Def.OPEN_C);
                    }
                    else
                    {
                        m_PortEnable = Class_Def.CLOSE_C;
                    }
                }
                else
                {
                    m_PortEnable = Class_Def.CLOSE_C;
                }
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
            // Every failure path returns 0, which equals Class_Def.CLOSE_C, so callers can compare
            // the result with OPEN_C (1).
            return 0;
        }
        /*===========================ComOpen END============================*/

        /*
         *========================================================
         *       ComRecv（シリアルでのデータ受信） 
         *========================================================
         */
        public int ComRecv( byte[] _buf )
        {
            try
            {
                // Takes a snapshot of the bytes already buffered, so bytes arriving later wait for
                // the next call. An empty buffer gives 0 without touching _buf.
                int nLength = m_ComPort.BytesToRead;
                byte[] tempbuf = new byte[nLength];
                int nRead = 0;

                // Read can return fewer bytes than asked, so the loop keeps reading at offset
                // nRead until it reaches the snapshot count. For example, 10 waiting bytes may
                // arrive as 6 then 4.
                while (nRead < nLength)
                {
                    int nReadOne = m_ComPort.Read(tempbuf, nRead, nLength - nRead);
                    nRead += nReadOne;
                }
                
                // _buf must hold at least nRead bytes. A shorter buffer raises an index exception,
                // and the catch returns 0.
                for (int i = 0; i < nRead; i++)
                {
                    _buf[i] = tempbuf[i];
                }

                return nRead;
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
            return 0;
        }
        /*===========================ComRecv END============================*/

        /*
         *========================================================
         *       ComSend（シリアルでのデータ送信） 
         *========================================================
         */
        public int ComSend( byte[] _buf, int _Len )
        {
            // Stays 0 unless Write completes, so a null or closed port, a timeout or a bad length
            // all give 0.
            int sts = 0;

            try
            {
                m_ComPort.Write(_buf, 0, _Len);
                sts = 1;
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
            return sts;
        }
        /*===========================ComSend END============================*/

        /*
         *========================================================
         *       ComClose（シリアルポートのクローズ） 
         *========================================================
         */
        public void ComClose()
        {
            try
            {
                // A port that is not marked open is left alone, so a second call does nothing.
                if (m_PortEnable == Class_Def.OPEN_C)
                {
                    m_ComPort.Close();
                    m_PortEnable = Class_Def.CLOSE_C;
                }
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
        }
        /*============================ComClose=============================*/

        /// <summary>
        /// 指定文字列内の指定してして文字に挟まれた文字列を抽出
        /// </summary>
        private string GetBetweenStrings(string str1, string str2, string orgStr)
        {
            try
            {
                // Uses the first occurrence of each marker and copies from one character past str1
                // up to just before str2. With "[", "]" and "a[bc]d", start is 1, end is 4, and
                // Substring(2, 2) gives "bc". A missing marker, or str2 appearing first, returns
                // orgStr unchanged.
                int start = orgStr.IndexOf(str1);
                int end = orgStr.IndexOf(str2);

                if (start != -1 && end != -1 && start < end)
                {
                    return orgStr.Substring(start + 1, end - (start + 1));
                }
            }
            catch (Exception ex)
            {
                Class_Functions.DebugOut("例外発生 ", ex.Message);
            }
            finally
            {
            }
            return orgStr;
        }
    }
}
