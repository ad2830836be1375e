/*
 * Base form that connects its controls' events to overridable hooks and offers grid helpers. On
 * the first load, Wire walks the control tree, so button clicks, committed grid values and
 * selection changes call the matching virtual and then OnUpdateUI. SetControl raises a shared flag
 * that silences value-change hooks while code fills a control, and RunOperation writes into
 * PropertyBag before it notifies OnSetPath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TELTATRO.CoreKit;

namespace TELTATRO.AppKit
{
	// The base of every dialog: wires its controls' events to the virtuals below.
	public class Dialog : Form
	{
		/// <summary>
		/// Keyed as "controlName.property", for example "mList.delimiter"; GetControlString reads
		/// it back.
		/// </summary>
		private Dictionary<string, object> mControlProperties = new Dictionary<string, object>();
		/// <summary>
		/// True while SetControl runs; the grid value handler checks it so that filling a control
		/// from code fires no OnValueChanged.
		/// </summary>
		private bool mSettingControl;

		public IPropertyBag PropertyBag { get; set; }
		public string HelpSystemCSHID { get; set; }
		public bool PreviewMode { get; set; }
		public bool Aborted { get; set; }
		protected bool HasInit { get; private set; }

		public Dialog RootDialog
		{
			get { return this; }
		}

		public DialogResult Run(IWin32Window owner)
		{
			return ShowDialog(owner);
		}

		public void CloseDialog(DialogResult result)
		{
			// Setting DialogResult on a modal form closes it, and ShowDialog returns this value.
			DialogResult = result;
		}

		public void MakeCancelButtonCloseButton()
		{
			((Control)CancelButton).Text = StringManager.Get(typeof(Dialog), 1, "Close");
		}

		public Editor FindCallerEditor()
		{
			return Application.Shared.PrimaryEditor;
		}

		/// <summary>
		/// The bag is updated before OnSetPath runs, so an override that reads the path sees the
		/// new value.
		/// </summary>
		public void RunOperation(PropertyPath path, object value, string name)
		{
			RootDialog.PropertyBag[path] = value;
			OnSetPath(path, value);
		}

		public object GetControl(Control c)
		{
			return GetControlCore(c);
		}

		public void SetControl(Control c, object val)
		{
			// The old flag is restored rather than cleared, so a nested SetControl leaves it set
			// until the outer call ends.
			bool settingControl = mSettingControl;
			mSettingControl = true;
			SetControlCore(c, val);
			mSettingControl = settingControl;
		}

		public virtual void InitLocalizedStrings()
		{
		}

		public virtual object GetControlCore(Control c)
		{
			return null;
		}

		public virtual void SetControlCore(Control c, object val)
		{
		}

		public virtual void OnFileSystemChangedOutside(FileSystemEventArgs e)
		{
		}

		protected virtual void OnDialogInit(EventArgs e)
		{
		}

		protected virtual void OnDialogVisible(EventArgs e)
		{
		}

		protected virtual void OnSetPath(PropertyPath path, object val)
		{
		}

		protected virtual bool OnControlClicked(Control c)
		{
			return false;
		}

		protected virtual void OnSelectedIndexChanged(Control c)
		{
		}

		protected virtual void OnUpdateUI(Control c)
		{
		}

		protected virtual void OnValueChanged(Control c)
		{
		}

		public void SetControlProperty(Control c, string name, object value)
		{
			mControlProperties[c.Name + "." + name] = value;
		}

		public void SetControlDelimiter(Control c, string delimiter)
		{
			SetControlProperty(c, "delimiter", delimiter);
		}

		// The selected rows' valueColumn, joined by the delimiter; null when none is selected.
		public string GetControlString(Control c)
		{
			DataGridView grid = (DataGridView)c;
			if (grid.SelectedRows.Count == 0)
			{
				return null;
			}
			// With no delimiter set, Join gets a null separator and runs the values together.
			// Example: valueColumn values "Web" and "Archive" with delimiter ";" give
			// "Web;Archive", in SelectedRows order.
			object column, delimiter;
			mControlProperties.TryGetValue(c.Name + ".valueColumn", out column);
			mControlProperties.TryGetValue(c.Name + ".delimiter", out delimiter);
			return string.Join((string)delimiter, grid.SelectedRows.Cast<DataGridViewRow>().Select(x => x.Cells[(string)column].Value));
		}

		public void ClearList(Control c)
		{
			((DataGridView)c).Rows.Clear();
		}

		public DataGridViewRow AddRow(Control c, params object[] values)
		{
			DataGridView grid = (DataGridView)c;
			DataGridViewRow row = (DataGridViewRow)grid.RowTemplate.Clone();
			row.CreateCells(grid, values);
			grid.Rows.Add(row);
			return row;
		}

		public void UpdateColumns(Control c)
		{
			((DataGridView)c).AutoResizeColumns();
		}

		// Whether the row's first check box column is checked.
		public bool GetCheckedAt(Control c, int row)
		{
			DataGridView grid = (DataGridView)c;
			// First throws when the grid has no check box column. Convert.ToBoolean turns a null
			// value into false, so a never-set box counts as unchecked.
			DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(x => x is DataGridViewCheckBoxColumn);
			return Convert.ToBoolean(grid.Rows[row].Cells[column.Index].Value);
		}

		public int CheckedCount(Control c)
		{
			return Enumerable.Range(0, ((DataGridView)c).Rows.Count).Count(x => GetCheckedAt(c, x));
		}

		protected override void OnLoad(EventArgs e)
		{
			// Only the first load wires events; a second load of the same form would otherwise
			// attach each handler twice.
			if (!HasInit)
			{
				Wire(Controls);
			}
			InitLocalizedStrings();
			OnDialogInit(e);
			HasInit = true;
			// Null means no single control caused the refresh. It runs after OnDialogInit so it
			// sees what that filled in, and base.OnLoad comes last so Load subscribers see an
			// initialized dialog.
			OnUpdateUI(null);
			base.OnLoad(e);
		}

		protected override void OnShown(EventArgs e)
		{
			// base.OnShown raises the Shown event, so Shown subscribers run before
			// OnDialogVisible.
			base.OnShown(e);
			OnDialogVisible(e);
		}

		private void Wire(Control.ControlCollection controls)
		{
			foreach (Control c in controls)
			{
				Control control = c;
				DataGridView grid = c as DataGridView;
				if (c is Button)
				{
					c.Click += (sender, e) =>
					{
						OnControlClicked(control);
						OnUpdateUI(control);
					};
				}
				else if (grid != null)
				{
					grid.CellContentClick += (sender, e) =>
					{
						// A check box change stays pending until the cell is left; committing it
						// here makes CellValueChanged fire at once.
						if (grid.CurrentCell is DataGridViewCheckBoxCell)
						{
							grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
						}
					};
					grid.CellValueChanged += (sender, e) =>
					{
						if (!mSettingControl)
						{
							OnValueChanged(control);
							OnUpdateUI(control);
						}
					};
					grid.SelectionChanged += (sender, e) =>
					{
						OnSelectedIndexChanged(control);
						OnUpdateUI(control);
					};
				}
				// Children are wired too, so grids and buttons inside panels get the handlers.
				Wire(c.Controls);
			}
		}
	}
}
