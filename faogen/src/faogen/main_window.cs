/*
 * Hosts the main form of an ambient occlusion generator. Objects loaded through the generator
 * class are mirrored into a list view, the user picks a generation mode and options for each
 * object in a property grid, and the form drives the iterative generation and the saving of
 * results. Each list item's ImageIndex doubles as its generation mode, and its Tag holds an
 * options object whose concrete type must match that mode; set_object_type and
 * apply_object_options keep the two in step. List positions are passed to the generator as object
 * indices, so list order must follow the generator's object order. Per-scene options are kept in a
 * hidden ".faogen" XML file next to the geometry file, while display settings live in settings_
 * and are saved on Dispose.
 */
using System;
using Microsoft.Win32; 
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace faogen
{
	public class main_window : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menu_file;
		private System.Windows.Forms.MenuItem menu_edit;
		private System.Windows.Forms.MenuItem menu_help;
		private System.Windows.Forms.MenuItem menu_file_sep;
		private System.Windows.Forms.MainMenu main_menu;
		private System.Windows.Forms.StatusBar status_bar;
		private System.Windows.Forms.Panel tool_config;
		private System.Windows.Forms.ImageList toolbar_images;
		private System.Windows.Forms.ToolBar tool_bar;
		private System.Windows.Forms.ToolBarButton open_button;
		private System.Windows.Forms.ToolBarButton generate_button;
		private System.Windows.Forms.ToolBarButton save_button;
		private System.Windows.Forms.ToolBar setup_toolbar;
		private System.Windows.Forms.ToolBarButton vertex_mode;
		private System.Windows.Forms.ToolBarButton texture_mode;
		private System.Windows.Forms.ToolBarButton sep2;
		private System.Windows.Forms.ToolBarButton save_preset;
		private System.Windows.Forms.ToolBarButton load_preset;
		private System.Windows.Forms.ToolBarButton occl_mode;
		private System.Windows.Forms.ToolBarButton sep3;
		private System.Windows.Forms.ToolBarButton sep4;
		private System.Windows.Forms.ImageList objlist_icons;
		private System.Windows.Forms.ToolBarButton wire_button;
		private System.Windows.Forms.ToolBarButton solid_button;
		private System.Windows.Forms.ToolBarButton solid_wire_button;
		private System.Windows.Forms.ToolBarButton ao_button;
		private System.Windows.Forms.ToolBarButton sep5;
		private System.Windows.Forms.ToolBarButton view3d_button;
		private System.Windows.Forms.ToolBarButton view2d_button;
		private System.Windows.Forms.MenuItem menu_file_open;
		private System.Windows.Forms.MenuItem menu_file_exit;
		private System.Windows.Forms.MenuItem menu_file_save;
		private System.Windows.Forms.MenuItem menu_help_about;
		private System.Windows.Forms.MenuItem menu_edit_options;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel obj_setup_panel;
		private System.Windows.Forms.MenuItem menu_view_3d;
		private System.Windows.Forms.MenuItem menu_view_2d;
		private System.Windows.Forms.MenuItem menu_view;
		private System.Windows.Forms.MenuItem menu_view_sep1;
		private System.Windows.Forms.MenuItem menu_view_wire;
		private System.Windows.Forms.MenuItem menu_view_solid_wire;
		private System.Windows.Forms.MenuItem menu_view_solid;
		private System.Windows.Forms.MenuItem menu_view_ao;
		private System.Windows.Forms.PropertyGrid obj_options_grid;
		private System.Windows.Forms.MenuItem menu_edit_sel_none;
		private System.Windows.Forms.MenuItem menu_edit_sep1;
		private System.Windows.Forms.MenuItem menu_edit_sel_all;
		private System.Windows.Forms.MenuItem menu_edit_sel_inv;
		private System.Windows.Forms.ToolBarButton generate_sel_button;
		private System.Windows.Forms.MenuItem menu_help_manual;
		private System.Windows.Forms.MenuItem menu_help_reg;
		private System.Windows.Forms.MenuItem menu_view_sep2;
		private System.Windows.Forms.MenuItem menu_view_filter;
		private System.Windows.Forms.MenuItem menu_file_merge;
		private System.Windows.Forms.MenuItem menu_edit_sep2;
		private System.Windows.Forms.MenuItem menu_edit_del;
		private System.Windows.Forms.MenuItem menu_view_backface;
		private System.Windows.Forms.TextBox select_by_name_box;
		private System.Windows.Forms.ListView obj_list;
		private System.Windows.Forms.ColumnHeader objects_column;
		private System.Windows.Forms.Splitter obj_setup_splitter;

		/// <summary>
		/// Field initializers run before the constructor body, so the settings are loaded before
		/// InitializeComponent and before anything is pushed to the generator.
		/// </summary>
		private settings settings_ = settings.load();

		/// <summary>
		/// Holds an "All Supported Files" entry followed by every entry of save_filter; it is built
		/// once in the constructor.
		/// </summary>
		private string open_filter;
		private string status_text = "";
		/// <summary>
		/// Set only when a generation run completes without abort, and cleared on open and when a
		/// run starts; together with results_saved it decides whether the "save before..." prompts
		/// appear.
		/// </summary>
		private bool results_availible;
		/// <summary>
		/// Set after a save goes through the save dialog, and reset each time a generation run
		/// completes.
		/// </summary>
		private bool results_saved;
		
		/// <summary>
		/// Created by init_view3d, which InitializeComponent calls, so it is non-null before the
		/// constructor calls apply_view_mode.
		/// </summary>
		private panel3d view3d_panel = null;

		// Overrides

		protected override void OnResize(EventArgs e)
		{
			// Runs the base resize first, so docking has already laid out the side panel before
			// the splitter position is touched.
			base.OnResize(e);
			if( WindowState != FormWindowState.Minimized )
			{
				// Re-assigns the current split position so the splitter applies it again against
				// the resized panel; this is skipped while minimized, when the client area has no
				// usable height.
				obj_setup_splitter.SplitPosition = obj_setup_splitter.SplitPosition;
			}
		}

		/// <summary>
		/// Answering Yes runs the save handler and then lets the close go on; No closes without
		/// saving; Cancel sets e.Cancel.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if( results_availible && !results_saved )
			{
				DialogResult result = MessageBox.Show(this, "Save results before closing?", "faogen",
													  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
													  MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					menu_file_save_Click(this, new EventArgs());
				}
				if(result == DialogResult.Cancel)
				{
					e.Cancel = true;
				}
			}
			// The scene options are written even when the close was cancelled above, so the
			// .faogen file is refreshed either way.
			save_scene_options();
			base.OnClosing(e);
		}
		
		// View modes

		private string scene_name;		
		/// <summary>
		/// Full path of the opened geometry file; save_scene_options appends ".faogen" to it to get
		/// the options path.
		/// </summary>
		private string scene_filename;

		/// <summary>
		/// Holds "description|*.ext" pairs in generator format-index order, so dialog FilterIndex n
		/// (1-based) maps to format n-1.
		/// </summary>
		private string save_filter;

		/// <summary>
		/// Stores the mode and sets the toolbar button and menu check of each view mode, so that
		/// only the matching pair shows as active. It then passes the enum value as an int to the
		/// generator and repaints the panel without invalidating child controls.
		/// </summary>
		private void apply_view_mode(settings.view_mode vmode)
		{
			settings_.view_mode_ = vmode;
			view3d_button.Pushed = (settings_.view_mode_ == settings.view_mode.view3d);
			menu_view_3d.Checked = (settings_.view_mode_ == settings.view_mode.view3d);
			view2d_button.Pushed = (settings_.view_mode_ == settings.view_mode.view2d);
			menu_view_2d.Checked = (settings_.view_mode_ == settings.view_mode.view2d);
			generator.set_view_mode((int)settings_.view_mode_);
			view3d_panel.Invalidate(false);
		}

		/// <summary>
		/// Same pattern as apply_view_mode across the four render modes: the field, the four
		/// buttons, the four menu checks and the generator always end up agreeing.
		/// </summary>
		private void apply_render_mode(settings.render_mode rmode)
		{
			settings_.render_mode_ = rmode;
			wire_button.Pushed = (settings_.render_mode_ == settings.render_mode.wire);
			menu_view_wire.Checked = (settings_.render_mode_ == settings.render_mode.wire);
			solid_wire_button.Pushed = (settings_.render_mode_ == settings.render_mode.solid_wire);
			menu_view_solid_wire.Checked = (settings_.render_mode_ == settings.render_mode.solid_wire);
			solid_button.Pushed = (settings_.render_mode_ == settings.render_mode.solid);
			menu_view_solid.Checked = (settings_.render_mode_ == settings.render_mode.solid);
			ao_button.Pushed = (settings_.render_mode_ == settings.render_mode.ao);
			menu_view_ao.Checked = (settings_.render_mode_ == settings.render_mode.ao);
			generator.set_render_mode((int)settings_.render_mode_);
			view3d_panel.Invalidate(false);
		}

		/// <summary>
		/// Callback from the 3D panel. Without modifiers the click replaces the selection, and a
		/// miss (an index outside the list range) clears it. Alt removes the hit object, Shift adds
		/// it and Control toggles it. A combination such as Ctrl+Shift matches no branch and
		/// changes nothing. Each Selected change fires obj_list_SelectedIndexChanged, which
		/// forwards the new selection to the generator.
		/// </summary>
		private void mouse_click(int x, int y)
		{
			int obj_clicked = generator.mouse_select((uint)x, (uint)y);
			if(ModifierKeys == 0)
			{
				obj_list.SelectedItems.Clear();
				if(obj_clicked >= 0 && obj_clicked < obj_list.Items.Count)
				{
					obj_list.Items[obj_clicked].Selected = true;
				}
			}
			else if(obj_clicked >= 0 && obj_clicked < obj_list.Items.Count)
			{
				if(ModifierKeys == Keys.Alt)
				{
					obj_list.Items[obj_clicked].Selected = false;
				}
				else if(ModifierKeys == Keys.Shift)
				{
					obj_list.Items[obj_clicked].Selected = true;
				}
				else if(ModifierKeys == Keys.Control)
				{
					obj_list.Items[obj_clicked].Selected = !obj_list.Items[obj_clicked].Selected;
				}
			}
		}

		private void init_view3d()
		{
			// The panel reports clicks back through mouse_click, which turns pick results into
			// list selections.
			view3d_panel = new panel3d(new panel3d.mouse_click_delegate(mouse_click));

			// 
			// view3d_panel
			// 
			view3d_panel.Dock = System.Windows.Forms.DockStyle.Fill;
			view3d_panel.Location = new System.Drawing.Point(0, 36);
			view3d_panel.Name = "view3d_panel";
			view3d_panel.Size = new System.Drawing.Size(592, 495);
			view3d_panel.TabIndex = 100;
			// Added before the toolbars, status bar and side panel are added, so it keeps the
			// first slot in Controls. Docking lays out the later controls first, so this Fill
			// panel gets only the space they leave.
			Controls.Add(view3d_panel);
		}

		// Object list

		private void set_scene_name(string filename)
		{
			scene_filename = filename;
			int dot_index = filename.LastIndexOf('.');
			int slash_index = filename.LastIndexOfAny(new char[] {'\\', '/'});
			int scene_start = (slash_index < 0 ? 0 : slash_index + 1);
			int scene_len = (dot_index < scene_start ? filename.Length : dot_index) - scene_start;
			scene_name = filename.Substring(scene_start, scene_len);
			Text = scene_name + " - faogen";
		}
		
		/// <summary>
		/// Returns true for an empty selection, because the loop never runs.
		/// </summary>
		private bool check_all_has_texcoords()
		{
			for(int i = 0; i < obj_list.SelectedItems.Count; i++)
			{
				if(!((obj_info_provider)obj_list.SelectedItems[i].Tag).has_texcoords)
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Needs at least one selected item, since it reads index 0; the only caller checks the
		/// count first. A mixed selection returns -1, which matches none of the mode buttons, so
		/// all three appear released.
		/// </summary>
		private int check_same_mode()
		{
			int mode = obj_list.SelectedItems[0].ImageIndex;
			for(int i = 1; i < obj_list.SelectedItems.Count; i++)
			{
				if(obj_list.SelectedItems[i].ImageIndex != mode)
				{
					return -1;
				}
			}
			return mode;
		}

		/// <summary>
		/// Keeps the side panel and the generator in step with the list selection. With several
		/// items selected, the property grid receives every Tag and so edits the properties they
		/// share.
		/// </summary>
		private void obj_list_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(obj_list.SelectedItems.Count == 0)
			{
				obj_options_grid.SelectedObject = null;
				setup_toolbar.Enabled = false;
				generate_sel_button.Enabled = false;
			}
			else
			{
				// Follows generate_button, so "generate selected" stays off while no objects are
				// loaded or a run is in progress.
				generate_sel_button.Enabled = generate_button.Enabled;
				setup_toolbar.Enabled = true;
				object[] obj_options = new object[obj_list.SelectedItems.Count];
				for(int i = 0; i < obj_list.SelectedItems.Count; i++)
				{
					obj_options[i] = obj_list.SelectedItems[i].Tag;
				}
				obj_options_grid.SelectedObjects = obj_options;
				
				int check_mode = check_same_mode();
				
				occl_mode.Pushed = check_mode == (int)generation_modes.none;
				vertex_mode.Pushed = check_mode == (int)generation_modes.vertices;
				texture_mode.Pushed = check_mode == (int)generation_modes.textures;
				
				// Texture mode is offered only when every selected object has texture coordinates.
				texture_mode.Enabled = check_all_has_texcoords();
			}
			// Presets are saved from a single object's options, so saving is possible only with
			// exactly one item selected.
			save_preset.Enabled = obj_list.SelectedItems.Count == 1;
			// Selected list indices are sent as generator object indices; an empty selection sends
			// a zero-length array.
			int[] sel = new int[obj_list.SelectedIndices.Count];
			for(int i = 0; i < obj_list.SelectedIndices.Count; i++)
			{
				sel[i] = obj_list.SelectedIndices[i];
			}
			generator.set_selection(sel, sel.Length);
			view3d_panel.Invalidate(false);
		}
		
		public main_window(bool registered, string[] args)
		{
			// Must come first: it creates the controls and the 3D panel that the calls below
			// update.
			InitializeComponent();
			// The generator takes the up axis as 0 for Z and 1 for any other choice.
			int up_axis = (settings_.UpAxis == settings.up_axis.Z) ? 0 : 1;
			generator.set_settings(settings_.background_color_, settings_.edges_color_, settings_.solid_color_, settings_.bbox_color_, up_axis, settings_.FOV,
								   settings_.AntiAliasLines ? 1 : 0, settings_.MipMaps ? 1 : 0,
								   (int)settings_.ImageSaveFormat);
			menu_view_filter.Checked = settings_.smooth_textures_;
			generator.set_smooth_tex(settings_.smooth_textures_ ? 1 : 0);

			menu_view_backface.Checked = settings_.backface_culling_;
			generator.set_backface_culling(settings_.backface_culling_ ? 1 : 0);

			uint num_formats = generator.get_num_formats();
			// Format 0 is read unconditionally, so at least one format is expected. With formats A
			// (ext a) and B (ext b), save_filter becomes "A|*.a|B|*.b" and open_filter becomes
			// "All Supported Files|*.a;*.b|A|*.a|B|*.b".
			save_filter = generator.get_format_desc_marshal(0) + "|*." + generator.get_format_ext_marshal(0);
			string open_formats = "All Supported Files|*." + generator.get_format_ext_marshal(0);
			for(uint i = 1; i < num_formats; i++)
			{
				open_formats += ";*." + generator.get_format_ext_marshal(i);
				save_filter += ("|" + generator.get_format_desc_marshal(i) + "|*." + generator.get_format_ext_marshal(i));
			}
				
			open_filter = open_formats + '|' + save_filter;

			// Applying the stored modes syncs the buttons and menu checks with the loaded settings
			// and tells the generator.
			apply_view_mode(settings_.view_mode_);
			apply_render_mode(settings_.render_mode_);

			if(!registered)
			{
				status_text = "Unregistered demo version";
			}

			if(generator.hide_reg_menu() != 0)
			{
				menu_help_reg.Visible = false;
			}

			status_bar.Text = status_text;

			// Only the first command-line argument is opened; any others are ignored.
			if(args.Length != 0)
			{
				open_file(args[0]);
			}
			// Clamps a stored save format that the generator no longer lists, so the save dialog's
			// FilterIndex stays in range.
			if(settings_.save_format_ >= generator.get_num_formats())
			{
				settings_.save_format_ = 0;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{			
			// Settings are written on every Dispose call, before the disposing check, so this also
			// happens on the non-disposing path.
			settings_.save();

			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(main_window));
			this.main_menu = new System.Windows.Forms.MainMenu();
			this.menu_file = new System.Windows.Forms.MenuItem();
			this.menu_file_open = new System.Windows.Forms.MenuItem();
			this.menu_file_merge = new System.Windows.Forms.MenuItem();
			this.menu_file_save = new System.Windows.Forms.MenuItem();
			this.menu_file_sep = new System.Windows.Forms.MenuItem();
			this.menu_file_exit = new System.Windows.Forms.MenuItem();
			this.menu_edit = new System.Windows.Forms.MenuItem();
			this.menu_edit_sel_none = new System.Windows.Forms.MenuItem();
			this.menu_edit_sel_all = new System.Windows.Forms.MenuItem();
			this.menu_edit_sel_inv = new System.Windows.Forms.MenuItem();
			this.menu_edit_sep1 = new System.Windows.Forms.MenuItem();
			this.menu_edit_del = new System.Windows.Forms.MenuItem();
			this.menu_edit_sep2 = new System.Windows.Forms.MenuItem();
			this.menu_edit_options = new System.Windows.Forms.MenuItem();
			this.menu_view = new System.Windows.Forms.MenuItem();
			this.menu_view_3d = new System.Windows.Forms.MenuItem();
			this.menu_view_2d = new System.Windows.Forms.MenuItem();
			this.menu_view_sep1 = new System.Windows.Forms.MenuItem();
			this.menu_view_wire = new System.Windows.Forms.MenuItem();
			this.menu_view_solid_wire = new System.Windows.Forms.MenuItem();
			this.menu_view_solid = new System.Windows.Forms.MenuItem();
			this.menu_view_ao = new System.Windows.Forms.MenuItem();
			this.menu_view_sep2 = new System.Windows.Forms.MenuItem();
			this.menu_view_filter = new System.Windows.Forms.MenuItem();
			this.menu_view_backface = new System.Windows.Forms.MenuItem();
			this.menu_help = new System.Windows.Forms.MenuItem();
			this.menu_help_manual = new System.Windows.Forms.MenuItem();
			this.menu_help_reg = new System.Windows.Forms.MenuItem();
			this.menu_help_about = new System.Windows.Forms.MenuItem();
			this.toolbar_images = new System.Windows.Forms.ImageList(this.components);
			this.status_bar = new System.Windows.Forms.StatusBar();
			this.tool_config = new System.Windows.Forms.Panel();
			this.objlist_icons = new System.Windows.Forms.ImageList(this.components);
			this.obj_setup_splitter = new System.Windows.Forms.Splitter();
			this.obj_setup_panel = new System.Windows.Forms.Panel();
			this.obj_options_grid = new System.Windows.Forms.PropertyGrid();
			this.setup_toolbar = new System.Windows.Forms.ToolBar();
			this.occl_mode = new System.Windows.Forms.ToolBarButton();
			this.vertex_mode = new System.Windows.Forms.ToolBarButton();
			this.texture_mode = new System.Windows.Forms.ToolBarButton();
			this.sep2 = new System.Windows.Forms.ToolBarButton();
			this.save_preset = new System.Windows.Forms.ToolBarButton();
			this.load_preset = new System.Windows.Forms.ToolBarButton();
			this.tool_bar = new System.Windows.Forms.ToolBar();
			this.open_button = new System.Windows.Forms.ToolBarButton();
			this.save_button = new System.Windows.Forms.ToolBarButton();
			this.sep3 = new System.Windows.Forms.ToolBarButton();
			this.view3d_button = new System.Windows.Forms.ToolBarButton();
			this.view2d_button = new System.Windows.Forms.ToolBarButton();
			this.sep4 = new System.Windows.Forms.ToolBarButton();
			this.wire_button = new System.Windows.Forms.ToolBarButton();
			this.solid_wire_button = new System.Windows.Forms.ToolBarButton();
			this.solid_button = new System.Windows.Forms.ToolBarButton();
			this.ao_button = new System.Windows.Forms.ToolBarButton();
			this.sep5 = new System.Windows.Forms.ToolBarButton();
			this.generate_button = new System.Windows.Forms.ToolBarButton();
			this.generate_sel_button = new System.Windows.Forms.ToolBarButton();
			this.select_by_name_box = new System.Windows.Forms.TextBox();
			this.obj_list = new System.Windows.Forms.ListView();
			this.objects_column = new System.Windows.Forms.ColumnHeader();
			this.tool_config.SuspendLayout();
			this.obj_setup_panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// main_menu
			// 
			this.main_menu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_file,
																					  this.menu_edit,
																					  this.menu_view,
																					  this.menu_help});
			// 
			// menu_file
			// 
			this.menu_file.Index = 0;
			this.menu_file.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_file_open,
																					  this.menu_file_merge,
																					  this.menu_file_save,
																					  this.menu_file_sep,
																					  this.menu_file_exit});
			this.menu_file.Text = "&File";
			// 
			// menu_file_open
			// 
			this.menu_file_open.Index = 0;
			this.menu_file_open.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.menu_file_open.Text = "&Open...";
			this.menu_file_open.Click += new System.EventHandler(this.menu_file_open_Click);
			// 
			// menu_file_merge
			// 
			this.menu_file_merge.Index = 1;
			this.menu_file_merge.Shortcut = System.Windows.Forms.Shortcut.CtrlM;
			this.menu_file_merge.Text = "&Merge Into Scene...";
			this.menu_file_merge.Click += new System.EventHandler(this.menu_file_merge_Click);
			// 
			// menu_file_save
			// 
			this.menu_file_save.Enabled = false;
			this.menu_file_save.Index = 2;
			this.menu_file_save.Shortcut = System.Windows.Forms.Shortcut.CtrlS;
			this.menu_file_save.Text = "&Save Results...";
			this.menu_file_save.Click += new System.EventHandler(this.menu_file_save_Click);
			// 
			// menu_file_sep
			// 
			this.menu_file_sep.Index = 3;
			this.menu_file_sep.Text = "-";
			// 
			// menu_file_exit
			// 
			this.menu_file_exit.Index = 4;
			this.menu_file_exit.Text = "E&xit";
			this.menu_file_exit.Click += new System.EventHandler(this.menu_file_exit_Click);
			// 
			// menu_edit
			// 
			this.menu_edit.Index = 1;
			this.menu_edit.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_edit_sel_none,
																					  this.menu_edit_sel_all,
																					  this.menu_edit_sel_inv,
																					  this.menu_edit_sep1,
																					  this.menu_edit_del,
																					  this.menu_edit_sep2,
																					  this.menu_edit_options});
			this.menu_edit.Text = "&Edit";
			// 
			// menu_edit_sel_none
			// 
			this.menu_edit_sel_none.Index = 0;
			this.menu_edit_sel_none.Shortcut = System.Windows.Forms.Shortcut.CtrlD;
			this.menu_edit_sel_none.Text = "Select &None";
			this.menu_edit_sel_none.Click += new System.EventHandler(this.menu_edit_sel_none_Click);
			// 
			// menu_edit_sel_all
			// 
			this.menu_edit_sel_all.Index = 1;
			this.menu_edit_sel_all.Shortcut = System.Windows.Forms.Shortcut.CtrlA;
			this.menu_edit_sel_all.Text = "Select &All";
			this.menu_edit_sel_all.Click += new System.EventHandler(this.menu_edit_sel_all_Click);
			// 
			// menu_edit_sel_inv
			// 
			this.menu_edit_sel_inv.Index = 2;
			this.menu_edit_sel_inv.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
			this.menu_edit_sel_inv.Text = "Select &Invert";
			this.menu_edit_sel_inv.Click += new System.EventHandler(this.menu_edit_sel_inv_Click);
			// 
			// menu_edit_sep1
			// 
			this.menu_edit_sep1.Index = 3;
			this.menu_edit_sep1.Text = "-";
			// 
			// menu_edit_del
			// 
			this.menu_edit_del.Index = 4;
			this.menu_edit_del.Shortcut = System.Windows.Forms.Shortcut.Del;
			this.menu_edit_del.Text = "&Delete Selected";
			this.menu_edit_del.Click += new System.EventHandler(this.menu_edit_del_Click);
			// 
			// menu_edit_sep2
			// 
			this.menu_edit_sep2.Index = 5;
			this.menu_edit_sep2.Text = "-";
			// 
			// menu_edit_options
			// 
			this.menu_edit_options.Index = 6;
			this.menu_edit_options.Text = "&Options...";
			this.menu_edit_options.Click += new System.EventHandler(this.menu_edit_options_Click);
			// 
			// menu_view
			// 
			this.menu_view.Index = 2;
			this.menu_view.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_view_3d,
																					  this.menu_view_2d,
																					  this.menu_view_sep1,
																					  this.menu_view_wire,
																					  this.menu_view_solid_wire,
																					  this.menu_view_solid,
																					  this.menu_view_ao,
																					  this.menu_view_sep2,
																					  this.menu_view_filter,
																					  this.menu_view_backface});
			this.menu_view.Text = "&View";
			// 
			// menu_view_3d
			// 
			this.menu_view_3d.Index = 0;
			this.menu_view_3d.RadioCheck = true;
			this.menu_view_3d.Shortcut = System.Windows.Forms.Shortcut.Alt3;
			this.menu_view_3d.ShowShortcut = false;
			this.menu_view_3d.Text = "Perspective &3D\tAlt+3";
			this.menu_view_3d.Click += new System.EventHandler(this.menu_view_3d_Click);
			// 
			// menu_view_2d
			// 
			this.menu_view_2d.Index = 1;
			this.menu_view_2d.RadioCheck = true;
			this.menu_view_2d.Shortcut = System.Windows.Forms.Shortcut.Alt2;
			this.menu_view_2d.ShowShortcut = false;
			this.menu_view_2d.Text = "Texture &2D\tAlt+2";
			this.menu_view_2d.Click += new System.EventHandler(this.menu_view_2d_Click);
			// 
			// menu_view_sep1
			// 
			this.menu_view_sep1.Index = 2;
			this.menu_view_sep1.Text = "-";
			// 
			// menu_view_wire
			// 
			this.menu_view_wire.Index = 3;
			this.menu_view_wire.RadioCheck = true;
			this.menu_view_wire.Shortcut = System.Windows.Forms.Shortcut.Alt4;
			this.menu_view_wire.ShowShortcut = false;
			this.menu_view_wire.Text = "&Wireframe\tAlt+4";
			this.menu_view_wire.Click += new System.EventHandler(this.menu_view_wire_Click);
			// 
			// menu_view_solid_wire
			// 
			this.menu_view_solid_wire.Index = 4;
			this.menu_view_solid_wire.RadioCheck = true;
			this.menu_view_solid_wire.Shortcut = System.Windows.Forms.Shortcut.Alt5;
			this.menu_view_solid_wire.ShowShortcut = false;
			this.menu_view_solid_wire.Text = "Soli&d Wireframe\tAlt+5";
			this.menu_view_solid_wire.Click += new System.EventHandler(this.menu_view_solid_wire_Click);
			// 
			// menu_view_solid
			// 
			this.menu_view_solid.Index = 5;
			this.menu_view_solid.RadioCheck = true;
			this.menu_view_solid.Shortcut = System.Windows.Forms.Shortcut.Alt6;
			this.menu_view_solid.ShowShortcut = false;
			this.menu_view_solid.Text = "&Solid\tAlt+6";
			this.menu_view_solid.Click += new System.EventHandler(this.menu_view_solid_Click);
			// 
			// menu_view_ao
			// 
			this.menu_view_ao.Index = 6;
			this.menu_view_ao.RadioCheck = true;
			this.menu_view_ao.Shortcut = System.Windows.Forms.Shortcut.Alt7;
			this.menu_view_ao.ShowShortcut = false;
			this.menu_view_ao.Text = "&Ambient Occlusion\tAlt+7";
			this.menu_view_ao.Click += new System.EventHandler(this.menu_view_ao_Click);
			// 
			// menu_view_sep2
			// 
			this.menu_view_sep2.Index = 7;
			this.menu_view_sep2.Text = "-";
			// 
			// menu_view_filter
			// 
			this.menu_view_filter.Index = 8;
			this.menu_view_filter.Shortcut = System.Windows.Forms.Shortcut.CtrlF;
			this.menu_view_filter.Text = "&Filter Textures";
			this.menu_view_filter.Click += new System.EventHandler(this.menu_view_filter_Click);
			// 
			// menu_view_backface
			// 
			this.menu_view_backface.Index = 9;
			this.menu_view_backface.Shortcut = System.Windows.Forms.Shortcut.CtrlB;
			this.menu_view_backface.Text = "&Backface Culling";
			this.menu_view_backface.Click += new System.EventHandler(this.menu_view_backface_Click);
			// 
			// menu_help
			// 
			this.menu_help.Index = 3;
			this.menu_help.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.menu_help_manual,
																					  this.menu_help_reg,
																					  this.menu_help_about});
			this.menu_help.Text = "&Help";
			// 
			// menu_help_manual
			// 
			this.menu_help_manual.Index = 0;
			this.menu_help_manual.Shortcut = System.Windows.Forms.Shortcut.F1;
			this.menu_help_manual.Text = "Manual...";
			this.menu_help_manual.Click += new System.EventHandler(this.menu_help_manual_Click);
			// 
			// menu_help_reg
			// 
			this.menu_help_reg.Index = 1;
			this.menu_help_reg.Text = "&Enter Registration Code...";
			this.menu_help_reg.Click += new System.EventHandler(this.menu_help_reg_Click);
			// 
			// menu_help_about
			// 
			this.menu_help_about.Index = 2;
			this.menu_help_about.Text = "&About...";
			this.menu_help_about.Click += new System.EventHandler(this.menu_help_about_Click);
			// 
			// toolbar_images
			// 
			this.toolbar_images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.toolbar_images.ImageSize = new System.Drawing.Size(24, 24);
			this.toolbar_images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolbar_images.ImageStream")));
			this.toolbar_images.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// status_bar
			// 
			this.status_bar.Location = new System.Drawing.Point(0, 531);
			this.status_bar.Name = "status_bar";
			this.status_bar.Size = new System.Drawing.Size(792, 22);
			this.status_bar.TabIndex = 1;
			// 
			// tool_config
			// 
			this.tool_config.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.obj_list,
																					  this.select_by_name_box,
																					  this.obj_setup_splitter,
																					  this.obj_setup_panel});
			this.tool_config.Dock = System.Windows.Forms.DockStyle.Right;
			this.tool_config.Location = new System.Drawing.Point(592, 36);
			this.tool_config.Name = "tool_config";
			this.tool_config.Size = new System.Drawing.Size(200, 495);
			this.tool_config.TabIndex = 2;
			// 
			// objlist_icons
			// 
			this.objlist_icons.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.objlist_icons.ImageSize = new System.Drawing.Size(14, 14);
			this.objlist_icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("objlist_icons.ImageStream")));
			this.objlist_icons.TransparentColor = System.Drawing.Color.Empty;
			// 
			// obj_setup_splitter
			// 
			this.obj_setup_splitter.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.obj_setup_splitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.obj_setup_splitter.Location = new System.Drawing.Point(0, 114);
			this.obj_setup_splitter.MinExtra = 100;
			this.obj_setup_splitter.MinSize = 150;
			this.obj_setup_splitter.Name = "obj_setup_splitter";
			this.obj_setup_splitter.Size = new System.Drawing.Size(200, 5);
			this.obj_setup_splitter.TabIndex = 10;
			this.obj_setup_splitter.TabStop = false;
			// 
			// obj_setup_panel
			// 
			this.obj_setup_panel.Controls.AddRange(new System.Windows.Forms.Control[] {
																						  this.obj_options_grid,
																						  this.setup_toolbar});
			this.obj_setup_panel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.obj_setup_panel.DockPadding.All = 4;
			this.obj_setup_panel.Location = new System.Drawing.Point(0, 119);
			this.obj_setup_panel.Name = "obj_setup_panel";
			this.obj_setup_panel.Size = new System.Drawing.Size(200, 376);
			this.obj_setup_panel.TabIndex = 9;
			// 
			// obj_options_grid
			// 
			this.obj_options_grid.CommandsVisibleIfAvailable = true;
			this.obj_options_grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.obj_options_grid.LargeButtons = false;
			this.obj_options_grid.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.obj_options_grid.Location = new System.Drawing.Point(4, 38);
			this.obj_options_grid.Name = "obj_options_grid";
			this.obj_options_grid.Size = new System.Drawing.Size(192, 334);
			this.obj_options_grid.TabIndex = 1;
			this.obj_options_grid.Text = "propertyGrid1";
			this.obj_options_grid.ToolbarVisible = false;
			this.obj_options_grid.ViewBackColor = System.Drawing.SystemColors.Window;
			this.obj_options_grid.ViewForeColor = System.Drawing.SystemColors.WindowText;
			// 
			// setup_toolbar
			// 
			this.setup_toolbar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.setup_toolbar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							 this.occl_mode,
																							 this.vertex_mode,
																							 this.texture_mode,
																							 this.sep2,
																							 this.save_preset,
																							 this.load_preset});
			this.setup_toolbar.Divider = false;
			this.setup_toolbar.DropDownArrows = true;
			this.setup_toolbar.Enabled = false;
			this.setup_toolbar.ImageList = this.toolbar_images;
			this.setup_toolbar.Location = new System.Drawing.Point(4, 4);
			this.setup_toolbar.Name = "setup_toolbar";
			this.setup_toolbar.ShowToolTips = true;
			this.setup_toolbar.Size = new System.Drawing.Size(192, 34);
			this.setup_toolbar.TabIndex = 0;
			this.setup_toolbar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.setup_toolbar_ButtonClick);
			// 
			// occl_mode
			// 
			this.occl_mode.ImageIndex = 10;
			this.occl_mode.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.occl_mode.ToolTipText = "No Ambient Occlusion";
			// 
			// vertex_mode
			// 
			this.vertex_mode.ImageIndex = 11;
			this.vertex_mode.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.vertex_mode.ToolTipText = "Vertex Ambient Occlusion Mode";
			// 
			// texture_mode
			// 
			this.texture_mode.ImageIndex = 12;
			this.texture_mode.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.texture_mode.ToolTipText = "Texture Ambient Occlusion Mode";
			// 
			// sep2
			// 
			this.sep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// save_preset
			// 
			this.save_preset.ImageIndex = 13;
			this.save_preset.ToolTipText = "Save Preset...";
			// 
			// load_preset
			// 
			this.load_preset.ImageIndex = 14;
			this.load_preset.ToolTipText = "Load Preset...";
			// 
			// tool_bar
			// 
			this.tool_bar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.tool_bar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						this.open_button,
																						this.save_button,
																						this.sep3,
																						this.view3d_button,
																						this.view2d_button,
																						this.sep4,
																						this.wire_button,
																						this.solid_wire_button,
																						this.solid_button,
																						this.ao_button,
																						this.sep5,
																						this.generate_button,
																						this.generate_sel_button});
			this.tool_bar.ButtonSize = new System.Drawing.Size(31, 30);
			this.tool_bar.DropDownArrows = true;
			this.tool_bar.ImageList = this.toolbar_images;
			this.tool_bar.Location = new System.Drawing.Point(0, 0);
			this.tool_bar.Name = "tool_bar";
			this.tool_bar.ShowToolTips = true;
			this.tool_bar.Size = new System.Drawing.Size(792, 36);
			this.tool_bar.TabIndex = 0;
			this.tool_bar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.tool_bar_ButtonClick);
			// 
			// open_button
			// 
			this.open_button.ImageIndex = 0;
			this.open_button.ToolTipText = "Open Geometry...";
			// 
			// save_button
			// 
			this.save_button.Enabled = false;
			this.save_button.ImageIndex = 1;
			this.save_button.ToolTipText = "Save Results...";
			// 
			// sep3
			// 
			this.sep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// view3d_button
			// 
			this.view3d_button.ImageIndex = 2;
			this.view3d_button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.view3d_button.ToolTipText = "3D View Mode";
			// 
			// view2d_button
			// 
			this.view2d_button.ImageIndex = 3;
			this.view2d_button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.view2d_button.ToolTipText = "Texture View Mode";
			// 
			// sep4
			// 
			this.sep4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// wire_button
			// 
			this.wire_button.ImageIndex = 4;
			this.wire_button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.wire_button.ToolTipText = "Wireframe";
			// 
			// solid_wire_button
			// 
			this.solid_wire_button.ImageIndex = 5;
			this.solid_wire_button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.solid_wire_button.ToolTipText = "Solid Geometry With Wire Edges";
			// 
			// solid_button
			// 
			this.solid_button.ImageIndex = 6;
			this.solid_button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.solid_button.ToolTipText = "Solid Geometry";
			// 
			// ao_button
			// 
			this.ao_button.ImageIndex = 7;
			this.ao_button.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			this.ao_button.ToolTipText = "Display Ambient Occlusion";
			// 
			// sep5
			// 
			this.sep5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// generate_button
			// 
			this.generate_button.Enabled = false;
			this.generate_button.ImageIndex = 8;
			this.generate_button.ToolTipText = "Calculate AO For All Objects";
			// 
			// generate_sel_button
			// 
			this.generate_sel_button.Enabled = false;
			this.generate_sel_button.ImageIndex = 9;
			this.generate_sel_button.ToolTipText = "Calculate AO For Selected Objects";
			// 
			// select_by_name_box
			// 
			this.select_by_name_box.Dock = System.Windows.Forms.DockStyle.Top;
			this.select_by_name_box.Location = new System.Drawing.Point(0, 0);
			this.select_by_name_box.Name = "select_by_name_box";
			this.select_by_name_box.Size = new System.Drawing.Size(200, 20);
			this.select_by_name_box.TabIndex = 14;
			this.select_by_name_box.Text = "";
			this.select_by_name_box.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.select_by_name_box_KeyPress);
			// 
			// obj_list
			// 
			this.obj_list.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.objects_column});
			this.obj_list.Dock = System.Windows.Forms.DockStyle.Fill;
			this.obj_list.FullRowSelect = true;
			this.obj_list.HideSelection = false;
			this.obj_list.Location = new System.Drawing.Point(0, 20);
			this.obj_list.Name = "obj_list";
			this.obj_list.Size = new System.Drawing.Size(200, 94);
			this.obj_list.SmallImageList = this.objlist_icons;
			this.obj_list.TabIndex = 16;
			this.obj_list.View = System.Windows.Forms.View.Details;
			this.obj_list.SelectedIndexChanged += new System.EventHandler(this.obj_list_SelectedIndexChanged);
			// 
			// objects_column
			// 
			this.objects_column.Text = "Objects";
			this.objects_column.Width = 170;
			this.init_view3d();
			// 
			// main_window
			// 
			this.AllowDrop = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(792, 553);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tool_config,
																		  this.status_bar,
																		  this.tool_bar});
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.main_menu;
			this.MinimumSize = new System.Drawing.Size(560, 512);
			this.Name = "main_window";
			this.Text = "faogen";
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.main_window_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.main_window_DragEnter);
			this.tool_config.ResumeLayout(false);
			this.obj_setup_panel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) 
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// The flag only chooses the status text; menu_file_save_Click checks registration
			// again on each save.
			bool registered = (generator.check_registration() != 0);
			Application.Run(new main_window(registered, args));
		}

		#region File opening/saving

		/// <summary>
		/// Writes the options of every listed object to "&lt;scene file&gt;.faogen" as XML; an
		/// empty list writes nothing. The extra types passed to XmlSerializer let it write the
		/// derived option classes held in the ArrayList.
		/// </summary>
		private void save_scene_options()
		{
			if( obj_list.Items.Count != 0 )
			{
				ArrayList options_setup = new ArrayList();
				foreach( ListViewItem it in obj_list.Items )
				{
					options_setup.Add(it.Tag);
				}
				
				string scene_opts = scene_filename + ".faogen";
				try
				{
					// Clears the Hidden attribute first, because opening an existing hidden file
					// with FileMode.Create fails with an access error. A missing file throws here
					// and is ignored.
					FileAttributes opts_attr = File.GetAttributes(scene_opts);
					if((opts_attr & FileAttributes.Hidden) == FileAttributes.Hidden)
					{
						File.SetAttributes(scene_opts, opts_attr & (~FileAttributes.Hidden));
					}
				}
				catch
				{
				}

				try
				{
					using(FileStream file = new FileStream(scene_opts, FileMode.Create))
					{
						XmlSerializer serializer = new XmlSerializer(typeof(ArrayList), new Type[]
							{typeof(obj_info_provider), typeof(obj_vert_only_provider), typeof(obj_tex_provider)});
						serializer.Serialize(file, options_setup);
					}

					// Hides the file again after writing it; any failure while writing or setting
					// attributes is silently ignored.
					FileAttributes opts_attr = File.GetAttributes(scene_opts);
					if ((opts_attr & FileAttributes.Hidden) != FileAttributes.Hidden)
					{
						File.SetAttributes(scene_opts, opts_attr | FileAttributes.Hidden);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Rebuilds the item's Tag from a loaded options object. The object info (name, counts,
		/// texcoords) is copied from the item's current Tag, and only the generation options come
		/// from opt. The exact-type checks are needed because every option class passes as
		/// obj_info_provider.
		/// </summary>
		private void apply_object_options(ListViewItem item, obj_info_provider opt)
		{
			obj_info_provider old_opt = (obj_info_provider)item.Tag;
			if(opt.GetType() == typeof(obj_info_provider))
			{
				// Mode none keeps only the object info, since the base class carries no generation
				// options.
				item.ImageIndex = (int)generation_modes.none;
				obj_info_provider new_opt = new obj_info_provider();
				new_opt.copy_from(old_opt);
				item.Tag = new_opt;
			}
			else if(opt.GetType() == typeof(obj_vert_only_provider))
			{
				item.ImageIndex = (int)generation_modes.vertices;
				obj_vert_only_provider new_opt = new obj_vert_only_provider();
				new_opt.copy_from(old_opt);
				new_opt.copy_options( (obj_vert_only_provider)opt );
				item.Tag = new_opt;
			}
			else if(opt.GetType() == typeof(obj_tex_provider) && old_opt.has_texcoords)
			{
				item.ImageIndex = (int)generation_modes.textures;
				obj_tex_provider new_opt = new obj_tex_provider();
				new_opt.copy_from(old_opt);
				new_opt.copy_options( (obj_tex_provider)opt );
				item.Tag = new_opt;
			}
		} 

		/// <summary>
		/// Applies saved per-object options by matching object names; the first saved entry with a
		/// matching name wins. A missing or unreadable .faogen file is silently ignored. Every item
		/// in the list is checked, so after a merge, earlier objects whose names match also take
		/// options from the merged file.
		/// </summary>
		private void load_scene_options(string filename)
		{
			string scene_opts = filename + ".faogen";
			try
			{
				using(FileStream file = new FileStream(scene_opts, FileMode.Open, FileAccess.Read))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(ArrayList), new Type[]
						{typeof(obj_info_provider), typeof(obj_vert_only_provider), typeof(obj_tex_provider)});
					ArrayList ops_setup = (ArrayList)serializer.Deserialize(file);
					foreach( ListViewItem ob in obj_list.Items )
					{
						obj_info_provider opt = (obj_info_provider)ob.Tag;
						foreach( obj_info_provider load_opt in ops_setup )
						{
							if( opt.name == load_opt.name )
							{
								apply_object_options( ob, load_opt );
								break;
							}
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Appends list items for objects the generator has just added, assuming they take the
		/// indices following the current list count. For example, with 3 items listed and 2 new
		/// objects, indices 3 and 4 are queried. The same object_info instance is refilled on each
		/// call.
		/// </summary>
		private void rebuild_after_load(uint num_new_objects)
		{
			generator.object_info oi = new generator.object_info();
			uint num_existed = (uint)obj_list.Items.Count;
			for(uint i = num_existed; i < num_new_objects + num_existed; i++)
			{
				generator.get_object_info(i, oi); 
				obj_info_provider opt = new obj_info_provider();
				// The name arrives as a pointer to an ANSI string and is copied into a managed
				// string.
				opt.name = Marshal.PtrToStringAnsi(oi.name);
				opt.has_texcoords = oi.has_texcoords != 0;
				opt.num_vertices = oi.num_vertices;
				opt.num_faces = oi.num_faces;
				opt.num_tris = oi.num_triangles;
				opt.dimensions = new dimensions_provider(oi.size_x, oi.size_y, oi.size_z);

				ListViewItem it = new ListViewItem( opt.name );
				it.Tag = opt;
				obj_list.Items.Add(it);
				
				// A new item's ImageIndex is -1, which always differs from the chosen mode, so
				// set_object_type installs the matching provider type and copies the info into it.
				// Objects with texture coordinates default to texture mode, and the others to
				// vertex mode.
				set_object_type(it, opt.has_texcoords ? (int)generation_modes.textures : (int)generation_modes.vertices);
			}

			generate_button.Enabled = obj_list.Items.Count != 0;

			status_bar.Text = status_text;
		}

		/// <summary>
		/// Replaces the scene. The outgoing scene's options are saved first, while the list and
		/// scene_filename still describe it. Clearing the selection before the items keeps the
		/// selection-changed handling consistent. Saved options for the new file are applied only
		/// after its items exist.
		/// </summary>
		private void open_file(string filename)
		{
			Cursor = Cursors.WaitCursor;
			save_scene_options();
			obj_list.SelectedItems.Clear();
			obj_list.Items.Clear();
			// The generator's return value is used as the number of objects it added.
			rebuild_after_load( generator.open_geometry(filename) );
			results_availible = false;
			menu_file_save.Enabled = false;
			save_button.Enabled = false;
			set_scene_name(filename);
			load_scene_options(filename);
			Cursor = Cursors.Default;
			view3d_panel.Invalidate(false);
		}

		/// <summary>
		/// Adds objects to the current scene without changing the scene name, the save state or any
		/// existing results. Later saves of scene options go to the original scene's .faogen file.
		/// </summary>
		private void merge_file(string filename)
		{
			Cursor = Cursors.WaitCursor;
			rebuild_after_load( generator.merge_geometry(filename) );
			load_scene_options(filename);
			Cursor = Cursors.Default;
			view3d_panel.Invalidate(false);
		}

		private void menu_file_open_Click(object sender, System.EventArgs e)
		{
			// On Yes the save handler runs and the open continues, even if that save returned
			// without writing anything.
			if(results_availible && !results_saved)
			{
				DialogResult result = MessageBox.Show(this, "Save current results before opening new file?", "faogen",
													  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
													  MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					menu_file_save_Click(this, new EventArgs());
				}
				if(result == DialogResult.Cancel)
				{
					return;
				}
			}
			OpenFileDialog open_dialog = new OpenFileDialog();
			open_dialog.Filter = open_filter;	
			if(open_dialog.ShowDialog(this) == DialogResult.OK)
			{
				open_file(open_dialog.FileName);
			}
		}

		private void menu_file_merge_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog merge_dialog = new OpenFileDialog();
			merge_dialog.Title = "Merge Into Scene";
			merge_dialog.Filter = open_filter;
			// Several files can be chosen; each one is merged and has its options applied in turn.
			merge_dialog.Multiselect = true;
			if(merge_dialog.ShowDialog(this) == DialogResult.OK)
			{
				foreach(string file in merge_dialog.FileNames)
				{
					merge_file(file);
				}
			}
		}

		#endregion

		/// <summary>
		/// Switches an item's generation mode by replacing its Tag with a fresh provider of the
		/// matching type and copying only the object info from the old one. Options from the old
		/// mode are therefore reset to the new type's defaults. Calling it with the current mode
		/// does nothing, so existing options survive. Any type other than none or vertices becomes
		/// a texture provider.
		/// </summary>
		private void set_object_type(ListViewItem item, int type)
		{
			obj_info_provider old_opt = (obj_info_provider)item.Tag;
			int old_type = item.ImageIndex;
			if(type != old_type)
			{
				item.ImageIndex = type;
				if(type == (int)generation_modes.none)
				{
					item.Tag = new obj_info_provider();
				}
				else if(type == (int)generation_modes.vertices)
				{
					item.Tag = new obj_vert_only_provider();
				}
				else
				{
					item.Tag = new obj_tex_provider();
				}
				((obj_info_provider)item.Tag).copy_from(old_opt);
			}
		}

		private string get_directory(string filename)
		{
			// Keeps the trailing backslash: "C:\out\scene.x" gives "C:\out\". A name without a
			// backslash gives an empty string, because -1 + 1 is 0.
			return filename.Substring(0, filename.LastIndexOf('\\') + 1);
		}

		private void menu_file_save_Click(object sender, System.EventArgs e)
		{
			// Saving is refused until the generator reports a registration. The user is offered
			// the registration dialog, and the method returns whatever the dialog does.
			if(generator.check_registration() == 0)
			{
				if(MessageBox.Show(this, "Saving is only available in registered version.\n" +
					"Whould you like to enter registration code now?", "faogen",
					MessageBoxButtons.YesNo, MessageBoxIcon.Question,
					MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					register reg = new register();
					reg.ShowDialog(this);
				}
				return;
			}

			SaveFileDialog save_dialog = new SaveFileDialog();
			save_dialog.Filter = save_filter;
			// Dialog filter indices are 1-based while format indices are 0-based, hence the +1
			// here and the -1 after the dialog closes.
			save_dialog.FilterIndex = (int)settings_.save_format_ + 1;

			if(save_dialog.ShowDialog(this) == DialogResult.OK)
			{
				Cursor = Cursors.WaitCursor;
				settings_.save_format_ = (uint)save_dialog.FilterIndex - 1;
				string directory = get_directory(save_dialog.FileName);
				generator.save_textures_start();
				// Asks the generator for texture names until it returns an empty string. Each
				// texture goes into the chosen file's directory with the image extension from
				// settings; for example, directory "C:\out\" and name "hull" give "C:\out\hull"
				// plus that extension.
				while(true)
				{
					string tex_name = generator.get_next_texture_name_marshal();
					if(tex_name == "")
						break;
					string tex_filename = directory + tex_name + settings_.get_image_ext();
					if(settings_.AskOverwrite && System.IO.File.Exists(tex_filename))
					{
						if(MessageBox.Show(this, "File " + tex_filename + " already exists.\n" + "Overwrite?", "Overwrite?",
							MessageBoxButtons.YesNo) == DialogResult.No)
						{
							// Declining the overwrite skips the save_next_texture call for this
							// name and moves on to ask for the next name.
							continue;
						}
					}
					generator.save_next_texture(tex_filename);
				}
				// Vertex data goes to the chosen file itself, in the format picked in the dialog.
				generator.save_vertex_data(save_dialog.FileName, settings_.save_format_);
				results_saved = true;
				Cursor = Cursors.Default;
			}
		}

		private void menu_file_exit_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		#region Edit

		private void menu_edit_sel_none_Click(object sender, System.EventArgs e)
		{
			// Each selection change here fires obj_list_SelectedIndexChanged, which updates the
			// grid, the toolbar and the generator's selection.
			obj_list.SelectedItems.Clear();
		}

		private void menu_edit_sel_all_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem it in obj_list.Items)
			{
				it.Selected = true;
			}
		}

		private void menu_edit_sel_inv_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem it in obj_list.Items)
			{
				it.Selected = !it.Selected;
			}
		}

		/// <summary>
		/// On Enter, the selection is replaced by the items whose names match the typed wildcard
		/// pattern, the box is cleared, and e.Handled stops further processing of the key.
		/// </summary>
		private void select_by_name_box_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				foreach(ListViewItem it in obj_list.Items)
				{
					it.Selected = utils.wildcard.match(select_by_name_box.Text, it.Text);
				}
				select_by_name_box.Text = "";
				e.Handled = true;
			}
		}
		
		private void menu_edit_del_Click(object sender, System.EventArgs e)
		{
			// The generator deletes its own selection, which obj_list_SelectedIndexChanged set
			// from these same list items; the matching items are then removed so list positions
			// keep lining up with generator indices.
			generator.delete_selection();
			foreach(ListViewItem item in obj_list.SelectedItems)
			{
				obj_list.Items.Remove(item);
			}
		}

		private void menu_edit_options_Click(object sender, System.EventArgs e)
		{
			options opt_dialog = new options();
			// The dialog edits a clone, so Cancel leaves settings_ untouched; on OK the edited
			// copy replaces settings_ and is pushed to the generator.
			opt_dialog.grid.SelectedObject = settings_.clone();
			if(opt_dialog.ShowDialog(this) == DialogResult.OK)
			{
				settings_ = (settings)opt_dialog.grid.SelectedObject;
				int up_axis = ( settings_.UpAxis == settings.up_axis.Z ) ? 0 : 1;
				generator.set_settings(settings_.background_color_, settings_.edges_color_, settings_.solid_color_, settings_.bbox_color_, up_axis, settings_.FOV,
									   settings_.AntiAliasLines ? 1 : 0, settings_.MipMaps ? 1 : 0,
									   (int)settings_.ImageSaveFormat);
				view3d_panel.Invalidate(false);
			}
		}
		#endregion

		#region View

		private void menu_view_3d_Click(object sender, System.EventArgs e)
		{
			apply_view_mode(settings.view_mode.view3d);
		}

		private void menu_view_2d_Click(object sender, System.EventArgs e)
		{
			apply_view_mode(settings.view_mode.view2d);
		}

		private void menu_view_wire_Click(object sender, System.EventArgs e)
		{
			apply_render_mode(settings.render_mode.wire);
		}

		private void menu_view_solid_wire_Click(object sender, System.EventArgs e)
		{
			apply_render_mode(settings.render_mode.solid_wire);
		}

		private void menu_view_solid_Click(object sender, System.EventArgs e)
		{
			apply_render_mode(settings.render_mode.solid);
		}

		private void menu_view_ao_Click(object sender, System.EventArgs e)
		{
			apply_render_mode(settings.render_mode.ao);
		}

		private void menu_view_filter_Click(object sender, System.EventArgs e)
		{
			// Toggles the setting and keeps the menu check and the generator in step, then
			// repaints.
			settings_.smooth_textures_ = !settings_.smooth_textures_;
			menu_view_filter.Checked = settings_.smooth_textures_;
			generator.set_smooth_tex(settings_.smooth_textures_ ? 1 : 0);
			view3d_panel.Invalidate(false);
		}

		private void menu_view_backface_Click(object sender, System.EventArgs e)
		{
			// Same toggle pattern as texture filtering, applied to backface culling.
			settings_.backface_culling_ = !settings_.backface_culling_;
			menu_view_backface.Checked = settings_.backface_culling_;
			generator.set_backface_culling(settings_.backface_culling_ ? 1 : 0);
			view3d_panel.Invalidate(false);
		}

		#endregion

		#region Help

		private void menu_help_manual_Click(object sender, System.EventArgs e)
		{
			// Looks up the install path stored under the current user's registry key and opens the
			// help file found there. If the key or the value is missing, nothing happens.
			RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\DalleRia\Faogen");
			if(key != null)
			{
				string path = (string)key.GetValue("install_path");
				if(path != null)
				{
					about.open_url(Path.Combine(path, "faogen.chm"));
				}
				key.Close();
			}
		}

		private void menu_help_about_Click(object sender, System.EventArgs e)
		{
			about about_dialog = new about();
			about_dialog.ShowDialog(this);
		}

		private void menu_help_reg_Click(object sender, System.EventArgs e)
		{
			register reg_dialog = new register();
			reg_dialog.ShowDialog(this);
		}

		#endregion

		#region Toolbar

		/// <summary>
		/// The toolbar buttons reuse the menu handlers and the mode helpers; the two generate
		/// buttons run the full generation loop.
		/// </summary>
		private void tool_bar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == open_button)
			{
				menu_file_open_Click(sender, e);
			}
			else if(e.Button == save_button)
			{
				menu_file_save_Click(sender, e);
			}
			else if(e.Button == view3d_button)
			{
				apply_view_mode(settings.view_mode.view3d);
			}
			else if(e.Button == view2d_button)
			{
				apply_view_mode(settings.view_mode.view2d);
			}
			else if(e.Button == wire_button)
			{
				apply_render_mode(settings.render_mode.wire);
			}
			else if(e.Button == solid_wire_button)
			{
				apply_render_mode(settings.render_mode.solid_wire);
			}
			else if(e.Button == solid_button)
			{
				apply_render_mode(settings.render_mode.solid);
			}
			else if(e.Button == ao_button)
			{
				apply_render_mode(settings.render_mode.ao);
			}
			else if(e.Button == generate_button)
			{
				// Only objects with a mode other than none are counted, since only those call
				// start_object on the progress dialog.
				int num_objs = 0;
				foreach(ListViewItem it in obj_list.Items)
				{
					if(it.ImageIndex != (int)generation_modes.none)
					{
						num_objs++;
					}
				}
				// Disables the scene-changing controls first, because the generation loop pumps
				// messages with DoEvents while it runs.
				start_generation();
				bool aborted = false;
				progress dlg = new progress(num_objs);
				dlg.Owner = this;
				dlg.Show();
				// Lets the progress dialog paint before the first blocking generator call.
				Application.DoEvents();
				foreach(ListViewItem it in obj_list.Items)
				{
					if(!generate_object(it, dlg))
					{
						aborted = true;
						break;
					}
				}
				stop_generation();
				// On abort the dialog was already closed by the user or by generate_object, and
				// results stay unavailable, since start_generation cleared them. On success the
				// save commands are enabled and the view switches to the AO render mode to show
				// the results.
				if(!aborted)
				{
					dlg.Close();
					results_availible = true;
					menu_file_save.Enabled = true;
					save_button.Enabled = true;
					results_saved = false;
					apply_render_mode(settings.render_mode.ao);
					status_bar.Text = "Ambient occlusion generated";
				}
			}
			else if(e.Button == generate_sel_button)
			{
				// Same flow as the full run, restricted to the selected items.
				int num_objs = 0;
				foreach(ListViewItem it in obj_list.SelectedItems)
				{
					if(it.ImageIndex != (int)generation_modes.none)
					{
						num_objs++;
					}
				}
				start_generation();
				bool aborted = false;
				progress dlg = new progress(num_objs);
				dlg.Owner = this;
				dlg.Show();
				Application.DoEvents();
				foreach(ListViewItem it in obj_list.SelectedItems)
				{
					if(!generate_object(it, dlg))
					{
						aborted = true;
						break;
					}
				}
				stop_generation();
				if(!aborted)
				{
					dlg.Close();
					results_availible = true;
					menu_file_save.Enabled = true;
					save_button.Enabled = true;
					results_saved = false;
					apply_render_mode(settings.render_mode.ao);
					status_bar.Text = "Ambient occlusion generated";
				}
			}
		}
		
		/// <summary>
		/// Runs generation for one object and returns false to abort the whole run. That happens
		/// when the progress dialog is gone (dlg.Created false, usually after the user closes it)
		/// or when the generator refuses to start. The list position is used as the generator
		/// object index.
		/// </summary>
		private bool generate_object(ListViewItem iobj, progress dlg)
		{
			if(!dlg.Created)
			{
				return false;
			}
			int obj_idx = obj_list.Items.IndexOf(iobj);
			if(iobj.ImageIndex == (int)generation_modes.none) // nothing
			{
				generator.aogen_no_ao((uint)obj_idx);
			}
			else if(iobj.ImageIndex == (int)generation_modes.vertices) // vertex mode
			{
				obj_vert_only_provider opt = (obj_vert_only_provider)iobj.Tag;
				dlg.start_object(iobj.Text, opt.Iterations);
				if(generator.aogen_vert_start((uint)obj_idx, opt.depth_size, opt.depth_offset, opt.overbright,
											  opt.icosa_segs, opt.use_step ? 1 : 0, opt.hemisphere ? 1 : 0) == 0)
				{
					// A failed start closes the dialog, so the caller's loop stops and the success
					// branch is skipped.
					dlg.Close();
					generator.aogen_vert_cancel();
					return false;
				}
				// Iterations run in batches of 25 with DoEvents after each one, and the progress
				// bar advances once per full batch. For example, Iterations = 60 gives 2 batches
				// (progress +25 twice) and then 10 leftover iterations that are not reported to
				// the dialog.
				uint num_sets = opt.Iterations / 25;
				for(uint ip = 0; ip < num_sets; ip++)
				{
					for(uint ni = 0; ni < 25; ni++)
					{
						generator.aogen_vert_iteration();
						System.Windows.Forms.Application.DoEvents();
						if(!dlg.Created)
						{
							generator.aogen_vert_cancel();
							return false;
						}
					}
					dlg.step_iterations(25);
				}
				for(uint ip = 0; ip < opt.Iterations % 25; ip++)
				{
					generator.aogen_vert_iteration();
					System.Windows.Forms.Application.DoEvents();
					if(!dlg.Created)
					{
						generator.aogen_vert_cancel();
						return false;
					}
				}
				generator.aogen_vert_end();
			}
			else if(iobj.ImageIndex == (int)generation_modes.textures) // texture modes
			{
				obj_tex_provider opt = (obj_tex_provider)iobj.Tag;
				dlg.start_object(iobj.Text, opt.Iterations);
				if(generator.aogen_tex_start((uint)obj_idx, opt.depth_size, opt.depth_offset, opt.overbright, opt.icosa_segs, opt.use_step ? 1 : 0, opt.hemisphere ? 1 : 0, opt.tex_size.Width, opt.tex_size.Height) == 0)
				{
					dlg.Close();
					generator.aogen_tex_cancel();
					return false;
				}
				uint num_sets = opt.Iterations / 25;
				for(uint ip = 0; ip < num_sets; ip++)
				{
					for(uint ni = 0; ni < 25; ni++)
					{
						generator.aogen_tex_iteration();
						System.Windows.Forms.Application.DoEvents();
						if(!dlg.Created)
						{
							generator.aogen_tex_cancel();
							return false;
						}
					}
					dlg.step_iterations(25);
				}
				for(uint ip = 0; ip < opt.Iterations % 25; ip++)
				{
					generator.aogen_tex_iteration();
					System.Windows.Forms.Application.DoEvents();
					if(!dlg.Created)
					{
						generator.aogen_tex_cancel();
						return false;
					}
				}
				// After the iterations, the flood step runs in aogen_tex_end without pumping
				// messages. The dialog is told first and given one DoEvents to repaint, and it can
				// still be closed at that point to cancel.
				Cursor = Cursors.WaitCursor;
				dlg.start_flood();
				System.Windows.Forms.Application.DoEvents();
				if(!dlg.Created)
				{
					generator.aogen_tex_cancel();
					Cursor = Cursors.Default;
					return false;
				}
				generator.aogen_tex_end(opt.edge_flood);
				Cursor = Cursors.Default;
			}
			// Repaints after each object only when AO is being displayed, so results appear object
			// by object.
			if(settings_.render_mode_ == settings.render_mode.ao)
			{
				view3d_panel.Invalidate(false);
			}
			return true;
		}

		private void start_generation()
		{
			status_bar.Text = "Generating Ambient Occlusion...";
			generate_button.Enabled = false;
			generate_sel_button.Enabled = false;
			obj_setup_panel.Enabled = false;
			open_button.Enabled = false;
			menu_file_open.Enabled = false;
			menu_file_merge.Enabled = false;
			menu_file_exit.Enabled = false;
			menu_edit_del.Enabled = false;
			save_button.Enabled = false;
			// Results are marked unavailable for the whole run; only a run that finishes without
			// abort sets them again.
			results_availible = false;
		}
		
		/// <summary>
		/// The save button is left off here; only the success path in tool_bar_ButtonClick
		/// re-enables it.
		/// </summary>
		private void stop_generation()
		{
			status_bar.Text = status_text;
			generate_button.Enabled = true;
			generate_sel_button.Enabled = obj_list.SelectedItems.Count != 0;
			obj_setup_panel.Enabled = true;
			open_button.Enabled = true;
			menu_file_open.Enabled = true;
			menu_file_merge.Enabled = true;
			menu_file_exit.Enabled = true;
			menu_edit_del.Enabled = true;
		}
		#endregion

		/// <summary>
		/// Sets the chosen mode on every selected item and refreshes the mode buttons. The grid is
		/// then given the new Tag objects, because set_object_type may have replaced them and the
		/// grid would still hold the old ones.
		/// </summary>
		private void apply_generation_mode(int mode)
		{
			occl_mode.Pushed = mode == (int)generation_modes.none;
			vertex_mode.Pushed = mode == (int)generation_modes.vertices;
			texture_mode.Pushed = mode == (int)generation_modes.textures;
			foreach(ListViewItem item in obj_list.SelectedItems)
			{
				set_object_type(item, mode);
			}
			{
				object[] new_selection = new object[obj_list.SelectedItems.Count];
				for(int i = 0; i < obj_list.SelectedItems.Count; i++)
				{
					new_selection[i] = obj_list.SelectedItems[i].Tag;
				}
				obj_options_grid.SelectedObjects = new_selection;
			}
		}

		private void setup_toolbar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button == occl_mode)
			{
				apply_generation_mode((int)generation_modes.none);
			}
			else if(e.Button == vertex_mode)
			{
				apply_generation_mode((int)generation_modes.vertices);
			}
			else if(e.Button == texture_mode)
			{
				apply_generation_mode((int)generation_modes.textures);
			}
			else if(e.Button == save_preset)
			{
				SaveFileDialog save_dialog = new SaveFileDialog();
				save_dialog.Filter = "Faogen object options files (*.fao)|*.fao";
				save_dialog.Title = "Save object options";
				if(save_dialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						using(FileStream file = new FileStream(save_dialog.FileName, FileMode.Create))
						{
							// The preset holds the single selected object's options object,
							// written with a serializer built for obj_info_provider.
							XmlSerializer serializer = new XmlSerializer(typeof(obj_info_provider));
							serializer.Serialize(file, obj_list.SelectedItems[0].Tag);
						}
					}
					catch(Exception ex)
					{
						MessageBox.Show(this, ex.Message, "faogen", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			else if(e.Button == load_preset)
			{
				OpenFileDialog open_dialog = new OpenFileDialog();
				open_dialog.Title = "Load object options";
				open_dialog.Filter = "Faogen object options files (*.fao)|*.fao";
				if(open_dialog.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						using(FileStream file = new FileStream(open_dialog.FileName, FileMode.Open, FileAccess.Read))
						{
							XmlSerializer serializer = new XmlSerializer(typeof(obj_info_provider));
							// The loaded options go to every selected item through
							// apply_object_options. That keeps each item's own object info and
							// skips texture options for objects without texture coordinates.
							// Errors are ignored.
							obj_info_provider opt = (obj_info_provider)serializer.Deserialize(file);
							foreach(ListViewItem it in obj_list.SelectedItems)
							{
								apply_object_options(it, opt);
							}
						}
					}
					catch
					{
					}
					{
						// Runs whether or not loading succeeded, so the grid always shows the
						// current Tags of the selection.
						object[] new_selection = new object[obj_list.SelectedItems.Count];
						for(int i = 0; i < obj_list.SelectedItems.Count; i++)
						{
							new_selection[i] = obj_list.SelectedItems[i].Tag;
						}
						obj_options_grid.SelectedObjects = new_selection;
					}
				}
			}
		}

		private void main_window_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only file drops are accepted, shown as a copy; anything else is refused.
			if(e.Data.GetDataPresent(DataFormats.FileDrop))
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void main_window_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Only the first dropped file is opened, after the same save prompt as File > Open.
			string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
			if(results_availible && !results_saved)
			{
				DialogResult result = MessageBox.Show(this, "Save current results before opening new file?", "faogen",
													  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
													  MessageBoxDefaultButton.Button1);
				if(result == DialogResult.Yes)
				{
					menu_file_save_Click(this, new EventArgs());
				}
				if(result == DialogResult.Cancel)
				{
					return;
				}
			}
			open_file(files[0]);
		}
	}
}
