/*
 * Starts external Windows programs. It opens the on-screen keyboard shipped in StreamingAssets,
 * and it runs PowerShell commands or other executables without a window or shell execution,
 * blocking until they exit. RunCommandThread moves the blocking PowerShell call onto a new thread
 * so the caller does not wait.
 */
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace com.sytelor
{
    public sealed class WindowsUtility
    {
        #region PUBLIC
        // Open On-Screen Keyboard
        public static void OpenOSK()
        {
            Application.OpenURL(FileUtility.AddFileProtocoPrefixTo(Application.streamingAssetsPath + "/osk.exe"));
        }

        public static void RunCommandThread(string command)
        {
            // The thread is neither kept nor joined, so the caller never learns when or how the
            // command finished.
            Thread t = new Thread(() => { RunCommand(command); });
            t.Start();
        }

        public static void RunCommand(string command)
        {
            Process p = new Process();

            //执行程序路径
            p.StartInfo.FileName = "powershell";
            //执行参数
            p.StartInfo.Arguments = command;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.ErrorDialog = true;
            // With UseShellExecute false, CreateNoWindow takes effect and "powershell" is started
            // directly as a program.
            p.StartInfo.UseShellExecute = false;
            p.Start();
            // Blocks the current thread until PowerShell exits.
            p.WaitForExit();
            p.Close();
        }

        public static void RunProcessCommand(string command, string argument)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = command;
            info.Arguments = argument;
            info.CreateNoWindow = true;
            info.ErrorDialog = true;
            info.UseShellExecute = false;

            // The process is started from a prepared ProcessStartInfo with the same hidden,
            // non-shell settings, and the method again waits for it to exit.
            Process p = Process.Start(info);
            p.WaitForExit();
            p.Close();
        }
        #endregion
    }
}
