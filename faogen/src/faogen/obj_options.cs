/*
 * Describes the per-object settings that users edit in a PropertyGrid and that XmlSerializer
 * saves. The public fields are what XML serialization writes. The [XmlIgnore] properties are what
 * the grid shows, and PropertySorter puts them in the order of their PropertyOrder numbers.
 * obj_info_provider holds the read-only mesh statistics, and obj_vert_only_provider adds the
 * generator settings, with copy_from resetting those to defaults when the source is a plain info
 * object. Several converters shape the editing: dimensions display as "x; y; z", map sizes are
 * limited to a power-of-two list, quality is clamped to 1..200, and texture_size parses "W x H"
 * text.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel;

// custom sorted property grid for objects:
// http://www.codeproject.com/cs/miscctrl/CustomSortPropertyGrid.asp?df=100&forumid=11985&exp=0&select=527887

using OrderedPropertyGrid;

namespace faogen
{
    /// <summary>
    /// Generation mode of an object. The object list's ImageIndex holds it and so also picks the
    /// mode's icon from objlist_icons.
    /// </summary>
    public enum generation_modes
    {
        none = 0,
        vertices = 1,
        textures = 2
    }

    /// <summary>
    /// The converter lets the grid show the three extents as one line that can be expanded into X,
    /// Y and Z.
    /// </summary>
    [TypeConverter(typeof(dimensions_cvt))]
    public class dimensions_provider
    {
        private float x;
        private float y;
        private float z;

        /// <summary>
        /// The constructor is the only way to set the extents, because X, Y and Z have getters
        /// only.
        /// </summary>
        public dimensions_provider(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float X
        {
            get { return x; }
        }
        public float Y
        {
            get { return y; }
        }
        public float Z
        {
            get { return z; }
        }
    }

    class dimensions_cvt : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// For example, extents 1.5, 2 and 0.25 become "1.5; 2; 0.25". float.ToString uses the
        /// current thread culture, not the culture argument.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is dimensions_provider)
                {
                    dimensions_provider d = (dimensions_provider)value;

                    return d.X.ToString() + "; " + d.Y.ToString() + "; " + d.Z.ToString();
                }
            }

            // Other value types and other destinations fall through to ExpandableObjectConverter.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    class pow2_dim_cvt : UInt32Converter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The list doubles from 32 to 4096, eight values in all.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new UInt32[] { 32, 64, 128, 256, 512, 1024, 2048, 4096 });
        }

        /// <summary>
        /// Exclusive standard values make the grid offer a drop-down list in place of free text
        /// entry.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }
    }

    class count_cvt : UInt32Converter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        /// <summary>
        /// Typed text is clamped to 1..200: "0" becomes 1, "500" becomes 200, and "20" stays 20.
        /// UInt32.Parse throws on text that is not numeric or is negative.
        /// </summary>
        public override Object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, Object value)
        {
            if (value is string)
            {
                uint v = UInt32.Parse((string)value);

                if (v < 1) v = 1;
                else if (v > 200) v = 200;

                return v;
            }

            return base.ConvertFrom(context, culture, value);
        }
    }

    /// <summary>
    /// XmlInclude lets the serializer write and read the listed derived types wherever the declared
    /// type is obj_info_provider.
    /// </summary>
    [XmlInclude(typeof(obj_tex_provider))]
    [XmlInclude(typeof(obj_vert_only_provider))]
    [TypeConverter(typeof(PropertySorter))]
    public class obj_info_provider
    {
        /// <summary>
        /// Of this class's fields, only name is serialized. The mesh statistics are marked
        /// XmlIgnore and have to be filled in again after loading.
        /// </summary>
        public string name;
        [XmlIgnore] public bool has_texcoords;
        [XmlIgnore] public uint num_vertices;
        [XmlIgnore] public uint num_faces;
        [XmlIgnore] public uint num_tris;
        [XmlIgnore] public dimensions_provider dimensions;

        public virtual void copy_from(obj_info_provider other)
        {
            name = other.name;
            has_texcoords = other.has_texcoords;
            num_vertices = other.num_vertices;
            num_faces = other.num_faces;
            num_tris = other.num_tris;
            // Only the reference to dimensions is copied, so both objects share one
            // dimensions_provider, which has no setters.
            dimensions = other.dimensions;
        }

        /// <summary>
        /// The info properties have getters only, so the grid shows them read-only. XmlIgnore keeps
        /// them out of the XML, because the fields already carry that data.
        /// </summary>
        [XmlIgnore]
        [Category("Object Info")]
        [PropertyOrder(11)]
        [Description("Name of the object.")]
        public string Name
        {
            get { return name; }
        }

        [XmlIgnore]
        [Category("Object Info")]
        [PropertyOrder(12)]
        [Description("Object has texture coordinates.")]
        public bool HasTexcoords
        {
            get { return has_texcoords; }
        }

        [XmlIgnore]
        [Category("Object Info")]
        [PropertyOrder(13)]
        [Description("Number of vertices.")]
        public UInt32 Vertices
        {
            get { return num_vertices; }
        }

        [XmlIgnore]
        [Category("Object Info")]
        [PropertyOrder(14)]
        [Description("Number of faces.")]
        public UInt32 Faces
        {
            get { return num_faces; }
        }

        [XmlIgnore]
        [Category("Object Info")]
        [PropertyOrder(15)]
        [Description("Number of triangles.")]
        public UInt32 Triangles
        {
            get { return num_tris; }
        }

        [XmlIgnore]
        [Category("Object Info")]
        [PropertyOrder(16)]
        [Description("Object dimensions.")]
        public dimensions_provider Dimensions
        {
            get { return dimensions; }
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    public class obj_vert_only_provider : obj_info_provider
    {
        /// <summary>
        /// These public fields are the serialized form of the generator settings. The properties
        /// below only wrap them for the grid.
        /// </summary>
        public UInt32 depth_size;
        public float depth_offset;
        public float overbright;
        public bool use_step; // use cosine mode if false, step if true
        public bool hemisphere;
        public UInt32 icosa_segs;

        public override void copy_from(obj_info_provider other)
        {
            // The base call copies the name and the statistics first. The branches below then
            // handle only the generator settings.
            base.copy_from(other);

            if (other is obj_vert_only_provider)
            {
                obj_vert_only_provider other_vert = (obj_vert_only_provider)other;

                depth_size = other_vert.depth_size;
                depth_offset = other_vert.depth_offset;
                overbright = other_vert.overbright;
                use_step = other_vert.use_step;
                icosa_segs = other_vert.icosa_segs;
                hemisphere = other_vert.hemisphere;
            }
            else
            {
                // These fallback values have to agree with the DefaultValue attributes below
                // (1024, 0.01, 1, cosine mode, 20, no hemisphere), or the grid will mark freshly
                // reset values as changed.
                depth_size = 1024;
                depth_offset = 0.01f;
                overbright = 1;
                use_step = false;
                icosa_segs = 20;
                hemisphere = false;
            }
        }

        /// <summary>
        /// Copies the generator settings only and leaves the name and statistics alone, so one
        /// object's options can be applied to another.
        /// </summary>
        public void copy_options(obj_vert_only_provider other)
        {
            depth_size = other.depth_size;
            depth_offset = other.depth_offset;
            overbright = other.overbright;
            use_step = other.use_step;
            icosa_segs = other.icosa_segs;
            hemisphere = other.hemisphere;
        }

        /// <summary>
        /// The grid uses DefaultValue to show non-default values in bold and to offer a reset. The
        /// pow2 converter limits choices to the power-of-two list.
        /// </summary>
        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(21)]
        [DefaultValue(typeof(UInt32), "1024")]
        [Description("Size of the depth map used in AO generation.")]
        [TypeConverter(typeof(pow2_dim_cvt))]
        public UInt32 DepthMapSize
        {
            get { return depth_size; }
            set { depth_size = value; }
        }

        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(23)]
        [DefaultValue(0.01f)]
        [Description("Amount of geometry depth offset to avoid aliasing artifacts.")]
        public float DepthOffset
        {
            get { return depth_offset; }
            set { depth_offset = value; }
        }

        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(24)]
        [DefaultValue(1.0f)]
        [Description("Overbright multiplier.")]
        public float Overbright
        {
            get { return overbright; }
            set { overbright = value; }
        }

        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(25)]
        [DefaultValue(true)]
        [Description("Weight ambient occlusion by cosine of angle between surface normal and sample direction.")]
        public bool CosineMode
        {
            // The grid exposes the opposite of use_step, so CosineMode true is stored as use_step
            // false.
            get { return !use_step; }
            set { use_step = !value; }
        }

        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(26)]
        [DefaultValue(false)]
        [Description("Use only top hemisphere for calculation.")]
        public bool Hemisphere
        {
            get { return hemisphere; }
            set { hemisphere = value; }
        }

        /// <summary>
        /// Repaint makes the grid redraw after Quality changes, so the derived Iterations value
        /// beneath it is refreshed.
        /// </summary>
        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(27)]
        [DefaultValue(typeof(UInt32), "20")]
        [Description("Quality. Controls number of iterations.")]
        [TypeConverter(typeof(count_cvt))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public UInt32 Quality
        {
            get { return icosa_segs; }
            set { icosa_segs = value; }
        }

        [XmlIgnore]
        [Category("Generator")]
        [PropertyOrder(28)]
        [Description("Number of iterations. Calculated from Quality parameter.")]
        public UInt32 Iterations
        {
            // Computed as quality squared times 10 plus 2: 20 gives 4002, 1 gives 12, and the
            // clamp maximum of 200 gives 400002.
            get { return icosa_segs*icosa_segs*10 + 2; }
        }
    }

    [TypeConverter(typeof(texture_size_cvt))]
    public class texture_size
    {
        private UInt32 width_;
        private UInt32 height_;

        // return small power of two clamped between 32 and 4096
        // that is either the same as x or larger
        private static UInt32 next_pow2_clamp(UInt32 x)
        {
            UInt32 b = 32;

            // The loop doubles b from 32 until it reaches x or 4096, so b never goes past 4096.
            // For example, 100 becomes 128, 10 becomes 32 and 5000 becomes 4096.
            for (; b < x && b < 4096; b *= 2) ;

            return b <= 4096 ? b : 4096;
        }

        public texture_size()
        {
            // The default 512 x 512 matches the DefaultValue attributes on Width and Height.
            width_ = 512;
            height_ = 512;
        }

        public texture_size(UInt32 width, UInt32 height)
        {
            width_ = width;
            height_ = height;
        }

        public override string ToString()
        {
            return width_.ToString() + " x " + height_.ToString();
        }

        /// <summary>
        /// Splits at the first lowercase 'x', or else at '*', and rounds each side up to a clamped
        /// power of two: "300 x 200" gives 512 x 256. UInt32.Parse allows the surrounding spaces.
        /// Text without a separator yields 512 x 512, and a non-numeric side throws
        /// FormatException.
        /// </summary>
        public static texture_size Parse(string s)
        {
            texture_size ts = new texture_size(512, 512);
            int i = s.IndexOf('x');
            if (i == -1)
                i = s.IndexOf('*');
            if (i != -1)
            {
                ts.Width = next_pow2_clamp(UInt32.Parse(s.Substring(0, i)));
                ts.Height = next_pow2_clamp(UInt32.Parse(s.Substring(i + 1)));
            }
            return ts;
        }

        [DefaultValue(typeof(UInt32), "512")]
        [Description("Width of the ambient occlusion map.")]
        [TypeConverter(typeof(pow2_dim_cvt))]
        [PropertyOrder(1)]
        public UInt32 Width
        {
            get { return width_; }
            // The setter stores any value unchanged. Rounding to a power of two happens only in
            // Parse, and the grid limits choices through pow2_dim_cvt.
            set { width_ = value; }
        }

        [PropertyOrder(2)]
        [DefaultValue(typeof(UInt32), "512")]
        [TypeConverter(typeof(pow2_dim_cvt))]
        [Description("Height of the ambient occlusion map.")]
        public UInt32 Height
        {
            get { return height_; }
            set { height_ = value; }
        }
    }
}
