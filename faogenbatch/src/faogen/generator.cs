/*
 * Declares the entry points of the native generator.dll and turns its returned ANSI text into .NET
 * strings. The calls share one native state: a view created against a window handle, a loaded
 * scene whose objects are addressed by index, and generation sessions opened by a start call and
 * closed by end or cancel. Text-returning functions are imported as IntPtr and read through the
 * *_marshal wrappers, which copy the characters with PtrToStringAnsi instead of letting the
 * marshaler take the native buffer.
 */
using System.Runtime.InteropServices;

namespace faogen
{

	public class generator
	{

		/// <summary>
		/// Private, as are all five text-returning imports; callers use get_version_marshal.
		/// </summary>
		[DllImport("generator.dll")]
		private static extern System.IntPtr get_version();

		[DllImport("generator.dll")]
		public static extern int check_registration();

		[DllImport("generator.dll")]
		private static extern System.IntPtr registration_name();

		[DllImport("generator.dll")]
		public static extern int check_serial(string name, string serial);

		[DllImport("generator.dll")]
		public static extern int hide_reg_menu();


		/// <summary>
		/// Returns 0 on failure, which SDK's constructor treats as fatal.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern int create_view(System.IntPtr hwnd);

		[DllImport("generator.dll")]
		public static extern void resize_view(uint width, uint height);

		[DllImport("generator.dll")]
		public static extern void draw();

		[DllImport("generator.dll")]
		public static extern void destroy_view();


		/// <summary>
		/// Main passes 1 for y_is_up only when hemisphere_up is set, 60 for fov_degrees and zeros
		/// for the colours.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void set_settings(uint bg_color, uint wire_color, uint solid_color, uint select_color, int y_is_up, float fov_degrees, int aa_lines, int mipmaps, int img_save_format);
		
		[DllImport("generator.dll")]
		public static extern void set_view_mode(int mode);

		[DllImport("generator.dll")]
		public static extern void set_render_mode(int mode);

		[DllImport("generator.dll")]
		public static extern void set_smooth_tex(int smooth);

		[DllImport("generator.dll")]
		public static extern void set_backface_culling(int cull);



		[DllImport("generator.dll")]
		public static extern void mouse_down(uint x, uint y, uint buttons);

		[DllImport("generator.dll")]
		public static extern void mouse_move(uint x, uint y, uint buttons);

		[DllImport("generator.dll")]
		public static extern int mouse_select(uint x, uint y);



		[DllImport("generator.dll")]
		public static extern uint get_num_formats();

		[DllImport("generator.dll")]
		private static extern System.IntPtr get_format_ext(uint i);

		[DllImport("generator.dll")]
		private static extern System.IntPtr get_format_desc(uint i);



		[DllImport("generator.dll")]
		public static extern uint open_geometry(string filename);

		/// <summary>
		/// Main adds up the return values over all input files and uses the sum as the number of
		/// objects to visit, indexing them from 0.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern uint merge_geometry(string filename);



		/// <summary>
		/// Passed as a class with sequential layout, so the native side receives a pointer to these
		/// fields; their order and types must match the native struct.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
		public class object_info
		{
			/// <summary>
			/// Native ANSI text, read with Marshal.PtrToStringAnsi.
			/// </summary>
			public System.IntPtr		name;
			
			public uint		num_vertices;
			public uint		num_faces;
			public uint		num_triangles;
			
			public float	size_x;		// bounding volume size
			public float	size_y;
			public float	size_z;

			/// <summary>
			/// Nonzero means the object has texture coordinates; only then does a texture pass run.
			/// </summary>
			public int		has_texcoords;
		}

		/// <summary>
		/// [In, Out] copies the filled fields back into the passed instance, which is why Main can
		/// reuse one object_info for every index.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void get_object_info(uint index, [In, Out] object_info info);



		[DllImport("generator.dll")]
		public static extern void set_selection([In, Out] int[] obj_indices, int num_indices);

		[DllImport("generator.dll")]
		public static extern void delete_selection();



		[DllImport("generator.dll")]
		public static extern void aogen_no_ao(uint obj_index);

		/// <summary>
		/// Returns 0 when the pass cannot start, after which callers call aogen_vert_cancel;
		/// otherwise aogen_vert_iteration is called repeatedly and aogen_vert_end closes the
		/// session.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern int aogen_vert_start(uint obj_index, uint depth_size, float zoffset, float overbright, uint icosa_segs, int use_step, int hemi);

		[DllImport("generator.dll")]
		public static extern void aogen_vert_iteration();

		[DllImport("generator.dll")]
		public static extern void aogen_vert_end();

		[DllImport("generator.dll")]
		public static extern void aogen_vert_cancel();



		[DllImport("generator.dll")]
		public static extern int aogen_tex_start(uint obj_index, uint depth_size, float zoffset, float overbright, uint icosa_segs, int use_step, int hemi, uint width, uint height);

		[DllImport("generator.dll")]
		public static extern void aogen_tex_iteration();

		/// <summary>
		/// Receives the edge padding, which Main takes from -eflood and presets from edge_flood.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void aogen_tex_end(uint flood_radius);

		[DllImport("generator.dll")]
		public static extern void aogen_tex_cancel();



		/// <summary>
		/// After this call get_next_texture_name yields one name per call, and Main saves each with
		/// save_next_texture until the name comes back empty.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void save_textures_start();

		[DllImport("generator.dll")]
		private static extern System.IntPtr get_next_texture_name();



		[DllImport("generator.dll")]
		public static extern void save_next_texture(string filename);



		[DllImport("generator.dll")]
		public static extern void save_vertex_data(string filename, uint save_format);




		// marshaling functions to convert from native "ANSI" string to C# "Unicode" strings


		public static string get_version_marshal()
		{
			return Marshal.PtrToStringAnsi(get_version());
		}

		public static string registration_name_marshal()
		{
			return Marshal.PtrToStringAnsi(registration_name());
		}

		public static string get_format_ext_marshal(uint i)
		{
			return Marshal.PtrToStringAnsi(get_format_ext(i));
		}

		public static string get_format_desc_marshal(uint i)
		{
			return Marshal.PtrToStringAnsi(get_format_desc(i));
		}

		public static string get_next_texture_name_marshal()
		{
			return Marshal.PtrToStringAnsi(get_next_texture_name());
		}
	};

}
