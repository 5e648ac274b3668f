/*
 * Loads a bitmap embedded under "Arduino.Resources." plus the file name, or returns null if it is
 * missing.
 */
using System.Drawing;
using System.Reflection;

namespace Arduino
{
    internal static class IconLoader
    {
        public static Bitmap Get(string fileName)
        {
            var asm = Assembly.GetExecutingAssembly();
            using (var s = asm.GetManifestResourceStream("Arduino.Resources." + fileName))
                return s == null ? null : new Bitmap(new Bitmap(s));
        }
    }
}
