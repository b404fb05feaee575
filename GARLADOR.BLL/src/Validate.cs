/*
 * Creates a Verify object each time a Validate is constructed.
 */
using System.Data.SqlClient;
using GARLADOR.Utils;

namespace GARLADOR.BLL
{
    public class Validate
    {
        long str;
        Verify objverify = new Verify();

        public Validate()
        {
        }
    }
}
