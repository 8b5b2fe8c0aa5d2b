/*
 * Tests the notebook catalogue kept in the datanote SQLite database, resource files unpacked from
 * a notebook's zip, and how a stroke over a printed symbol is treated. SetNoteList reruns the
 * program's private catalogue update through reflection and times it by Settings.lastUpdateDay.
 * The export test calls Agent.Util.ExportStroke on an in-memory table, without the running form's
 * database.
 */
using Agent.Models;
using System;
using System.Data.SQLite;
using System.Drawing;
using System.IO;
using System.Reflection;
using Xunit;
using static Agent.Tests.AppFixture;

namespace Agent.Tests
{
    // Job 15: the notebook catalogue (datanote), notebook resources (.nproj) and symbols on paper.
    [Collection("App")]
    public class NotebookTests
    {
        private readonly AppFixture app;

        public NotebookTests(AppFixture app)
        {
            this.app = app;
        }

        // Runs MainFrm.SetNoteList as on a new day's start (once the start's own run is over) and waits for it.
        private void SetNoteList()
        {
            // The first wait lets the start-up run finish so two runs do not overlap; clearing the
            // day then makes the private method update again, and the second wait ends once it has
            // set today's date.
            AppFixture.Wait(() => Settings.GetInstance().lastUpdateDay == DateTime.Now.ToString("yyyyMMdd"));
            app.Ui(() =>
            {
                Settings.GetInstance().lastUpdateDay = "";
                typeof(MainFrm).GetMethod("SetNoteList", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app.Main, null);
            });
            AppFixture.Wait(() => Settings.GetInstance().lastUpdateDay == DateTime.Now.ToString("yyyyMMdd"));
        }

        private object Query(SQLiteConnection connection, string sql)
        {
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                // Run through app.Ui like the other database reads here; the command is disposed
                // afterwards.
                return app.Ui(() => command.ExecuteScalar());
            }
        }

        [Fact]
        public void CatalogueIsDownloadedIntoDatanote()
        {
            SetNoteList();

            Assert.Equal("Example Note", Query(app.Main.notesCommand.Connection, "SELECT title FROM nproj WHERE id = '3.27.1'"));
            // The zip URL points at the fixture's server port, so the notebook's resources are
            // fetched from it.
            Assert.Equal("http://127.0.0.1:" + AppFixture.ServerPort + "/notebooks/3.27.1.zip", Query(app.Main.notesCommand.Connection, "SELECT zipimage FROM nproj WHERE id = '3.27.1'"));
        }

        [Fact]
        public void StrokeOverASymbolIsHandledAsSymbolAndNotStoredAsInk()
        {
            app.Ui(() => app.Main.GuestLogin());
            SetNoteList();

            // a tick on the 'kakao' symbol (330,20,70x40 points = dots x 6.72), then writing beside it
            PeldevioPen pen = InkLinkTests.ConnectPen(app, "9C:7B:D2:00:10:01", "[{\"section\":3,\"owner\":27,\"note\":1,\"page\":1,\"dots\":["
                + "{\"x\":50,\"y\":4,\"force\":300,\"time\":1000},{\"x\":52,\"y\":5,\"force\":300,\"time\":1300},{\"x\":54,\"y\":6,\"force\":300,\"time\":1600}]},"
                + "{\"section\":3,\"owner\":27,\"note\":1,\"page\":1,\"dots\":["
                + "{\"x\":10,\"y\":30,\"force\":300,\"time\":3000},{\"x\":20,\"y\":35,\"force\":300,\"time\":3300},{\"x\":30,\"y\":40,\"force\":300,\"time\":3800}]}]");
            // Symbol stroke: 50 x 6.72 = 336 and 54 x 6.72 = 362.9 points fall within 330..400,
            // and y 4 to 6 gives 26.9 to 40.3 within 20..60. The wait ends when the stroke
            // starting at x 10 is stored, with l = 10 - 0.5 = 9.5.
            AppFixture.Wait(() => (long)Query(app.Main.command.Connection, "SELECT count(*) FROM strokes WHERE bookcode = '3.27.1.1' AND l = 9.5") == 1);
            pen.Disconnect(true);

            // Only that one stroke is in the table, so the tick was not stored as ink.
            Assert.Equal(1L, Query(app.Main.command.Connection, "SELECT count(*) FROM strokes WHERE bookcode = '3.27.1.1'"));
            string folder = Settings.GetInstance().saveLocation + "\\res\\3.27.1";
            // The notebook's .nproj is unpacked into res\3.27.1, and no zip is left beside that
            // folder.
            Assert.True(File.Exists(folder + "\\3_27_1.nproj"));
            Assert.False(File.Exists(folder + ".zip"));
        }

        [Fact]
        public void SymbolPageExportDrawsStrokesOfOneAndTwoDots()
        {
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=:memory:"))
            {
                connection.Open();
                // Only the two columns read from the reader are created.
                SQLiteCommand command = new SQLiteCommand("CREATE TABLE strokes (dotcount INTEGER, dot BLOB)", connection);
                command.ExecuteNonQuery();
                command.CommandText = "INSERT INTO strokes VALUES (@count, @dot)";
                foreach (float[] xs in new[] { new float[] { 10 }, new float[] { 20, 22 } })
                {
                    Stroke stroke = new Stroke();
                    foreach (float x in xs)
                    {
                        stroke.dots.Add(new CDot(x, x));
                    }
                    command.Parameters.AddWithValue("@count", xs.Length);
                    command.Parameters.AddWithValue("@dot", stroke.GetDotBlob());
                    command.ExecuteNonQuery();
                    // Parameters are cleared so the next row's AddWithValue calls do not add a
                    // second set.
                    command.Parameters.Clear();
                }
                command.CommandText = "SELECT dotcount, dot FROM strokes";
                object rdr = command.ExecuteReader();
                // a dot is 2.293057 * 72 * 56 / 600 = 15.41 points on the page
                Bitmap image = (Bitmap)typeof(MainFrm).Assembly.GetType("Agent.Util").GetMethod("ExportStroke").Invoke(null, new object[] { Path.Combine(AppFixture.Home, "none.jpg"), rdr, new Size(100, 100), PointF.Empty, 1.0f });
                // The one-dot stroke at x = y = 10 lands near 10 x 15.41 = 154.1, so pixel (154,
                // 154) must be drawn; the two-dot stroke runs from 20 x 15.41 = 308.2 to 22 x
                // 15.41 = 339.0, and (324, 324) lies on it.
                Assert.NotEqual(Color.White.ToArgb(), image.GetPixel(154, 154).ToArgb());
                Assert.NotEqual(Color.White.ToArgb(), image.GetPixel(324, 324).ToArgb());
            }
        }

        [Fact]
        public void BrokenDatanoteIsMadeAgainWhileTheCatalogueServerIsDown()
        {
            string file = Settings.GetInstance().saveLocation + "\\datanote";
            app.StopServer();
            try
            {
                // The datanote file is overwritten with text and its -wal and -shm files deleted,
                // so no journal can bring the old content back.
                File.WriteAllText(file, "broken");
                File.Delete(file + "-wal");
                File.Delete(file + "-shm");
                SetNoteList();

                // With the server down the rebuilt catalogue is empty, and the file starts with
                // the SQLite header string again.
                Assert.Equal(0L, Query(app.Main.notesCommand.Connection, "SELECT count(*) FROM nproj"));
                Assert.StartsWith("SQLite format 3", File.ReadAllText(file));
            }
            finally
            {
                app.StartServer();
            }
        }
    }
}
