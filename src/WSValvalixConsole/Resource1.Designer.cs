namespace WSValvalixConsole
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.CompilerServices;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode, CompilerGenerated]
    internal class Resource1
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resource1()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("WSValvalixConsole.Resource1", typeof(Resource1).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap company_logo
        {
            get
            {
                return (Bitmap) ResourceManager.GetObject("company_logo", resourceCulture);
            }
        }

        internal static Icon computer_delete
        {
            get
            {
                return (Icon) ResourceManager.GetObject("computer_delete", resourceCulture);
            }
        }

        internal static Icon computer_go
        {
            get
            {
                return (Icon) ResourceManager.GetObject("computer_go", resourceCulture);
            }
        }

        internal static Icon computer_link
        {
            get
            {
                return (Icon) ResourceManager.GetObject("computer_link", resourceCulture);
            }
        }
    }
}
