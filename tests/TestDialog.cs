/*
 * Exposes the publishing dialog's grid and protected upload steps to tests, with helpers that find
 * rows by destination name and click check boxes.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TELTATRO.CatapultPublishingKit;

namespace TELTATRO.Tests
{
	// The dialog with its protected steps and controls reachable.
	public class TestDialog : PublishingDialog
	{
		public DataGridView Grid
		{
			get { return (DataGridView)Controls["mDestinations"]; }
		}

		public object[] Column(string name)
		{
			return Grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[name].Value).ToArray();
		}

		public DataGridViewRow Row(string destination)
		{
			// First throws when no row has that destination.
			return Grid.Rows.Cast<DataGridViewRow>().First(x => (string)x.Cells["Destination"].Value == destination);
		}

		// Clicks a check box as the user does.
		public void Click(string destination, string column)
		{
			DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)Row(destination).Cells[column];
			Grid.CurrentCell = cell;
			Grid.BeginEdit(false);
			cell.EditingCellFormattedValue = !(bool)cell.EditingCellFormattedValue;
			// OnCellContentClick is protected, so reflection raises it; Dialog's handler then
			// commits the edit and CellValueChanged fires as for a real click.
			typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Grid, new object[] { new DataGridViewCellEventArgs(cell.ColumnIndex, cell.RowIndex) });
		}

		/// <summary>
		/// new hides the protected base method with a public one that forwards to it.
		/// </summary>
		public new bool UploadTo(int row)
		{
			return base.UploadTo(row);
		}

		public new void StartUpload()
		{
			base.StartUpload();
		}
	}
}
