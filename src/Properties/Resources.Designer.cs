namespace GalriVan.Properties
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Drawing;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    [CompilerGenerated]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                    resourceMan = new ResourceManager("GalriVan.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Bitmap logo_ixdedex
        {
            get { return ((Bitmap)(ResourceManager.GetObject("logo_ixdedex", resourceCulture))); }
        }

        internal static Bitmap logo_ixdedex_horizontal
        {
            get { return ((Bitmap)(ResourceManager.GetObject("logo_ixdedex_horizontal", resourceCulture))); }
        }

        internal static Icon logo_ixdedex1
        {
            get { return ((Icon)(ResourceManager.GetObject("logo_ixdedex1", resourceCulture))); }
        }
    }
}
