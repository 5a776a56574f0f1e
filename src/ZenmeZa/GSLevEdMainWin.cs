/*
 * Provides a form driven by its own polling Win32 message loop. Run removes each pending message
 * for the calling thread and stops on WM_QUIT. On WM_DEVICECHANGE it writes "OK" to the console,
 * then translates and dispatches the message before calling Draw and sleeping 10 ms. Closing the
 * form disposes it.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;

namespace ZenmeZa {
    public class GSLevEdMainWin : System.Windows.Forms.Form {

		// Fields
        private static int WM_QUIT = 0x12;
        private const int WM_DEVICECHANGE = 0x219;

		[StructLayout(LayoutKind.Sequential)]
        private struct POINTAPI
        {
            public int x;
            public int y;
        }
        /// <summary>
        /// Field order and sizes follow the Win32 MSG structure, which PeekMessage fills in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public int message;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public GSLevEdMainWin.POINTAPI pt;
        }
        private enum PeekMessageOption
        {
            PM_NOREMOVE = 0,
            PM_REMOVE = 1
        }

        // Methods
        [DllImport("user32.dll", EntryPoint = "PeekMessage", SetLastError = true)]
        private static extern bool PeekMessage(ref GSLevEdMainWin.MSG lpMsg, IntPtr hwnd, int wMsgFilterMin, int wMsgFilterMax, GSLevEdMainWin.PeekMessageOption wRemoveMsg);
        [DllImport("user32.dll", EntryPoint = "TranslateMessage", SetLastError = true)]
        private static extern bool TranslateMessage(ref GSLevEdMainWin.MSG lpMsg);
        [DllImport("user32.dll", EntryPoint = "DispatchMessage", SetLastError = true)]
        private static extern int DispatchMessage(ref GSLevEdMainWin.MSG lpMsg);
        public GSLevEdMainWin()
        {
            this.SetEventHandlers();
        }

        private void SetEventHandlers()
        {
            this.Paint += new PaintEventHandler(this.OnPaintEvent);
            this.Closing += new CancelEventHandler(this.OnClosingEvent);
        }

        private void OnPaintEvent(object sender, PaintEventArgs e)
        {
        }

        private void Draw()
        {
        }

        private void OnClosingEvent(object sender, CancelEventArgs e)
        {
            // Disposes the form while the Closing event is still being raised.
            base.Dispose();
        }

        /// <summary>
        /// Must run on the thread that created the form's window, because PeekMessage with a null
        /// window handle and a 0–0 filter takes every message from the calling thread's queue.
        /// </summary>
        public void Run()
        {
            GSLevEdMainWin.MSG lpMsg = new GSLevEdMainWin.MSG();
			while(true)
			{
                if (PeekMessage(ref lpMsg, IntPtr.Zero, 0, 0, GSLevEdMainWin.PeekMessageOption.PM_REMOVE))
                {
                    // WM_QUIT is never dispatched; it only ends the loop, and Run returns.
                    if (lpMsg.message == WM_QUIT)
                        break;
                    switch (lpMsg.message)
                    {
                        case WM_DEVICECHANGE:
                            Console.WriteLine("OK");
                            break;
                    }
                    TranslateMessage(ref lpMsg);
                    DispatchMessage(ref lpMsg);
                }
                // Draw and the 10 ms sleep run on every pass, whether or not a message arrived, so
                // an idle loop wakes up to about 100 times a second.
                this.Draw();
                Thread.Sleep(10);
            }
        }
    }
}
