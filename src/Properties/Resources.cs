using System.Drawing;

namespace HIDSP15.Properties
{
    /// <summary>
    /// The art of the user page. The pictures themselves are not part of the project: each one is
    /// the same blank placeholder image.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap Placeholder
        {
            get { return new Bitmap(1, 1); }
        }

        internal static Bitmap S1_5 { get { return Placeholder; } }
        internal static Bitmap S2_4 { get { return Placeholder; } }
        internal static Bitmap S3_4 { get { return Placeholder; } }
        internal static Bitmap S4_4 { get { return Placeholder; } }
        internal static Bitmap S5_4 { get { return Placeholder; } }
        internal static Bitmap S1_4 { get { return Placeholder; } }
        internal static Bitmap S2_31 { get { return Placeholder; } }
        internal static Bitmap S3_3 { get { return Placeholder; } }
        internal static Bitmap S4_3 { get { return Placeholder; } }
        internal static Bitmap S5_3 { get { return Placeholder; } }
        internal static Bitmap About { get { return Placeholder; } }
    }
}
