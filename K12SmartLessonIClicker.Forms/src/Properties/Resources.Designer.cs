namespace K12SmartLessonIClicker.Forms.Properties
{
    /// <summary>
    /// Resources.resx 的强类型访问类
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("K12SmartLessonIClicker.Forms.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap home_logo => (global::System.Drawing.Bitmap)ResourceManager.GetObject("home_logo");
        internal static global::System.Drawing.Bitmap home_analye => (global::System.Drawing.Bitmap)ResourceManager.GetObject("home_analye");
        internal static global::System.Drawing.Bitmap default_resource => (global::System.Drawing.Bitmap)ResourceManager.GetObject("default_resource");
        internal static global::System.Drawing.Bitmap version_updata => (global::System.Drawing.Bitmap)ResourceManager.GetObject("version_updata");
        internal static global::System.Drawing.Bitmap about => (global::System.Drawing.Bitmap)ResourceManager.GetObject("about");
        internal static global::System.Drawing.Bitmap exit_app => (global::System.Drawing.Bitmap)ResourceManager.GetObject("exit_app");
    }
}
