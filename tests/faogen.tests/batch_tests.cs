/*
 * Runs the batch program under mono in a fresh folder that holds scene.obj, and checks what it
 * prints and the files it writes. run starts the process, reads all of its output and fails the
 * test on a non-zero exit code. The first test compares the darkness of the hidden (roof-covered)
 * and open halves of the floor texture and the strip's vertex values. Other tests cover object
 * choice by -only and -skip, texture presets saved as XML, and help text when no input is given.
 */
extern alias batch;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

/// <summary>The batch program run as a user runs it: mono faogenbatch.exe ARGS.</summary>
public class batch_tests
{
	static string run(string dir, string args)
	{
		string exe = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "faogenbatch.exe");
		// The executable is taken from the test output folder, but the process runs in dir, so the
		// relative -i and -o names resolve inside the scene folder.
		ProcessStartInfo si = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
		si.WorkingDirectory = dir;
		si.UseShellExecute = false;
		si.RedirectStandardOutput = true;
		si.RedirectStandardInput = true;
		using(Process p = Process.Start(si))
		{
			// Closing standard input at once means any read from it finds end of input instead of
			// waiting for a key.
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			// Output is read to the end before waiting, so a full output pipe cannot stall the
			// child while the test waits for it to exit.
			p.WaitForExit();
			Assert.True(p.ExitCode == 0, output);
			return output;
		}
	}

	[Fact]
	public void generates_darker_ao_where_the_parts_hide_each_other()
	{
		string dir = models.folder_with_scene();
		// missing.obj does not exist, yet the run must still exit with 0 and load the three
		// objects of scene.obj.
		string output = run(dir, "-i scene.obj -i missing.obj -o out.obj -q 4 -depthsize 256 -width 30 -height 16");
		Assert.Contains("Loaded 3 objects", output);
		// floor has texture coordinates and gets texture AO; strip has none and gets per-vertex
		// AO.
		Assert.Contains("Generating texture AO for floor...\tOk", output);
		Assert.Contains("Generating per-vertex AO for strip...\tOk", output);

		// texture: 30 rounds up to 32; the left half lies under the roof
		int w, h;
		byte[] px = models.read_tga(Path.Combine(dir, "floor.tga"), out w, out h);
		Assert.Equal(32, w);
		Assert.Equal(16, h);
		// The 8 leftmost and 8 rightmost columns are summed over all rows; the left sum must be
		// under 80% of the right.
		double left = 0, right = 0;
		for(int y = 0; y < h; y++)
			for(int x = 0; x < 8; x++)
			{
				left += px[y * w + x];
				right += px[y * w + w - 1 - x];
			}
		Assert.True(left < right * 0.8, left + " " + right);

		// model: the strip's hidden end (x = -4) darker than its open end (x = 4)
		string[] strip = File.ReadAllLines(Path.Combine(dir, "out.obj"))
			.SkipWhile(l => l != "o strip").Skip(1).TakeWhile(l => l.StartsWith("v ")).ToArray();
		Assert.Equal(4, strip.Length);
		// The start values 1 and 0 let Min and Max pick up the first real value on each side.
		double hidden = 1, open = 0;
		foreach(string l in strip)
		{
			// Each strip vertex line carries six numbers; v[0] is x, and v[3] is read as the AO
			// value after the position.
			double[] v = l.Substring(2).Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			Assert.Equal(6, v.Length);
			if(v[0] < 0) hidden = System.Math.Min(hidden, v[3]);
			else open = System.Math.Max(open, v[3]);
		}
		// The hidden end must be darker by more than 0.2.
		Assert.True(hidden < open - 0.2, hidden + " " + open);
	}

	[Fact]
	public void only_and_skip_choose_the_objects()
	{
		string dir = models.folder_with_scene();
		// floor and roof both contain oo and strip does not; -skip roof then drops roof, leaving
		// floor.
		string output = run(dir, "-i scene.obj -o out.obj -only oo -skip roof -q 1 -depthsize 64 -width 16 -height 16");
		Assert.Contains("Generating texture AO for floor", output);
		Assert.DoesNotContain("strip...", output);
		Assert.DoesNotContain("roof...", output);
	}

	[Fact]
	public void a_preset_saved_by_the_window_program_sets_the_texture_size()
	{
		string dir = models.folder_with_scene();
		faogen.obj_tex_provider preset = new faogen.obj_tex_provider();
		// Copies the defaults of a plain obj_info_provider before the texture settings are set.
		preset.copy_from(new faogen.obj_info_provider());
		preset.Size = new faogen.texture_size(128, 32);
		preset.Quality = 1;
		preset.DepthMapSize = 64;
		// as main_window's Save Preset writes it
		using(FileStream file = new FileStream(Path.Combine(dir, "tex.fao"), FileMode.Create))
			new XmlSerializer(typeof(faogen.obj_info_provider)).Serialize(file, preset);

		string output = run(dir, "-i scene.obj -fao tex.fao");
		// The preset notice is printed on its own line just before the load count.
		Assert.Contains("Using tex.fao\nLoaded 3 objects", output);
		// With a preset, the log line names no mode.
		Assert.Contains("Generating AO for floor...\tOk", output);
		int w, h;
		models.read_tga(Path.Combine(dir, "floor.tga"), out w, out h);
		// The preset's 128 x 32 replaces the default texture size.
		Assert.Equal(128, w);
		Assert.Equal(32, h);

		// a preset that may only be read, here as it is held open for reading, loads all the same
		using(new FileStream(Path.Combine(dir, "tex.fao"), FileMode.Open, FileAccess.Read, FileShare.Read))
			Assert.IsType<batch::faogen.obj_tex_provider>(batch::faogen.obj_info_provider.load(Path.Combine(dir, "tex.fao")));

		// a preset that cannot be read generates nothing
		File.Delete(Path.Combine(dir, "floor.tga"));
		// floor.tga was deleted first, so its absence shows nothing was written, although the log
		// still reports Ok.
		output = run(dir, "-i scene.obj -fao missing.fao");
		Assert.Contains("Generating AO for floor...\tOk", output);
		Assert.False(File.Exists(Path.Combine(dir, "floor.tga")));
	}

	[Fact]
	public void prints_help_without_an_input_file()
	{
		// No -i is given, so only help is printed, even though -q 3 is present.
		string output = run(Path.GetTempPath(), "-q 3");
		Assert.Contains("Command-line arguments:", output);
		Assert.Contains("Press Enter to exit", output);
		Assert.DoesNotContain("Generator settings", output);
	}
}
