/*
 * Drives main_window on the test thread: it opens the window with arguments, pumps messages, and
 * reaches private fields and event handlers by reflection. It then checks list items, the provider
 * type stored in each Tag, toolbar and menu state, and the generator's object table. Test
 * parallelism is turned off because the tests share the static generator and one settings folder.
 * The static constructor points XDG_CONFIG_HOME at a fresh temp folder, so view settings persist
 * only within this test run.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using faogen;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// main_window as Main creates it, on the generator stand-in; its handlers are reached by
/// reflection. Settings go to a config folder of the tests' own.
/// </summary>
public class window_tests
{
	/// <summary>
	/// Runs once before the first test, so every window in the run reads and writes the same config
	/// folder.
	/// </summary>
	static window_tests()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "faogen-config-" + Path.GetRandomFileName()));
	}

	static main_window open(params string[] args)
	{
		// The status text is decided by whether check_registration returns non-zero.
		main_window w = new main_window(generator.check_registration() != 0, args);
		w.Show();
		// Handles queued window messages so the window is fully set up before the test inspects
		// it.
		Application.DoEvents();
		return w;
	}

	static T get<T>(main_window w, string field)
	{
		// Reads a private instance field by name; a wrong name gives a null FieldInfo and the call
		// throws.
		return (T)typeof(main_window).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w);
	}

	static object call(main_window w, string method, params object[] args)
	{
		// An exception thrown in the handler comes back wrapped in a TargetInvocationException.
		return typeof(main_window).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(w, args);
	}

	static void click(main_window w, string handler)
	{
		call(w, handler, w, EventArgs.Empty);
	}

	static void press(main_window w, string toolbar, string button)
	{
		// The toolbar handler is found as the toolbar field name plus _ButtonClick and is handed
		// the named button.
		call(w, toolbar + "_ButtonClick", w, new ToolBarButtonClickEventArgs(get<ToolBarButton>(w, button)));
	}

	static ListView list(main_window w)
	{
		return get<ListView>(w, "obj_list");
	}

	static void select(main_window w, params string[] names)
	{
		foreach(ListViewItem it in list(w).Items)
			it.Selected = Array.IndexOf(names, it.Text) >= 0;
		// Lets the selection-change handlers run before the test checks the grid.
		Application.DoEvents();
	}

	static string generator_object_name(uint index)
	{
		generator.object_info info = new generator.object_info();
		generator.get_object_info(index, info);
		// The generator's object name is read as an ANSI C string.
		return System.Runtime.InteropServices.Marshal.PtrToStringAnsi(info.name);
	}

	[Fact]
	public void start_opens_the_model_and_lists_its_objects_by_mode()
	{
		string dir = models.folder_with_scene();
		using(main_window w = open(Path.Combine(dir, "scene.obj")))
		{
			// The title takes the file name without its extension.
			Assert.Equal("scene - faogen", w.Text);
			Assert.Equal("Unregistered demo version", get<StatusBar>(w, "status_bar").Text);
			ListView l = list(w);
			Assert.Equal(new[] { "floor", "strip", "roof" }, new[] { l.Items[0].Text, l.Items[1].Text, l.Items[2].Text });
			// An item's ImageIndex equals its generation mode: floor has texture coordinates and
			// gets texture mode, and strip gets vertex mode.
			Assert.Equal((int)generation_modes.textures, l.Items[0].ImageIndex);
			Assert.IsType<obj_tex_provider>(l.Items[0].Tag);
			Assert.Equal((int)generation_modes.vertices, l.Items[1].ImageIndex);
			Assert.IsType<obj_vert_only_provider>(l.Items[1].Tag);
			Assert.True(get<ToolBarButton>(w, "generate_button").Enabled);

			// merge appends, and list positions stay the generator's object indices
			call(w, "merge_file", Path.Combine(dir, "scene.obj"));
			Assert.Equal(6, l.Items.Count);
			Assert.Equal("strip", generator_object_name(4));
			Assert.Equal("strip", l.Items[4].Text);
		}
	}

	[Fact]
	public void selection_fills_the_grid_and_the_mode_buttons_set_the_mode()
	{
		using(main_window w = open(Path.Combine(models.folder_with_scene(), "scene.obj")))
		{
			select(w, "floor", "strip");
			// A selection of two objects shows both in the grid; texture mode stays off while
			// strip, which has no texture coordinates, is selected, and vertex mode is not pushed
			// because the two modes differ.
			Assert.Equal(2, get<PropertyGrid>(w, "obj_options_grid").SelectedObjects.Length);
			Assert.False(get<ToolBarButton>(w, "texture_mode").Enabled);
			Assert.False(get<ToolBarButton>(w, "vertex_mode").Pushed);

			// The mode button replaces each selected Tag with a provider of the new type but keeps
			// its name.
			press(w, "setup_toolbar", "vertex_mode");
			foreach(ListViewItem it in list(w).SelectedItems)
			{
				Assert.Equal((int)generation_modes.vertices, it.ImageIndex);
				Assert.Equal(typeof(obj_vert_only_provider), it.Tag.GetType());
			}
			Assert.Equal("floor", ((obj_info_provider)list(w).Items[0].Tag).Name);

			select(w, "floor");
			Assert.True(get<ToolBarButton>(w, "texture_mode").Enabled);
			Assert.True(get<ToolBarButton>(w, "vertex_mode").Pushed);
			// Occlusion-only mode gives floor a plain obj_info_provider, and the grid then shows
			// that new object.
			press(w, "setup_toolbar", "occl_mode");
			Assert.Equal(typeof(obj_info_provider), list(w).Items[0].Tag.GetType());
			Assert.Same(list(w).Items[0].Tag, get<PropertyGrid>(w, "obj_options_grid").SelectedObject);
		}
	}

	[Fact]
	public void generate_all_computes_ao_and_switches_to_the_ao_view()
	{
		using(main_window w = open(Path.Combine(models.folder_with_scene(), "scene.obj")))
		{
			foreach(ListViewItem it in list(w).Items)
			{
				// Every Tag casts to obj_vert_only_provider, floor's texture provider included; a
				// small Quality and depth map keep the run short.
				obj_vert_only_provider p = (obj_vert_only_provider)it.Tag;
				p.Quality = 2;
				p.DepthMapSize = 64;
			}
			((obj_tex_provider)list(w).Items[0].Tag).Size = new texture_size(32, 32);

			press(w, "tool_bar", "generate_button");

			Assert.True(get<bool>(w, "results_availible"));
			Assert.True(get<MenuItem>(w, "menu_file_save").Enabled);
			Assert.True(get<ToolBarButton>(w, "ao_button").Pushed);
			Assert.Equal("Ambient occlusion generated", get<StatusBar>(w, "status_bar").Text);
			// Only floor has a texture, so the name list ends with an empty string after it.
			generator.save_textures_start();
			Assert.Equal("floor", generator.get_next_texture_name_marshal());
			Assert.Equal("", generator.get_next_texture_name_marshal());
		}
	}

	[Fact]
	public void select_by_name_and_delete_selected()
	{
		using(main_window w = open(Path.Combine(models.folder_with_scene(), "scene.obj")))
		{
			TextBox box = get<TextBox>(w, "select_by_name_box");
			box.Text = "*oo?";
			// Enter ('\r') applies the pattern and clears the box; *oo? matches floor and roof but
			// not strip.
			call(w, "select_by_name_box_KeyPress", box, new KeyPressEventArgs('\r'));
			Assert.Equal("", box.Text);
			Assert.Equal(new[] { true, false, true }, new[] { list(w).Items[0].Selected, list(w).Items[1].Selected, list(w).Items[2].Selected });

			// Inverting the selection leaves only strip selected.
			click(w, "menu_edit_sel_inv_Click");
			Assert.Equal("strip", list(w).SelectedItems[0].Text);
			click(w, "menu_edit_sel_all_Click");
			Assert.Equal(3, list(w).SelectedItems.Count);
			click(w, "menu_edit_sel_none_Click");
			Assert.Empty(list(w).SelectedItems);

			// Enter in an empty box selects nothing
			call(w, "select_by_name_box_KeyPress", box, new KeyPressEventArgs('\r'));
			Assert.Empty(list(w).SelectedItems);

			select(w, "floor", "roof");
			// Deleting removes floor and roof from both the list and the generator, so strip
			// becomes index 0 in each.
			click(w, "menu_edit_del_Click");
			Assert.Single(list(w).Items);
			Assert.Equal("strip", list(w).Items[0].Text);
			Assert.Equal("strip", generator_object_name(0));
		}
	}

	[Fact]
	public void a_preset_is_loaded_into_the_objects_that_can_take_it()
	{
		using(main_window w = open(Path.Combine(models.folder_with_scene(), "scene.obj")))
		{
			obj_tex_provider tex = (obj_tex_provider)list(w).Items[0].Tag;
			tex.Size = new texture_size(1024, 256);
			tex.Quality = 7;
			// Save Preset writes the Tag so; Load Preset reads it back and applies it
			XmlSerializer xml = new XmlSerializer(typeof(obj_info_provider));
			StringWriter saved = new StringWriter();
			xml.Serialize(saved, tex);
			// The preset is written as the base type and read back, the same round trip Save and
			// Load Preset make.
			obj_info_provider preset = (obj_info_provider)xml.Deserialize(new StringReader(saved.ToString()));
			foreach(ListViewItem it in list(w).Items)
				call(w, "apply_object_options", it, preset);

			obj_tex_provider floor = (obj_tex_provider)list(w).Items[0].Tag;
			// Applying a preset keeps the object's own name.
			Assert.Equal("floor", floor.name);
			Assert.Equal("1024 x 256", floor.Size.ToString());
			Assert.Equal(7u, floor.Quality);
			// the strip has no texture coordinates, so a texture preset leaves it as it was
			Assert.Equal(typeof(obj_vert_only_provider), list(w).Items[1].Tag.GetType());
			// strip still holds its earlier Quality of 20.
			Assert.Equal(20u, ((obj_vert_only_provider)list(w).Items[1].Tag).Quality);
		}
	}

	[Fact]
	public void reopening_a_scene_reapplies_its_saved_options()
	{
		string model = Path.Combine(models.folder_with_scene(), "scene.obj");
		using(main_window w = open(model))
		{
			select(w, "floor");
			// floor is switched to vertex mode and given Quality 9 before the file is opened
			// again.
			press(w, "setup_toolbar", "vertex_mode");
			((obj_vert_only_provider)list(w).Items[0].Tag).Quality = 9;

			// dropping the file on the window opens it again
			DataObject drop = new DataObject(DataFormats.FileDrop, new[] { model });
			// Dropping the file reopens it; the options go to a .faogen file beside the model and
			// are applied again on loading.
			call(w, "main_window_DragDrop", w, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
			Assert.True(File.Exists(model + ".faogen"));
			Assert.Equal((int)generation_modes.vertices, list(w).Items[0].ImageIndex);
			Assert.Equal(9u, ((obj_vert_only_provider)list(w).Items[0].Tag).Quality);
			Assert.Equal((int)generation_modes.vertices, list(w).Items[1].ImageIndex);

			// options that may only be read, here as they are held open for reading, apply all the same
			using(new FileStream(model + ".faogen", FileMode.Open, FileAccess.Read, FileShare.Read))
				call(w, "merge_file", model);
			Assert.Equal((int)generation_modes.vertices, list(w).Items[3].ImageIndex);
		}
	}

	[Fact]
	public void view_choices_persist_in_the_settings()
	{
		// Opened with no model: the view choices made in this window must appear in the second
		// one.
		using(main_window w = open())
		{
			click(w, "menu_view_wire_Click");
			press(w, "tool_bar", "view2d_button");
			click(w, "menu_view_backface_Click");
			Assert.True(get<ToolBarButton>(w, "wire_button").Pushed);
			Assert.True(get<MenuItem>(w, "menu_view_2d").Checked);
		}
		using(main_window w = open())
		{
			Assert.True(get<MenuItem>(w, "menu_view_wire").Checked);
			Assert.True(get<ToolBarButton>(w, "wire_button").Pushed);
			Assert.False(get<ToolBarButton>(w, "solid_button").Pushed);
			Assert.True(get<ToolBarButton>(w, "view2d_button").Pushed);
			Assert.True(get<MenuItem>(w, "menu_view_backface").Checked);
			// Puts back solid, 3D and the backface toggle, so later windows that share this config
			// folder start as before.
			click(w, "menu_view_solid_Click");
			click(w, "menu_view_3d_Click");
			click(w, "menu_view_backface_Click");
		}
	}

	[Fact]
	public void a_click_on_empty_view_space_clears_the_selection()
	{
		using(main_window w = open(Path.Combine(models.folder_with_scene(), "scene.obj")))
		{
			select(w, "floor", "roof");
			// A click at 10,10 in the view clears both the list selection and the grid.
			call(w, "mouse_click", 10, 10);
			Assert.Empty(list(w).SelectedItems);
			Assert.Null(get<PropertyGrid>(w, "obj_options_grid").SelectedObject);
		}
	}
}
