using System;
using System.Runtime.InteropServices;
using UnityEngine;

public static class NativeWinAlert
{
    #region 윈도우 id 값 받아오기

    public static IntPtr GetWindowHandle()
    {
        // Returns the active window of the calling thread, so the box is owned by the game window
        // while it has focus.
        return GetActiveWindow();
    }

    [DllImport("user32.dll")]
    static extern IntPtr GetActiveWindow();

    #endregion

    /// <summary>
    /// Show a Windows Alert message box.
    /// </summary>
    /// <param name="hwnd">Application window handle as reported by GetWindowHandle().</param>
    /// <param name="lpText">The message to be displayed.</param>
    /// <param name="lpCaption">The dialog box title.</param>
    /// <param name="uType">Standard MessageBox flags.</param>
    [DllImport("user32.dll", SetLastError = true)]
    static extern int MessageBox(IntPtr hwnd, String lpText, String lpCaption, uint uType);

    /// <summary>
    /// Call the OS window alert dialog with an ERROR prompt.
    /// </summary>
    /// <param name="text">The message to be displayed.</param>
    /// <param name="caption">The dialog box title.</param>
    public static void Error(string text, string caption)
    {
        // Any failure of the native call, for example on platforms without user32, is swallowed
        // and the alert is simply not shown.
        try
        {
            // 16 is the standard MB_ICONERROR flag, which shows the error icon with a single OK
            // button.
            uint type = 16;
            MessageBox(GetWindowHandle(), text, caption, type);
        }
        catch { }
    }

    /// <summary>
    /// 윈도우 기본 카메라 앱을 엽니다 (microsoft.windows.camera: URI)
    /// </summary>
    public static void OpenWindowsCamera()
    {
        try
        {
            // explorer.exe resolves the protocol URI and launches the camera app registered for
            // it.
            System.Diagnostics.Process.Start("explorer.exe", "microsoft.windows.camera:");
        }
        catch (System.Exception ex)
        {
            // A failed launch is only logged; callers get no error.
            Debug.LogError("카메라 앱을 열 수 없습니다: " + ex.Message);
        }
    }
}
