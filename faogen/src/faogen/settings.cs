/*
 * Holds user preferences and saves them as XML in the user's application data folder.
 * XmlSerializer writes the public fields and the public read/write properties. Each colour is kept
 * as a uint ARGB field for XML and shown through an XmlIgnore Color property in the property grid.
 * For other options it is the reverse: a private field is reached through a public property, which
 * is both saved and shown. A few public fields, such as smooth_textures_ and backface_culling_,
 * have no property, so they are saved but never appear in the grid. load never throws and falls
 * back to defaults; save creates the folder and overwrites the file. clone gives an independent
 * copy, because every field is a value type.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using OrderedPropertyGrid;

namespace faogen
{
    /// <summary>Special settings provider class which match configuration xml scheme.</summary>
    [TypeConverter(typeof(PropertySorter))]
    public class settings
    {
        /// <summary>
        /// No initializer, so view_mode_ starts as view3d, the first enum member.
        /// </summary>
        public enum view_mode { view3d, view2d };
        public view_mode view_mode_;

        public enum render_mode { wire, solid_wire, solid, ao };
        public render_mode render_mode_ = render_mode.solid;

        /// <summary>
        /// The Color properties convert both ways with the stored uint. For example, 0xFF5C6672
        /// gives alpha 255, red 92, green 102 and blue 114. In the default unchecked context, the
        /// casts between int and uint keep the bits unchanged.
        /// </summary>
        [XmlIgnore]
        [Category("Colors")]
        [OrderedPropertyGrid.PropertyOrder(11)]
        [Description("Viewport background color.")]
        public Color Background { get { return Color.FromArgb((int)background_color_); } set { background_color_ = (uint)value.ToArgb(); } }
        public uint background_color_ = 0xFF5C6672;

        [XmlIgnore]
        [Category("Colors")]
        [OrderedPropertyGrid.PropertyOrder(12)]
        [Description("Wireframe edges color.")]
        public Color Edges { get { return Color.FromArgb((int)edges_color_); } set { edges_color_ = (uint)value.ToArgb(); } }
        public uint edges_color_ = 0xFF3A4354;

        [XmlIgnore]
        [Category("Colors")]
        [OrderedPropertyGrid.PropertyOrder(13)]
        [Description("Solid color.")]
        public Color Solid { get { return Color.FromArgb((int)solid_color_); } set { solid_color_ = (uint)value.ToArgb(); } }
        public uint solid_color_ = 0xFFFFFFFF;

        [XmlIgnore]
        [Category("Colors")]
        [OrderedPropertyGrid.PropertyOrder(14)]
        [Description("Selection brackets color.")]
        public Color Selection { get { return Color.FromArgb((int)bbox_color_); } set { bbox_color_ = (uint)value.ToArgb(); } }
        public uint bbox_color_ = 0xFFFFCC00;

        /// <summary>
        /// The field is private, but XmlSerializer still saves it through AskOverwrite.
        /// DefaultValue(true) makes the serializer leave the value out when it is true, and the
        /// grid shows it unbolded.
        /// </summary>
        private bool ask_overwrite_ = true;
        [Category("Saving")]
        [OrderedPropertyGrid.PropertyOrder(21)]
        [Description("Show overwrite warning while saving results.")]
        [DefaultValue(true)]
        public bool AskOverwrite { get { return ask_overwrite_; } set { ask_overwrite_ = value; } }

        public uint save_format_;
        public enum save_format { PNG, TGA, JPG, TIF };

        private save_format image_save_format;
        [Category("Saving")]
        [OrderedPropertyGrid.PropertyOrder(22)]
        [Description("Generated AO texture save format.")]
        [DefaultValue(save_format.PNG)]
        public save_format ImageSaveFormat { get { return image_save_format; } set { image_save_format = value; } }

        /// <summary>
        /// Maps the chosen format to a file extension with a leading dot. A value outside the four
        /// enum members, such as a cast integer, gives an empty string.
        /// </summary>
        public string get_image_ext() {
            switch (image_save_format) {
                case save_format.PNG: return ".png";
                case save_format.TGA: return ".tga";
                case save_format.JPG: return ".jpg";
                case save_format.TIF: return ".tif";
            }
            return "";
        }

        public enum up_axis { Y, Z };
        private up_axis up_axis_mode;
        [Category("Scene")]
        [OrderedPropertyGrid.PropertyOrder(31)]
        [Description("Up axis - Y or Z.")]
        [DefaultValue(up_axis.Y)]
        public up_axis UpAxis { get { return up_axis_mode; } set { up_axis_mode = value; } }

        /// <summary>
        /// fov_cvt clamps only text typed in the grid. Values set in code or read from XML go into
        /// fov without clamping.
        /// </summary>
        [Category("Scene")]
        [OrderedPropertyGrid.PropertyOrder(32)]
        [Description("Horizontal field of view angle.")]
        [DefaultValue(60.0f)]
        [TypeConverter(typeof(fov_cvt))]
        public float FOV { get { return fov; } set { fov = value; } }
        private float fov = 60;

        private bool aa_lines_;
        [Category("Scene")]
        [OrderedPropertyGrid.PropertyOrder(33)]
        [Description("Draw anti-aliased lines.")]
        [DefaultValue(false)]
        public bool AntiAliasLines { get { return aa_lines_; } set { aa_lines_ = value; } }

        private bool mipmap_textures_ = false;
        [Category("Scene")]
        [OrderedPropertyGrid.PropertyOrder(34)]
        [Description("Use mipmaps for AO texture display.")]
        [DefaultValue(false)]
        public bool MipMaps { get { return mipmap_textures_; } set { mipmap_textures_ = value; } }
        /// <summary>
        /// A public field with no property, so it is saved to XML but does not appear in the
        /// property grid.
        /// </summary>
        public bool smooth_textures_ = true;

        public bool backface_culling_;

        /// <summary>
        /// Every failure, including a missing folder, a missing file or malformed XML, is caught
        /// and replaced with a new settings holding the field defaults. An element missing from the
        /// XML keeps its initializer value.
        /// </summary>
        public static settings load() {
            settings r;
            try {
                using (FileStream fs = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\faogen\\config.xml", FileMode.Open)) {
                    XmlSerializer s = new XmlSerializer(typeof(settings));
                    r = (settings)s.Deserialize(fs);
                }
            } catch {
                r = new settings();
            }
            return r;
        }
        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, and FileMode.Create truncates
        /// any existing file. Unlike load, this method lets I/O errors propagate.
        /// </summary>
        public void save() {
            string pth = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\faogen";
            Directory.CreateDirectory(pth);
            using (FileStream fs = new FileStream(pth + "\\config.xml", FileMode.Create)) {
                XmlSerializer s = new XmlSerializer(typeof(settings));
                s.Serialize(fs, this);
            }
        }

        /// <summary>
        /// MemberwiseClone is enough here because every field is an enum, uint, bool or float, so
        /// changing the copy never affects the original.
        /// </summary>
        public settings clone() { return (settings)this.MemberwiseClone(); }
    }
}
