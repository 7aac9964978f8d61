namespace ZWaveController.Properties
{
    using System.Drawing;
    using System.Resources;

    /// <summary>
    /// Strongly-typed access to the bitmaps in Resources.resx.
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan ?? (resourceMan = new ResourceManager("ZWaveController.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static Bitmap zwave
        {
            get { return (Bitmap)ResourceManager.GetObject("zwave"); }
        }

        internal static Bitmap info
        {
            get { return (Bitmap)ResourceManager.GetObject("info"); }
        }

        internal static Bitmap is140
        {
            get { return (Bitmap)ResourceManager.GetObject("is140"); }
        }

        internal static Bitmap xled_home_2
        {
            get { return (Bitmap)ResourceManager.GetObject("xled_home_2"); }
        }

        internal static Bitmap rs_led_d2
        {
            get { return (Bitmap)ResourceManager.GetObject("rs_led_d2"); }
        }

        internal static Bitmap l810
        {
            get { return (Bitmap)ResourceManager.GetObject("l810"); }
        }

        internal static Bitmap bulb_on
        {
            get { return (Bitmap)ResourceManager.GetObject("bulb_on"); }
        }

        internal static Bitmap bulb_off
        {
            get { return (Bitmap)ResourceManager.GetObject("bulb_off"); }
        }

        internal static Bitmap logo
        {
            get { return (Bitmap)ResourceManager.GetObject("logo"); }
        }

        internal static Bitmap Lightbulb
        {
            get { return (Bitmap)ResourceManager.GetObject("Lightbulb"); }
        }
    }
}
