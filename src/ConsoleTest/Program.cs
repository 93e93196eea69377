/*
 * Runs a TLS command-line client against a mail server and echoes its output and error text to the
 * console line by line. Main creates the I/O layer and calls Open, which starts the client, wires
 * both redirected streams to one handler and blocks until the client exits. After that, Main's
 * loop sleeps forever, so the program stays running.
 */
using System;
using System.Diagnostics;

namespace ConsoleTest
{
    class Program
    {
        static void Main(string[] args)
        {
            IOLayer io = new IOLayer();

            // Open returns only after the client process has exited.
            io.Open();


            while(true)
            {
                System.Threading.Thread.Sleep(100);
            }
        }
    }

    class IOLayer
    {
        Process mProcess;
        public AsyncCallback mCallBack;
        private System.IO.StreamWriter StreamWriter;
        private System.IO.Stream StreamReader;

        public IOLayer()
        { }
        public void Open()
        {
            mProcess = new Process();

            string strCmdLine = "c:\\openssl-win32\\bin\\openssl.exe ";

            ProcessStartInfo s = new ProcessStartInfo(strCmdLine);
            // With -starttls smtp the client first speaks plain SMTP on port 587, then upgrades
            // the connection to TLS.
            s.Arguments = " s_client -host smtp.gmail.com -port 587 -starttls smtp";
            // Redirecting the standard streams requires UseShellExecute to be false; otherwise
            // Start throws. The client's output and errors are read and printed as they come;
            // its input stays the console's, so what is typed goes to the client.
            s.UseShellExecute = false;
            s.RedirectStandardOutput = true;
            s.RedirectStandardInput = false;
            s.RedirectStandardError = true;
            s.WindowStyle = ProcessWindowStyle.Normal;
            s.CreateNoWindow = true;
            mProcess.StartInfo = s;
            mProcess.OutputDataReceived += OutputHandler;
            mProcess.ErrorDataReceived += OutputHandler;
            mProcess.Start();
            // The asynchronous line reads may only begin after Start, and each completed line
            // raises the handler on a pool thread.
            mProcess.BeginOutputReadLine();
            mProcess.BeginErrorReadLine();
            // Both streams are drained asynchronously, so this wait can't stall on a full pipe
            // buffer.
            mProcess.WaitForExit();
        }
        void ReadThread()
        {
            while (true)
            {
                char[] c = new char[1];
                if (mProcess.StandardOutput.Read(c, 0, 1) > 0)
                {
                    Console.Write(c[0]);
                }
            }
        }
        void ReadErrThread()
        {
            while (true)
            {
                char[] c = new char[1];
                if (mProcess.StandardError.Read(c, 0, 1) > 0)
                {
                    Console.Write(c[0]);
                }
            }
        }
        private static void OutputHandler(object sendingProcess,DataReceivedEventArgs outLine)
        {
            // Data is null when a stream closes; empty lines are skipped too, so blank lines are
            // not echoed.
            if (!String.IsNullOrEmpty(outLine.Data))
            {
                Console.WriteLine(outLine.Data);
            }
        }
    }
}
