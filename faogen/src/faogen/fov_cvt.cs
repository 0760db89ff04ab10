/*
 * Turns text typed into a property grid into a float and clamps it to the range 10 to 170, which
 * is how settings.FOV keeps the field of view within bounds when edited there.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace faogen {
	class fov_cvt : SingleConverter {
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
            if (sourceType == typeof(string))
                return true;
            return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            if (value is string) {
                // Text that is not a number makes float.Parse throw, and values outside the range
                // are pulled to the nearest end, so "5" becomes 10 and "200" becomes 170.
                float fov = float.Parse((string)value);
                if (fov < 10)
                    fov = 10;
                else if (fov > 170)
                    fov = 170;
                return fov;
            }
            return base.ConvertFrom(context, culture, value);
		}
	}
}
