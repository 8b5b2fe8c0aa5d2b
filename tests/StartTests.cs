using Agent.Panels;
using System.Data.SQLite;
using System.IO;
using Xunit;

namespace Agent.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void GuestModeOpensTheGuestDatabaseAndListsGuest()
        {
            Assert.True(app.Ui(() => app.Main.Visible && app.Main.Controls.Contains(LoginPanel.GetInstance())));

            app.Ui(() => app.Main.GuestLogin());

            Assert.False(app.Ui(() => LoginPanel.GetInstance().Visible));
            Assert.Equal("GUEST", app.Ui(() => app.Main.Controls.Find("cbAccount", true)[0].Text));
            string db = Settings.GetInstance().saveLocation + "\\GUEST\\data";
            Assert.True(File.Exists(db));
            using (SQLiteCommand command = new SQLiteCommand("SELECT count(*) FROM sqlite_master WHERE name IN ('extra','pens','notes','pages','strokes')", app.Main.command.Connection))
            {
                Assert.Equal(5L, command.ExecuteScalar());
            }
        }
    }
}
