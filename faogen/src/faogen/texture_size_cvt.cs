/*
 * Converts texture_size for the property grid. It gives a drop-down of preset sizes and still
 * accepts typed text. Display goes through texture_size.ToString and input goes through
 * texture_size.Parse, so a value only survives an edit if Parse accepts the text ToString writes.
 * It inherits from PropertySorter rather than directly from TypeConverter. Requests other than
 * string conversion go to the base class. obj_tex_provider applies it to its Size property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;

namespace faogen {
    class texture_size_cvt : OrderedPropertyGrid.PropertySorter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// The presets are powers of two from 32 to 4096, square or twice as wide as tall. A new
        /// array is built on every call.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            texture_size[] sizes =
            {
                new texture_size(32,32),
                new texture_size(64,64),
                new texture_size(128,128),
                new texture_size(256,128),
                new texture_size(256,256),
                new texture_size(512,256),
                new texture_size(512,512),
                new texture_size(1024,512),
                new texture_size(1024,1024),
                new texture_size(2048,1024),
                new texture_size(2048,2048),
                new texture_size(4096,2048),
                new texture_size(4096,4096),
            };
            return new StandardValuesCollection(sizes);
        }

        /// <summary>
        /// Returning false makes the drop-down editable, so typed sizes not in the list go through
        /// ConvertFrom.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            // They can edit directly as well...
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A value that is not a texture_size falls through to the base conversion even when
            // the target is string.
            if (destinationType == typeof(string) && value is texture_size)
                return ((texture_size)value).ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Any string, typed or picked from the list, is parsed by texture_size.Parse, which
            // decides what input is valid.
            if (value is string)
                return texture_size.Parse((string)value);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
