/*
 * Tests the data layer against its real dependencies: the password encoding, a login and a query
 * that must surface the SqlClient error, and the error log file. Only the log test writes
 * anything. It counts the file's lines before and after.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using GARLADOR.BLL;
using GARLADOR.Utils;
using Xunit;

namespace GARLADOR.Tests
{
    public class DataLayerTests
    {
        [Fact]
        public void Password_is_sent_in_one_fixed_form()
        {
            // The encoding must give the same result each time, must tell case apart, and must not
            // return the plain text, so a stored value can match what login sends.
            Assert.Equal(Encrypt.encryptPassword("admin"), Encrypt.encryptPassword("admin"));
            Assert.NotEqual(Encrypt.encryptPassword("admin"), Encrypt.encryptPassword("Admin"));
            Assert.NotEqual("admin", Encrypt.encryptPassword("admin"));
        }

        [Fact]
        public void Login_reaches_the_database_named_by_the_encoded_DSN_and_reports_its_failure()
        {
            // The test configuration's DSN points at a port where no server listens, so the
            // SqlClient error comes back to the login screen, which shows its message.
            Assert.Throws<SqlException>(() => new Admins().Auth("1", "admin"));
            Assert.Throws<SqlException>(() => DB.GetData("select 1"));
        }

        [Fact]
        public void Errors_are_logged_one_line_each()
        {
            string log = GARLADOR.DAL.Errorlog.LogFile;
            // A log file that does not exist yet counts as zero lines. The trace holds a newline,
            // yet exactly one line must be added.
            long before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;

            Errorlog.WriteError("Patient", "btnSave_Click", "Invalid zip", "at Patient.Save()" + Environment.NewLine + "at Patient.btnSave_Click()");

            string[] lines = File.ReadAllLines(log);
            Assert.Equal(before + 1, lines.Length);
            Assert.Contains("Patient\tbtnSave_Click\tInvalid zip", lines[lines.Length - 1]);
            Assert.Equal("Invalid zip", Errorlog.CreateDS(new Exception("Invalid zip")).Tables["Error"].Rows[0]["ErrorMessage"]);
        }
    }
}
