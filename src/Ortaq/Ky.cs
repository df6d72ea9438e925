/*
 * Shared look for the app's windows: fixed colours and fonts, blank images and icon, the version
 * string, a button factory and a way to open a web address. Every member is a static created once,
 * so all callers get the same instances.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ObleRio
{
    // ---------- ObleRio üslubu: rənglər, şriftlər, şəkillər, düymə, sayt ----------
    public static class Ky
    {
        public static readonly string Version = typeof(Ky).Assembly.GetName().Version.ToString(3);

        public static readonly Color Back = Color.FromArgb(244, 245, 247), Dark = Color.FromArgb(33, 37, 41), Gray = Color.FromArgb(108, 117, 125);
        public static readonly Color Red = Color.FromArgb(200, 16, 46), Yellow = Color.FromArgb(255, 196, 0);

        public static readonly Font UiFont = new Font("Segoe UI", 10f), UiBold = new Font("Segoe UI", 10f, FontStyle.Bold);
        public static readonly Font TitleFont = new Font("Segoe UI", 16f, FontStyle.Bold), SubFont = new Font("Segoe UI", 9.5f);

        // rəsm hələ yoxdur: boş yer tutucular
        public static readonly Image Mark = new Bitmap(48, 48), Logo = new Bitmap(200, 200);
        public static readonly Icon AppIcon = Icon.FromHandle(new Bitmap(32, 32).GetHicon());

        public static Button Btn(string text, bool primary, EventHandler click)
        {
            // The 6-pixel left margin spaces out buttons placed side by side.
            var b = new Button { Text = text, AutoSize = true, Margin = new Padding(6, 0, 0, 0), Cursor = Cursors.Hand };
            // Only primary buttons get a flat red face with white text; the rest keep the default
            // system style.
            if (primary) { b.FlatStyle = FlatStyle.Flat; b.BackColor = Red; b.ForeColor = Color.White; }
            b.Click += click;
            return b;
        }

        // Windows-da sistemin brauzeri ilə, başqa yerdə xdg-open ilə
        public static void OpenUrl(string url)
        {
            // Any platform other than Win32NT takes the xdg-open branch, with the address passed
            // as its single argument.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) Process.Start(url);
            else Process.Start("xdg-open", url);
        }
    }
}
