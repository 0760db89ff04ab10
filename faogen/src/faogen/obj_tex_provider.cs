/*
 * Adds per-object options for texture ambient occlusion, an output size and an edge flood
 * distance, to the vertex-only options it inherits. The public fields hold the values and are what
 * XmlSerializer writes. The XmlIgnore properties expose the same values to the property grid, with
 * a category, an order and a converter.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace faogen {
    /// <summary>
    /// PropertySorter lets the grid show properties in PropertyOrder order (31, 32 here) and not
    /// alphabetically.
    /// </summary>
    [TypeConverter(typeof(OrderedPropertyGrid.PropertySorter))]
    public class obj_tex_provider : obj_vert_only_provider
    {
        public texture_size tex_size = new texture_size(512,512);

        /// <summary>
        /// Copying info from another provider does not carry over texture options; it resets them
        /// to 512 x 512 and a flood of 16.
        /// </summary>
        override public void copy_from(obj_info_provider other) {
            base.copy_from(other);
            tex_size = new texture_size(512,512);
            edge_flood = 16;
        }

        /// <summary>
        /// Unlike copy_from, this copies the texture options from another texture provider.
        /// </summary>
        public void copy_options(obj_tex_provider other) {
            base.copy_options(other);
            tex_size = other.tex_size;
            edge_flood = other.edge_flood;
        }

        /// <summary>
        /// XmlIgnore stops the value being written twice, once through the property and once
        /// through the public tex_size field.
        /// </summary>
        [Category("AO Texture")]
        [OrderedPropertyGrid.PropertyOrder(31)]
        [DefaultValue(typeof(texture_size), "512 x 512")]
        [TypeConverter(typeof(texture_size_cvt))]
        [XmlIgnore]
        public texture_size Size {
            get { return tex_size; }
            set {tex_size = value; }
        }
        public uint edge_flood = 16;

        [Category("AO Texture")]
        [OrderedPropertyGrid.PropertyOrder(32)]
        [Description("Maximum distance of \"edge flood\" post processing.")]
        [DefaultValue(typeof(uint), "16")]
        [XmlIgnore]
        public uint EdgeFlood {
            get { return edge_flood; }
            set {edge_flood = value; }
        }
    }
}
