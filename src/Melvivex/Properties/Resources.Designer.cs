namespace Melvivex.Properties
{
    /// <summary>
    /// 埋め込みリソース(Resources.resx)
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("Melvivex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap icony1
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icony1"))); }
        }

        internal static System.Drawing.Bitmap icony2
        {
            get { return ((System.Drawing.Bitmap)(ResourceManager.GetObject("icony2"))); }
        }
    }
}
