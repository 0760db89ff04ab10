/*
 * Declares the calls into the native generator.dll and is the application's only route to it.
 * Native functions that return strings give back an IntPtr, which a public *_marshal method turns
 * into a managed string. The view is created on a window handle, then resized, drawn and fed mouse
 * events, and is finally destroyed. Geometry is opened or merged from files, and its objects can
 * be inspected, selected and deleted. Ambient occlusion is computed for one object at a time, per
 * vertex or into a texture, in start, iteration and end steps. Results are written out either as
 * textures, one name and file at a time, or as vertex data.
 */
using System;
using System.Runtime.InteropServices;

namespace faogen {
	/// <summary>Wrapper class for unmanaged faogen dll.</summary>
	public class generator {
		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr get_version();
		/// <summary>
		/// PtrToStringAnsi copies the native ANSI string into a new managed string and returns null
		/// when the pointer is zero.
		/// </summary>
		public static string get_version_marshal() {
			return Marshal.PtrToStringAnsi(get_version());
		}

		/// <summary>
		/// The register dialog uses the neighbouring check_serial; check_registration and
		/// registration_name report registration state without showing any dialog.
		/// </summary>
		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern int check_registration();

		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr registration_name();
		public static string registration_name_marshal() {
			return Marshal.PtrToStringAnsi(registration_name());
		}

		/// <summary>Return 0 if bad serial, 1 if expired, 2 for block, 3 if valid.</summary>
		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern int check_serial(string name, string serial);

		/// <summary>
		/// Returns an int rather than taking input, so it is a query the caller acts on.
		/// </summary>
		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern int hide_reg_menu();

		/// <summary>Create view in specified window.</summary>
		[DllImport("generator.dll")]
		public static extern int create_view(System.IntPtr hwnd);
		/// <summary>Resize viewport.</summary>
		[DllImport("generator.dll")]
		public static extern void resize_view(uint width, uint height);
		/// <summary>Redraw view.</summary>
		[DllImport("generator.dll")]
		public static extern void draw();
		/// <summary>Free all view resources.</summary>
		[DllImport("generator.dll")]
		public static extern void destroy_view();

		/// <summary>Set settings for view.</summary>
		[DllImport("generator.dll")]
		public static extern void set_settings(
			uint bg_color, // background color
			uint wire_color, // model wireframe color (aka edges)
			uint solid_color,
			uint select_color,
			int y_is_up,
			float fov_degrees,
			int aa_lines, // enable antialiased lines for edges
			int mipmaps,
			int img_save_format
		);

		/// <summary>
		/// Takes a plain int mode; the settings class keeps view and render modes as enums, which a
		/// caller would have to cast.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void set_view_mode(int mode);

		[DllImport("generator.dll")]
		public static extern void set_render_mode(int mode);

		[DllImport("generator.dll")]
		public static extern void set_smooth_tex(int smooth);

		[DllImport("generator.dll")]
		public static extern void set_backface_culling(int cull);

		/// <summary>Call this from event handler</summary>
		[DllImport("generator.dll")]
		public static extern void mouse_down(uint x, uint y, uint buttons);
		/// <summary>Call this from event handler</summary>
		[DllImport("generator.dll")]
		public static extern void mouse_move(uint x, uint y, uint buttons);
		/// <summary>Call this from event handler</summary>
		[DllImport("generator.dll")]
		public static extern int mouse_select(uint x, uint y);

		/// <summary>
		/// Formats are read by index, with get_format_ext and get_format_desc each taking one index
		/// i.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern UInt32 get_num_formats();

		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr get_format_ext(UInt32 i);
		public static string get_format_ext_marshal(uint i) {
			return Marshal.PtrToStringAnsi(get_format_ext(i));
		}

		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		private static extern IntPtr get_format_desc(UInt32 i);
		public static string get_format_desc_marshal(uint i) {
			return Marshal.PtrToStringAnsi(get_format_desc(i));
		}

		/// <summary>
		/// open_geometry and merge_geometry both take a file name marshalled as an ANSI string and
		/// return a uint status.
		/// </summary>
		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern uint open_geometry(string filename);

		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern uint merge_geometry(string filename);

		/// <summary>
		/// Sequential layout keeps the fields in declared order so that they match the native
		/// struct. Because this is a class, it is passed by reference, and [In, Out] copies the
		/// values the native code writes back into the managed instance.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class object_info {
			/// <summary>
			/// The object name arrives as a raw pointer, so it has to be read with
			/// Marshal.PtrToStringAnsi.
			/// </summary>
			public IntPtr name;
			public uint num_vertices;
			public uint num_faces;
			public uint num_triangles;

			public float size_x, size_y, size_z;

			/// <summary>
			/// An int used as a flag, because the native side has no managed bool.
			/// </summary>
			public int has_texcoords;
		}

		/// <summary>Retrieve information about object from geometry.</summary>
		[DllImport("generator.dll")]
		public static extern void get_object_info(uint index, [In, Out] object_info info);

		/// <summary>
		/// Passes an array of object indices along with its length, so num_indices should not
		/// exceed obj_indices.Length.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void set_selection([In, Out] int[] obj_indices, int num_indices);

		/// <summary>Delete selected objects.</summary>
		[DllImport("generator.dll")]
		public static extern void delete_selection();

		/// <summary>
		/// Takes an object index, as the aogen_*_start calls do.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void aogen_no_ao(uint obj_index);

		/// <summary>Initialize computing of per-vertex occlusion (AO) for specified object.</summary>
		[DllImport("generator.dll")]
		public static extern int aogen_vert_start(uint obj_index, uint depth_size, float zoffset, float overbright, uint icosa_segs, int use_step, int hemi);

		/// <summary>Do one iteration of per-vertex AO computation.</summary>
		[DllImport("generator.dll")]
		public static extern void aogen_vert_iteration();

		/// <summary>Finalize per-vertex AO calculation.</summary>
		[DllImport("generator.dll")]
		public static extern void aogen_vert_end();

		/// <summary>
		/// Stops a per-vertex run; aogen_tex_cancel does the same for texture runs.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void aogen_vert_cancel();

		/// <summary>Initialize computing of object AO into texture.</summary>
		[DllImport("generator.dll")]
		public static extern int aogen_tex_start(uint obj_index, uint depth_size, float zoffset, float overbright, uint icosa_segs, int use_step, int hemi, uint width, uint height);

		/// <summary>Do one iteration of AO computation into texture.</summary>
		[DllImport("generator.dll")]
		public static extern void aogen_tex_iteration();

		/// <summary>Finalize per-texture AO calculation.</summary>
		[DllImport("generator.dll")]
		public static extern void aogen_tex_end(uint flood_radius);

		/// <summary>
		/// The texture variant of start also takes the output width and height, and its end step
		/// takes the flood radius that obj_tex_provider exposes as EdgeFlood.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void aogen_tex_cancel();

		/// <summary>
		/// Saving works as a cursor: call save_textures_start first, then use
		/// get_next_texture_name_marshal and save_next_texture to write each texture in turn.
		/// </summary>
		[DllImport("generator.dll")]
		public static extern void save_textures_start();

		[DllImport("generator.dll")]
		private static extern IntPtr get_next_texture_name();
		public static string get_next_texture_name_marshal() {
			return Marshal.PtrToStringAnsi(get_next_texture_name());
		}

		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern void save_next_texture(string filename);

		/// <summary>
		/// Writes vertex data to a file in the format given by save_format.
		/// </summary>
		[DllImport("generator.dll", CharSet = CharSet.Ansi)]
		public static extern void save_vertex_data(string filename, uint save_format);
	}
}
