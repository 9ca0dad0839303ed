using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace PelneDor.Tests
{
    public class MainWindowTests : IClassFixture<StandIn>
    {
        [Fact]
        public void SearchListsTheSwitchesInIpOrderAndMarksSharedIps()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                Ui.Find<Button>(window, "btnSearch").PerformClick();

                DataGridViewRow[] rows = Ui.Find<DataGridView>(window, "dgvSwitches").Rows.Cast<DataGridViewRow>().ToArray();
                Assert.Equal(new[] { "127.0.0.10", "127.0.0.20", "127.0.0.20", "127.1.2.3" }, rows.Select(row => row.Cells[5].Value));
                // Row numbers are right-aligned to three characters, counted from 1.
                Assert.Equal(new[] { "  1", "  2", "  3", "  4" }, rows.Select(row => row.Cells[0].Value));
                Assert.Equal(new[] { Color.White, Color.Yellow, Color.Yellow, Color.Gray }, rows.Select(row => row.DefaultCellStyle.BackColor));
                Assert.Equal("IP is used on another device!\n", rows[1].Cells[3].ToolTipText);
            }
        }
    }
}
