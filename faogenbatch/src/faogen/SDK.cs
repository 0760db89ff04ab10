/*
 * Hosts the native generator's view in a Windows Forms control and runs its ambient occlusion
 * passes. Constructing the control creates the native view and disposing it destroys it, so
 * generate calls belong between the two. Each pass is a start call, which is cancelled if it
 * fails, then a number of iterations derived from quality, then an end call.
 */
using System.Runtime.InteropServices;
using System;

namespace faogen
{
	public class SDK:System.Windows.Forms.Control
	{
		public SDK()
		{
			Size = new System.Drawing.Size(100, 100);

			SetStyle(System.Windows.Forms.ControlStyles.UserPaint, true);
			SetStyle(System.Windows.Forms.ControlStyles.AllPaintingInWmPaint, true);
			
			// Reading Handle forces the window to be created, so the native view receives a real
			// window handle; a zero result aborts construction with an exception.
			if(generator.create_view(Handle) == 0)
			{
				Console.WriteLine ("ERROR: Failed to create fake OpenGL view");
				throw new SystemException("Failed to create fake OpenGL view");
				}
		}
		
		protected override void Dispose(bool disposing)
		{
			// Native teardown runs only on explicit Dispose, such as the end of Main's using
			// block, not from the finalizer path.
			if(disposing)
				generator.destroy_view();
				
			base.Dispose (disposing);
		}
		
	
		/// <summary>
		/// Quality 20 gives 4002 iterations and quality 1 gives 12; the uint arithmetic wraps for
		/// quality above 20724.
		/// </summary>
		public uint num_iterations(uint quality)
		{
			return (quality * quality * 10) + 2; // iterations = (q*q*10) + 2
		}
		
		private static bool is_power_of_2(uint x)
		{
			return ((x & (x - 1)) == 0);
		}


		public bool generate_object_tex(uint obj_index, uint depth_size, float zoffset, float overbright, uint quality, bool cosine_mode, bool hemisphere, uint width, uint height, uint edge_padding)
		{
			// cosine_mode is inverted into the native use_step flag, so true sends 0.
			if(generator.aogen_tex_start(obj_index, depth_size, zoffset, overbright, quality, cosine_mode?0:1, hemisphere?1:0, width, height)==0)
			{
				Console.WriteLine("ERROR: Failed to start ao texture generation");
				generator.aogen_tex_cancel();
				return false;
			}
			for(uint c=0; c<num_iterations(quality); c++)
			{
				generator.aogen_tex_iteration();
			}
			generator.aogen_tex_end(edge_padding);
			return true;
		}
		
		public bool generate_object_vert(uint obj_index, uint depth_size, float zoffset, float overbright, uint quality, bool cosine_mode, bool hemisphere)
		{
			if(generator.aogen_vert_start(obj_index, depth_size, zoffset, overbright, quality, cosine_mode?0:1, hemisphere?1:0) == 0)
			{
				Console.WriteLine("ERROR: Failed to start per-vertex ao generation");
				generator.aogen_vert_cancel();
				return false;
			}
			for(uint c=0; c<num_iterations(quality); c++)
			{
				generator.aogen_vert_iteration();
			}
			generator.aogen_vert_end();
			return true;
		}
		
		public bool generate_object(uint obj_index, obj_info_provider opts)
		{
			// Exact type comparison keeps the two presets apart even though obj_tex_provider
			// derives from obj_vert_only_provider; a base obj_info_provider, or a texture preset
			// on an object without texture coordinates, generates nothing and still returns true.
			if(opts.GetType() == typeof(obj_vert_only_provider))
			{
				obj_vert_only_provider p = (obj_vert_only_provider)opts;
				
				// use_step is negated here and again in generate_object_vert, so it reaches the
				// native call unchanged.
				return generate_object_vert(obj_index, p.depth_size, p.depth_offset, p.overbright, p.icosa_segs, !p.use_step, p.hemisphere);
			}
			else if(opts.GetType() == typeof(obj_tex_provider))
			{
				generator.object_info info = new generator.object_info();
				generator.get_object_info(obj_index, info);
				if(info.has_texcoords != 0)
				{
					obj_tex_provider p = (obj_tex_provider)opts;
					return generate_object_tex(obj_index, p.depth_size, p.depth_offset, p.overbright, p.icosa_segs, !p.use_step, p.hemisphere, p.tex_size.Width, p.tex_size.Height, p.edge_flood);
				}
			}
			return true;
		}
		
		
		public string get_object_name(uint obj_index)
		{
			generator.object_info info = new generator.object_info();
			generator.get_object_info(obj_index, info);
			return Marshal.PtrToStringAnsi(info.name);
		}
	}
}
