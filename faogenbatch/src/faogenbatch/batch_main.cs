/*
 * Loads geometry files into the native generator, computes ambient occlusion for selected objects
 * and saves the results. Main parses arguments, loads an optional preset and prints the settings.
 * Inside one SDK instance it then merges every input, runs a texture or per-vertex pass per object
 * and writes each generated texture as .tga. Last, it saves vertex data in the format whose
 * extension matches the output file. process_object and skip_object filter objects by name
 * substrings.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;


namespace faogenbatch
{
	class batch_main
	{
		/// <summary>
		/// With no -only substrings an object passes unless a -skip substring matches; otherwise
		/// its name must contain an -only substring and no -skip substring, so wall_lod1 with -only
		/// wall and -skip lod is rejected. Matching is case-sensitive.
		/// </summary>
		private static bool process_object(string object_name, ArrayList skip_substr, ArrayList only_substr)
		{
			if(only_substr.Count == 0)
				return !skip_object(object_name, skip_substr);
			
			foreach(string str in only_substr)
			{
				if(object_name.IndexOf(str) != -1)
					return !skip_object(object_name, skip_substr);
			}
			return false;
		}
		

		private static bool skip_object(string object_name, ArrayList skip_substr)
		{
			foreach(string str in skip_substr)
			{
				if(object_name.IndexOf(str) != -1)
					return true;
			}
			return false;
		}
		
		/// <summary>
		/// Rounds up to a power of two: 600 gives 1024, 512 stays 512, 0 gives 1. Inputs above 2^31
		/// give 2^31.
		/// </summary>
		private static uint get_next_power_of_2(uint x)
		{
			uint c=1;
			// The cap stops the loop at 2^31, because doubling that in uint would wrap to 0 and
			// never exceed x.
			while(c < x && c < 0x80000000u)
				c *= 2;
			return c;
		}
		
		private static void print_help()
		{
			Console.Write(
				"\r\n" +
				"Command-line arguments:\r\n" +
				"\r\n" +
				"-i         input filename. Can appear multiple times for mergeing objects from \r\n" +
				"           multiple files into one scene.\r\n" +
				"\r\n" +
				"-o         output filename. If missed only generated textures are saved.\r\n" +
				"\r\n" +
				"-only      define only-substring. Objects which names contain this substring \r\n" +
				"           will the only one to be included from AO generation. Can appear \r\n" +
				"           multiple times.\r\n" +
				"\r\n" +
				"-skip      define skip-substring. Objects which names contain this substring \r\n" +
				"           will be excluded from AO generation. Can appear multiple times.\r\n" +
				"\r\n" +
				"-depthsize size of the depth map used in AO generation. See DepthMapSize \r\n" +
				"           Generator parameter.\r\n" +
				"\r\n" +
				"-zoff      amount of geometry depth offset to avoid aliasing artifacts. See \r\n" +
				"           DepthOffset Generator parameter.\r\n" +
				"\r\n" +
				"-overbright constant used to scale calculated AO..\r\n" +
				"\r\n" +
				"-cos       turn CosineMode on. This is default mode.\r\n" +
				"\r\n" +
				"-no_cos    turn CosineMode off.\r\n" +
				"\r\n" +
				"-hemiY     use only top hemisphere for AO calculation. Y axis is UP.\r\n" +
				"\r\n" +
				"-hemiZ     use only top hemisphere for AO calculation. Z axis is UP.\r\n" +
				"\r\n" +
				"-q         quality. controls number of iterations. See Quality Generator \r\n" +
				"           parameter.\r\n" +
				"\r\n" +
				"-width     width of generated AO texture.\r\n" +
				"\r\n" +
				"-height    height of generated AO texture.\r\n" +
				"\r\n" +
				"-eflood    maximum distance of edge flood post processing. See EdgeFlood AO \r\n" +
				"           texture parameter.\r\n" +
				"\r\n" +
				"-fao       use saved object options preset from file\r\n" +
				"\r\n" +
				"Example:\r\n" +
				"faogenbatch.exe -i i1.obj -i i2.obj -o o.obj -q 30 -width 1024 -height 1024\r\n" +
				"or\r\n" +
				"faogenbatch.exe -i i1.obj -i i2.obj -o o.obj -fao mypreset.fao\r\n" +
				"\r\n" +
				"Press Enter to exit");
			// Waits for input so the help stays visible; argument parsing continues afterwards.
			Console.Read();
		}
		
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Fixing the culture makes Single.Parse take a dot as decimal separator and numbers
			// print the same way on any system locale.
			Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("en");

			Console.WriteLine("Faogen command-line utility " + faogen.generator.get_version_marshal());

			ArrayList input_files = new ArrayList();
			
			// standard object options
			uint depth_size=1024;
			float depth_off=0.01f;
			float over_bright=1.0f;
			uint quality=20;
			bool cosine_mode=true;
			bool use_hemisphere=false;
			bool hemisphere_up=true;

			ArrayList skip_substr = new ArrayList();
			ArrayList only_substr = new ArrayList();
			
			// tex ops
			uint edge_flood=16;
			uint tex_width=512;
			uint tex_height=512;
			
			// output files prefix
			string out_file = "";
			
			string opts_filename = null;

			// Unknown arguments are ignored. A flag missing its value leaves the switch through
			// break, and the loop then ends because c has reached args.Length. Unparsable numbers
			// throw and end the program.
			for(int c=0; c<args.Length; c++)
			{
				switch(args[c])
				{
				case "/?":
				case "-h":
					print_help();
					break;
					
				case "-i":
					if(++c >= args.Length) break;
					input_files.Add(args[c]);
					break;
					
				case "-skip":
					if(++c >= args.Length) break;
					skip_substr.Add(args[c]);
					break;
					
				case "-only":
					if(++c >= args.Length) break;
					only_substr.Add(args[c]);
					break;
					
				case "-o":
					if(++c >= args.Length) break;
					out_file = args[c];
					break;
					
				case "-depthsize":
					if(++c >= args.Length) break;
					// Rounded up to a power of two, as are -width and -height, so -width 600
					// becomes 1024; -eflood is used as given.
					depth_size = get_next_power_of_2(System.UInt32.Parse(args[c]));
					break;
					
				case "-zoff":
					if(++c >= args.Length) break;
					depth_off = System.Single.Parse(args[c]);
					break;
					
				case "-overbright":
					if(++c >= args.Length) break;
					over_bright = System.Single.Parse(args[c]);
					break;
					
				case "-q":
					if(++c >= args.Length) break;
					// Quality is at least 1, so every pass runs at least 12 iterations.
					quality = System.Math.Max(1, System.UInt32.Parse(args[c]));
					break;
					
				case "-no_cos":
					cosine_mode = false;
					break;

				case "-cos":
					cosine_mode = true;
					break;

				case "-hemiY":
					hemisphere_up = true;
					use_hemisphere = true;
					break;

				case "-hemiZ":
					hemisphere_up = false;
					use_hemisphere = true;
					break;
					
				case "-width":
					if(++c >= args.Length) break;
					tex_width = get_next_power_of_2(System.UInt32.Parse(args[c]));
					break;
					
				case "-height":
					if(++c >= args.Length) break;
					tex_height = get_next_power_of_2(System.UInt32.Parse(args[c]));
					break;
					
				case "-eflood":
					if(++c >= args.Length) break;
					edge_flood = System.UInt32.Parse(args[c]);
					break;
					
				case "-fao":
					if(++c >= args.Length) break;
					opts_filename = args[c];
					break;
	
				}
				
			}
			
			
			
			
			// Help is shown without inputs, even if -h already showed it.
			if(input_files.Count == 0)
			{
				print_help();
				return;
			}
			
			faogen.obj_info_provider opts = null;
			// A preset replaces all command-line object and texture options; the filters, the
			// output file and the hemisphere axis given to set_settings still apply.
			if(opts_filename != null)
				opts = faogen.obj_info_provider.load(opts_filename);
				

			Console.Write("Generator settings:\n  Input file(s) [-i]:        ");
			foreach(string str in input_files)
				Console.Write(str + ' ');

			if(only_substr.Count != 0)
			{
				Console.Write("\n  Only substrings [-only]:   ");
				foreach(string str in only_substr)
					Console.Write(str + ' ');
			}
	
			if(skip_substr.Count != 0)
			{
				Console.Write("\n  Skip substrings [-skip]:   ");
				foreach(string str in skip_substr)
					Console.Write(str + ' ');
			}
			
			if(out_file != "")
				Console.Write("\n  Output file [-o]:          " + out_file);
			
			if(opts != null)
				Console.Write("\n  Using " + opts_filename + '\n');
			else
			{
				Console.Write("\n  DepthMapSize [-depthsize]: " + depth_size);
				Console.Write("\n  DepthOffset [-zoff]:       " + depth_off);
				Console.Write("\n  Overbright [-overbright]:  " + over_bright);
				Console.Write("\n  CosineMode [-cos/-no_cos]: " + cosine_mode);
				Console.Write("\n  Hemisphere mode [-hemiY/-hemiZ]: " + use_hemisphere);
				Console.Write("\n  Quality [-q]:              " + quality);
				Console.Write("\n  Texture Width [-width]:    " + tex_width);
				Console.Write("\n  Texture Height [-height]:  " + tex_height);
				Console.Write("\n  EdgeFlood [-eflood]:       " + edge_flood + '\n');
			}

			// The constructor creates the native view every later generator call relies on, and
			// leaving the using block destroys it.
			using(faogen.SDK sdk = new faogen.SDK())
			{
				faogen.generator.set_settings(0, 0, 0, 0, hemisphere_up?1:0, 60, 0, 0, 1);
		
				uint num_loaded_objects = 0;
				// Every file, the first included, goes through merge_geometry, so all inputs end
				// up in one scene.
				foreach(string str in input_files)
					num_loaded_objects += faogen.generator.merge_geometry(str);
		
				Console.WriteLine("Loaded " + num_loaded_objects + " objects");
		
				faogen.generator.object_info info = new faogen.generator.object_info();
				for(uint c=0; c<num_loaded_objects; c++)
				{
					faogen.generator.get_object_info(c, info);
					string object_name = Marshal.PtrToStringAnsi(info.name);
	
					// Without a preset, textured objects get a texture pass, while untextured ones
					// get a per-vertex pass only when -o is given, since vertex results are
					// written only by save_vertex_data to that file; otherwise they are skipped.
					if(process_object(object_name, skip_substr, only_substr))
					{
						if(opts != null)
						{
							Console.Write("Generating AO for " + object_name + "...\t");
							// Reports Fail only when the native start call fails.
							if(sdk.generate_object(c, opts))
								Console.Write("Ok\n");
							else
								Console.Write("Fail\n");
						}
						else if(info.has_texcoords != 0)
						{
							// object has texture
							Console.Write("Generating texture AO for " + object_name + "...\t");
							if(sdk.generate_object_tex(c, depth_size, depth_off, over_bright, quality, cosine_mode, use_hemisphere, tex_width, tex_height, edge_flood))
								Console.Write("Ok\n");
							else
								Console.Write("Fail\n");
						}
						else if(out_file != "")
						{
							// object does NOT have texture and output file name provided
							Console.Write("Generating per-vertex AO for " + object_name + "...\t");
							if(sdk.generate_object_vert(c, depth_size, depth_off, over_bright, quality, cosine_mode, use_hemisphere))
								Console.Write("Ok\n");
							else
								Console.Write("Fail\n");
						}
					}
				}
		
				// Runs after all passes so every generated texture is saved, each under its name
				// plus .tga.
				faogen.generator.save_textures_start();
				for(;;)
				{
					string name = faogen.generator.get_next_texture_name_marshal();
					if(name == "")
						break;
		
					faogen.generator.save_next_texture(name + ".tga");
				}
		
				if(out_file != "")
				{
					// The extension is the text after the last dot, lowercased, so o.OBJ gives
					// obj; without a dot the whole name is used. If no format's extension equals
					// it, no vertex data is written and nothing is printed.
					string file_ext = out_file.Substring(out_file.LastIndexOf('.') + 1).ToLower();
					uint num_formats = faogen.generator.get_num_formats();
					for(uint c=0; c<num_formats; c++)
					{
						if(file_ext == faogen.generator.get_format_ext_marshal(c))
						{
							faogen.generator.save_vertex_data(out_file, c);
							break;
						}
					}
				}	
			}
		}
	}
}
