using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;

/// <summary>
/// Thin wrapper over the Windows user32 message box, used to show blocking native alerts from
/// inside the game.
/// </summary>
public static class NativeWinAlert
{
    /// <summary>
    /// Returns the pointer to our Unity process window.
    /// </summary>
    /// <returns>Window handler.</returns>
    [DllImport("user32.dll", EntryPoint = "GetActiveWindow")]
    private static extern IntPtr GetActiveWindow();

    /// <summary>
    /// Shows a native message box.
    /// </summary>
    /// <param name="hwnd">Window pointer handle.</param>
    /// <param name="lpText">Message.</param>
    /// <param name="lpCaption">Message title.</param>
    /// <param name="uType">Message type.</param>
    /// <returns>The result code returned by the message box.</returns>
    [DllImport("user32.dll", SetLastError = true)]
    static extern int MessageBox(IntPtr hwnd, String lpText, String lpCaption, uint uType);


    /// <summary>
    /// Returns the native window handle pointer.
    /// </summary>
    /// <returns>Window handle.</returns>
    public static IntPtr GetWindowHandle()
    {
            return GetActiveWindow();
    }

    public static void Error(string text, string caption)
    {
        try
        {
            // 0x10 is MB_ICONERROR with the default OK button; the call blocks until the user
            // dismisses it.
            MessageBox(GetWindowHandle(), text, caption, 0x00000010);
        }
        catch(Exception e)
        {
            // P/Invoke failures (for example on a platform without user32.dll) are logged rather
            // than thrown.
            Messiah.Plugin.Log.LogError(e);
        }
    }
}
