namespace Agent.Properties
{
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

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Agent.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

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

        internal static System.Drawing.Bitmap btn_firmware_complete
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_firmware_complete", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_firmware_down
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_firmware_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_pause
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_pause", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_play
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_play", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap btn_stop
        {
            get
            {
                object obj = ResourceManager.GetObject("btn_stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap google_logo_1
        {
            get
            {
                object obj = ResourceManager.GetObject("google_logo_1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_backup
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_backup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_b_01
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_b_01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_b_02
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_b_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_b_03
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_b_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_b_charging
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_b_charging", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_b_charging_03
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_b_charging_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_s_01
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_s_01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_s_02
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_s_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_s_03
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_s_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_s_charging
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_s_charging", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_battery_s_charging_03
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_battery_s_charging_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_checkmark
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_checkmark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_close
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_con_battery
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_con_battery", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_con_firmware
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_con_firmware", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_con_storage
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_con_storage", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_connect
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_connect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_count
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_count", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_cs_off
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_cs_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_cs_on
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_cs_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_disconnect
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_disconnect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_error
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_error", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_00
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_00", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_01
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_01", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_02
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_02", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_03
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_03", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_04
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_04", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_05
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_05", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_06
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_06", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_07
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_07", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_08
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_08", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_09
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_09", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_graph_10
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_graph_10", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_nopen
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_nopen", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_noreco
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_noreco", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_number_1_off
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_number_1_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_number_1_on
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_number_1_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_number_2_off
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_number_2_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_number_2_on
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_number_2_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_questionmark
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_questionmark", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_refresh
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_refresh", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_search
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_setting_off
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_setting_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_setting_on
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_setting_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_tray_close
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_tray_close", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_tray_mini
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_tray_mini", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap ic_update
        {
            get
            {
                object obj = ResourceManager.GetObject("ic_update", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lnb_reco_off
        {
            get
            {
                object obj = ResourceManager.GetObject("lnb_reco_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lnb_reco_on
        {
            get
            {
                object obj = ResourceManager.GetObject("lnb_reco_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lnb_smartpen_off
        {
            get
            {
                object obj = ResourceManager.GetObject("lnb_smartpen_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap lnb_smartpen_on
        {
            get
            {
                object obj = ResourceManager.GetObject("lnb_smartpen_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Icon logo
        {
            get
            {
                object obj = ResourceManager.GetObject("logo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo_finder
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_finder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo_grida
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_grida", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo_img
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_img", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo_img2
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_img2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo_ink_off
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_ink_off", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.Drawing.Bitmap logo_ink_on
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_ink_on", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static byte[] NanumBarunGothic
        {
            get
            {
                object obj = ResourceManager.GetObject("NanumBarunGothic", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static byte[] NanumBarunGothicBold
        {
            get
            {
                object obj = ResourceManager.GetObject("NanumBarunGothicBold", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static System.IO.UnmanagedMemoryStream plugged
        {
            get
            {
                return ResourceManager.GetStream("plugged", resourceCulture);
            }
        }

        internal static System.Drawing.Bitmap scroll_area
        {
            get
            {
                object obj = ResourceManager.GetObject("scroll_area", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }

        internal static System.IO.UnmanagedMemoryStream unPlugged
        {
            get
            {
                return ResourceManager.GetStream("unPlugged", resourceCulture);
            }
        }
    }
}
