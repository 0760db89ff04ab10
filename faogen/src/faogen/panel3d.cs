namespace faogen
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    
    public class panel3d : Control
    {
        public delegate void mouse_click_delegate(int x,int y);
        /// <summary>
        /// Adding or removing handlers changes the same delegate that the constructor sets, so it
        /// is the one invoked on a click.
        /// </summary>
        event mouse_click_delegate mouse_click
        {
            add
            {
                click_handler += value;
            }
            remove
            {
                click_handler -= value;
            }
        }
        
        mouse_click_delegate click_handler;
        
        /// <summary>
        /// Holds the buttons currently held over this control, as accumulated from presses and
        /// cleared on releases.
        /// </summary>
        MouseButtons pressed_buttons;
        
        /// <summary>
        /// Position of the latest press, compared on release to tell a click from a drag.
        /// </summary>
        int press_x;
        int press_y;
        
        public panel3d(mouse_click_delegate mouse_click_handler)
        {
            click_handler = mouse_click_handler;
            
            // AllPaintingInWmPaint with UserPaint leaves all painting to OnPaint, where generator
            // draws.
            SetStyle
            (
                ControlStyles.UserPaint | 
                ControlStyles.AllPaintingInWmPaint, 
                true);
            
            // Reading Handle makes the window exist before generator binds its view to it; a zero
            // result means the view could not be created.
            if (generator.create_view(Handle) == 0)
            {
                MessageBox.Show("Failed to create OpenGL view", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                throw new SystemException("Failed to create OpenGL view");
            }
        }
        /// <summary>
        /// Releases the generator view only on explicit disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                generator.destroy_view();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Left empty so nothing paints over the area the generator draws.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            generator.draw();
        }
        protected override void OnResize(EventArgs e)
        {
            generator.resize_view((uint)Size.Width, (uint)Size.Height);
            // Requests a repaint so the view is redrawn at the new size.
            Invalidate(false);
            
            base.OnResize(e);
        }
        
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.None)
            {
                // Adds the new button to any already held, so chords are reported together.
                pressed_buttons |= e.Button;
                
                uint buttons = 0;
                
                // Packs held buttons as bits 1, 2 and 4; for example Left with Right gives 5.
                if ((pressed_buttons & MouseButtons.Left) != 0) buttons |= 1;
                if ((pressed_buttons & MouseButtons.Middle) != 0) buttons |= 2;
                if ((pressed_buttons & MouseButtons.Right) != 0) buttons |= 4;
                
                generator.mouse_down((uint)e.X, (uint)e.Y, buttons);
                
                press_x = e.X;
                press_y = e.Y;
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Moves with no button held are not passed on.
            if (pressed_buttons != MouseButtons.None)
            {
                uint buttons = 0;
                
                if ((pressed_buttons & MouseButtons.Left) != 0) buttons |= 1;
                if ((pressed_buttons & MouseButtons.Middle) != 0) buttons |= 2;
                if ((pressed_buttons & MouseButtons.Right) != 0) buttons |= 4;
                
                generator.mouse_move((uint)e.X, (uint)e.Y, buttons);
                Invalidate(false);
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Counts as a click only if Left was the sole button held and the pointer is exactly
            // where it was pressed.
            if ((pressed_buttons == MouseButtons.Left) && (e.X == press_x) && (e.Y == press_y))
            {
                click_handler(e.X,e.Y);
            }
            // Cleared after the click check, which needs the state before release.
            pressed_buttons &= ~e.Button;
            base.OnMouseUp(e);
        }
    }
}
