namespace ZWaveController.Properties
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly-typed access to the bitmaps in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("ZWaveController.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap zwave
        {
            get { return (Bitmap)ResourceManager.GetObject("zwave", resourceCulture); }
        }

        internal static Bitmap info
        {
            get { return (Bitmap)ResourceManager.GetObject("info", resourceCulture); }
        }

        internal static Bitmap is140
        {
            get { return (Bitmap)ResourceManager.GetObject("is140", resourceCulture); }
        }

        internal static Bitmap xled_home_2
        {
            get { return (Bitmap)ResourceManager.GetObject("xled_home_2", resourceCulture); }
        }

        internal static Bitmap rs_led_d2
        {
            get { return (Bitmap)ResourceManager.GetObject("rs_led_d2", resourceCulture); }
        }

        internal static Bitmap l810
        {
            get { return (Bitmap)ResourceManager.GetObject("l810", resourceCulture); }
        }

        internal static Bitmap bulb_on
        {
            get { return (Bitmap)ResourceManager.GetObject("bulb_on", resourceCulture); }
        }

        internal static Bitmap bulb_off
        {
            get { return (Bitmap)ResourceManager.GetObject("bulb_off", resourceCulture); }
        }

        internal static Bitmap logo
        {
            get { return (Bitmap)ResourceManager.GetObject("logo", resourceCulture); }
        }

        internal static Bitmap Lightbulb
        {
            get { return (Bitmap)ResourceManager.GetObject("Lightbulb", resourceCulture); }
        }
    }
}
