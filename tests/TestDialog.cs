using System.Linq;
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

		public Control Button(string name)
		{
			return Controls[name];
		}

		public object[] Column(string name)
		{
			return Grid.Rows.Cast<DataGridViewRow>().Select(x => x.Cells[name].Value).ToArray();
		}

		public DataGridViewRow Row(string destination)
		{
			return Grid.Rows.Cast<DataGridViewRow>().First(x => (string)x.Cells["Destination"].Value == destination);
		}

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
