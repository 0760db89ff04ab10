/*
 * Checks the small rules the jobs depend on: wildcard name matching, texture size parsing, and the
 * clamping of Quality and FOV. Sizes and clamps are read through each property's TypeConverter, as
 * the property grid does. Property order is checked through the grid's PropertySorter.
 */
using System.ComponentModel;
using Xunit;

/// <summary>The rules that the jobs rest on: select-by-name patterns and the grid's converters.</summary>
public class rules_tests
{
	/// <summary>
	/// Matching is case-sensitive and covers the whole name: ? stands for exactly one character, *
	/// for any run including an empty one, and an empty pattern matches nothing.
	/// </summary>
	[Theory]
	[InlineData("floor", "floor", true)]
	[InlineData("Floor", "floor", false)]
	[InlineData("fl??r", "floor", true)]
	[InlineData("a?c", "abcd", false)]
	[InlineData("*oo*", "roof", true)]
	[InlineData("*b", "ab", true)]
	[InlineData("*b", "abc", false)]
	[InlineData("ab*", "ab", true)]
	[InlineData("a*c*e", "abcde", true)]
	[InlineData("a*c*e", "abcdf", false)]
	[InlineData("", "floor", false)]
	public void wildcard_match(string pattern, string name, bool expected)
	{
		Assert.Equal(expected, utils.wildcard.match(pattern, name));
	}

	/// <summary>
	/// Each side rounds up to a power of two within bounds: 300 gives 512 and 100 gives 128, 5000
	/// is capped at 4096 and 5 is raised to 32; x, * and spaced x all separate the sides, and a
	/// single number gives a square.
	/// </summary>
	[Theory]
	[InlineData("300x100", 512u, 128u)]
	[InlineData("5000*5", 4096u, 32u)]
	[InlineData("1024 x 256", 1024u, 256u)]
	[InlineData("256", 512u, 512u)]
	public void texture_size_parse_rounds_to_clamped_powers_of_two(string text, uint width, uint height)
	{
		// through the converter that the grid uses for the Size property
		object size = TypeDescriptor.GetProperties(typeof(faogen.obj_tex_provider))["Size"].Converter.ConvertFromString(text);
		Assert.Equal(width, ((faogen.texture_size)size).Width);
		Assert.Equal(height, ((faogen.texture_size)size).Height);
		// ToString writes the sides as "W x H" with spaces.
		Assert.Equal(width + " x " + height, size.ToString());
	}

	[Fact]
	public void texture_size_parse_refuses_text_that_is_no_number()
	{
		Assert.ThrowsAny<System.Exception>(() => faogen.texture_size.Parse("big x 4"));
	}

	[Theory]
	[InlineData("Quality", "0", 1u)]
	[InlineData("Quality", "500", 200u)]
	[InlineData("Quality", "30", 30u)]
	public void quality_is_clamped_to_1_to_200(string property, string text, uint expected)
	{
		// The clamp is done by the converter on the property, so 0 becomes 1 and 500 becomes 200.
		TypeConverter cvt = TypeDescriptor.GetProperties(typeof(faogen.obj_vert_only_provider))[property].Converter;
		Assert.Equal(expected, cvt.ConvertFromString(text));
	}

	[Theory]
	[InlineData("5", 10f)]
	[InlineData("200", 170f)]
	[InlineData("75", 75f)]
	public void fov_is_clamped_to_10_to_170(string text, float expected)
	{
		TypeConverter cvt = TypeDescriptor.GetProperties(typeof(faogen.settings))["FOV"].Converter;
		// 5 is raised to 10 and 200 is lowered to 170.
		Assert.Equal(expected, cvt.ConvertFromString(text));
	}

	[Fact]
	public void the_grid_orders_properties_by_property_order()
	{
		faogen.obj_tex_provider p = new faogen.obj_tex_provider();
		// The sorter is called with no context and no attribute filter, which is enough to get the
		// full ordered list.
		PropertyDescriptorCollection props = new OrderedPropertyGrid.PropertySorter().GetProperties(null, p, null);
		Assert.Equal(new[] { "Name", "HasTexcoords", "Vertices", "Faces", "Triangles", "Dimensions",
							 "DepthMapSize", "DepthOffset", "Overbright", "CosineMode", "Hemisphere", "Quality",
							 "Iterations", "Size", "EdgeFlood" },
					 System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<PropertyDescriptor>(props), d => d.Name)));
	}
}
