/*
 * Loads object option presets from XML into a small hierarchy: a named base, per-vertex options,
 * and texture options adding a size and edge flood radius. The loaded runtime type decides which
 * pass SDK.generate_object runs.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace faogen
{
	/// <summary>
	/// Lets the base-typed serializer read either derived type when the XML names it through
	/// xsi:type.
	/// </summary>
	[XmlInclude(typeof(obj_vert_only_provider))]
	[XmlInclude(typeof(obj_tex_provider))]
	public class obj_info_provider
	{
		public static obj_info_provider load(string filename)
		{
			try
			{
				using(FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					XmlReaderSettings settings = new XmlReaderSettings();
					// DTDs are rejected and no external resources are resolved.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					using(XmlReader reader = XmlReader.Create(fs, settings))
					{
						XmlSerializer xml = new XmlSerializer(typeof(obj_info_provider));
						return (obj_info_provider)xml.Deserialize(reader);
					}
				}
			}
			catch(System.Exception e)
			{
				System.Console.WriteLine("Cannot load " + filename + ": " + e.Message);
			}
			// On any failure, such as a missing file or bad XML, an empty base provider is
			// returned, for which generate_object generates nothing.
			return new obj_info_provider();
		}
		
		public string name = "";
	}

	public class obj_vert_only_provider:obj_info_provider
	{
		public uint depth_size = 1024;
		public float depth_offset = 0.01f;
		public float overbright = 1.0f;
		public uint icosa_segs = 20;

		public bool use_step;
		public bool hemisphere;
	}

	/// <summary>
	/// Texture size as the window program's presets store it: tex_size with Width and Height.
	/// </summary>
	public class texture_size
	{
		public uint Width = 512;
		public uint Height = 512;
	}

	public class obj_tex_provider:obj_vert_only_provider
	{
		public texture_size tex_size = new texture_size();
		public uint edge_flood = 16;
	}
}
