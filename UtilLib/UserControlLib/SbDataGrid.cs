/*
 * A DataGrid subclass that shows a cell's text as a tooltip when the mouse moves onto that cell. A
 * press on a cell is moved to the grid's left side, and a left press is replayed when the current
 * cell changes without the left button held. It also offers helpers that return the bound DataRow
 * at the current position and scroll the grid. hitRow and hitCol remember the last hovered cell
 * and are shared by the constructor and the mouse-move handler.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace UserControlLib
{
	public class SbDataGrid:DataGrid
	{
		#region Private instance fields
		/// <summary>
		/// Distance in pixels from the grid's left edge, and below a row's top, where the rewritten
		/// and synthetic presses are placed.
		/// </summary>
		private const int OFFSET = 5;
		#endregion

		public SbDataGrid()
		{
			// -1 matches no real cell, so the first hover over any cell, including (0,0), sets the
			// tooltip.
			hitRow = -1;
			hitCol = -1;

			components = new Container();
			toolTip1 = new ToolTip(components);
			toolTip1.InitialDelay = 1000;

			MouseMove += new MouseEventHandler(this.HandleMouseMove);

		}

		/// <summary>
		/// This event handler takes care of the situation in which
		/// the DataGrid is resized after the data 
		/// </summary>
		private void ShowScrollBars(object sender, EventArgs e)
		{
			// The scrollbar is placed only while it is hidden: BORDERWIDTH in from the right edge
			// and below the CAPTIONHEIGHT caption. For example, in a 300x200 client area with a
			// 17-pixel-wide bar it goes at (281, 21) with height 200 - 21 - 2 = 177.
			if(!this.VertScrollBar.Visible)
			{
				int w = this.VertScrollBar.Width;
				this.VertScrollBar.Location = new Point(
					this.ClientRectangle.Width - w - BORDERWIDTH,
					this.CAPTIONHEIGHT);
				this.VertScrollBar.Size = new Size(
					w,
					this.ClientRectangle.Height -
					this.CAPTIONHEIGHT - BORDERWIDTH);
				this.VertScrollBar.Show();

			}
		}


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		//=======================================================================
		protected override void OnMouseDown( MouseEventArgs e )
		{
			DataGrid.HitTestInfo hti = this.HitTest( e.X, e.Y );
			// Only cell hits are rewritten: x becomes OFFSET while the button, click count, y and
			// delta are kept, and the return keeps the original event from reaching the base.
			if( hti.Type == DataGrid.HitTestType.Cell ) 
			{
				MouseEventArgs ma = new MouseEventArgs( e.Button, e.Clicks, OFFSET, e.Y, e.Delta );               
				base.OnMouseDown( ma );               
				return;
			}
			base.OnMouseDown( e );
		}

		//=======================================================================
		protected override void OnCurrentCellChanged( EventArgs e )
		{
			base.OnCurrentCellChanged( e );          
			// This applies when the current cell changed without the left button down. A left
			// press is replayed at OFFSET inside that cell's bounds so the grid handles the change
			// as if that row had been clicked.
			if (Control.MouseButtons != MouseButtons.Left)
			{ 
				Rectangle rect = this.GetCellBounds(this.CurrentCell); 
				MouseEventArgs ma = new MouseEventArgs( 
					System.Windows.Forms.MouseButtons.Left , 0 ,
					OFFSET,  rect.Y + OFFSET , 0 );
               
				// The press goes through the override above, so a cell hit at x = OFFSET goes to
				// the base with the same coordinates.
				OnMouseDown( ma );  
			}
		}

		//=======================================================================
		public DataRow GetDataRow()
		{
			// Returns null when no data source is set or the binding manager has no current
			// position (Position is -1 on an empty list). Otherwise the current item must be a
			// DataRowView, as it is for a DataTable or DataView source.
			if( this.DataSource == null ) {
				return null;
			}
			BindingManagerBase bmgr = this.BindingContext[ this.DataSource , this.DataMember ];
			if( bmgr == null || bmgr.Position < 0 ) {
				return null;
			}             
			DataRow dr = ((DataRowView)bmgr.Current ).Row;
			return dr;
		}

		#region Private and protected instance fields:
		private Container components;
		private int hitRow, hitCol;
		/// <summary>
		/// Caption height and border width in pixels that ShowScrollBars uses to place the vertical
		/// scrollbar.
		/// </summary>
		private int CAPTIONHEIGHT = 21;
		private int BORDERWIDTH = 2;
		private System.Windows.Forms.ToolTip toolTip1;
		#endregion

		#region Private and protected members and methods
		private void HandleMouseMove(object sender, MouseEventArgs e)
		{
			DataGrid.HitTestInfo info;
			info = this.HitTest(new Point(e.X,e.Y));
			if( info.Type == DataGrid.HitTestType.Cell) 
			{
				// The tooltip is reset only when the hovered cell differs from the last one, so
				// moving inside a cell does not restart its 1000 ms delay.
				if (info.Row != hitRow || info.Column != hitCol )
				{
					hitRow = info.Row;
					hitCol = info.Column;
					// Turning the tooltip off before setting the new text and back on afterwards
					// makes the new cell's text take effect; the text is the cell value's
					// ToString.
					if (toolTip1 != null && toolTip1.Active) 
						toolTip1.Active = false;
					//current truncated column has changed, set tooltip:
					toolTip1.SetToolTip( this, this[hitRow,hitCol].ToString() );
					toolTip1.Active = true;
				}
			}
		}
		#endregion

		public void ScrollToRow(int aRow) {
			if( this.DataSource == null ) {
				return;
			}
			// Passes a LargeIncrement event with aRow as the new value to the grid's vertical
			// scroll handler, which takes that value as the target position. Nothing happens when
			// no data source is bound.
			GridVScrolled(this, new System.Windows.Forms.ScrollEventArgs(ScrollEventType.LargeIncrement, aRow));  
		}

	}//end of class			
}//end of namespace
