using System.IO;

/// <summary>
/// A model for the jobs: a floor with texture coordinates, a strip beside it without, and a roof
/// over the left half of both, so the left parts are hidden and the right parts are open.
/// </summary>
static class models
{
	public const string scene =
		"o floor\n" +
		"v -4 0 1\nv 4 0 1\nv 4 0 -1\nv -4 0 -1\n" +
		"vt 0 0\nvt 1 0\nvt 1 1\nvt 0 1\n" +
		"f 1/1 2/2 3/3 4/4\n" +
		"o strip\n" +
		"v -4 0 3\nv 4 0 3\nv 4 0 2\nv -4 0 2\n" +
		"f 5 6 7 8\n" +
		"o roof\n" +
		"v -6 0.2 4\nv 0 0.2 4\nv 0 0.2 -2\nv -6 0.2 -2\n" +
		"f 9 10 11 12\n";

	/// <summary>A new empty folder holding scene.obj.</summary>
	public static string folder_with_scene()
	{
		string dir = Path.Combine(Path.GetTempPath(), "faogen-" + Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "scene.obj"), scene);
		return dir;
	}

	/// <summary>Width, height and grey pixels of an 8-bit TGA.</summary>
	public static byte[] read_tga(string file, out int width, out int height)
	{
		byte[] d = File.ReadAllBytes(file);
		width = d[12] | d[13] << 8;
		height = d[14] | d[15] << 8;
		byte[] px = new byte[width * height];
		System.Array.Copy(d, 18, px, 0, px.Length);
		return px;
	}
}
