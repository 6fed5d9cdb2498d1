namespace Braletor.Goujianwu.Revit.Plugin.Properties
{
    /// <summary>
    ///   一个强类型的资源类，用于查找本地化的字符串等。
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   返回此类使用的缓存的 ResourceManager 实例。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Braletor.Goujianwu.Revit.Plugin.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   使用此强类型资源类，为所有资源查找
        ///   重写当前线程的 CurrentUICulture 属性。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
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


        /// <summary>
        ///   查找类似 D2A4BAFC-361B-49AE-B6EF-58093D9847F1 的本地化字符串。
        /// </summary>
        internal static string GoujianwuAppGuid
        {
            get
            {
                return ResourceManager.GetString("GoujianwuAppGuid", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 746C8C1C-5E1E-4B50-8C93-BF712C98E3BE 的本地化字符串。
        /// </summary>
        internal static string GoujianwuRfaIdField
        {
            get
            {
                return ResourceManager.GetString("GoujianwuRfaIdField", resourceCulture);
            }
        }

        /// <summary>
        ///   查找类似 7C394723-9424-44E5-BF49-1482C0B7F684 的本地化字符串。
        /// </summary>
        internal static string GoujianwuSchema
        {
            get
            {
                return ResourceManager.GetString("GoujianwuSchema", resourceCulture);
            }
        }


        /// <summary>
        ///   查找类似 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_ribbon_01
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ribbon_01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_ribbon_01b
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ribbon_01b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_ribbon_02
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ribbon_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_ribbon_02b
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ribbon_02b", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_ribbon_03
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_ribbon_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 System.Drawing.Bitmap 类型的本地化资源。
        /// </summary>
        internal static System.Drawing.Bitmap icon_search
        {
            get
            {
                object obj = ResourceManager.GetObject("icon_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        /// <summary>
        ///   查找类似 /Common/RibbonConfig.csv 的本地化字符串。
        /// </summary>
        internal static string RibbonConfigPath
        {
            get
            {
                return ResourceManager.GetString("RibbonConfigPath", resourceCulture);
            }
        }
    }
}
