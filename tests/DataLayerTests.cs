/*
 * Calls OVIDDataTableRepository.Instance directly on the shared BackEnd fixture to check sign-on
 * and how replies become a DataTable, a string or JSON. In a table reply the first line names the
 * columns, each with a type prefix that is removed, so T00030NAME becomes NAME. Parameters are
 * trimmed and upper-cased before sending. Error replies beginning with -1 become a one-row error
 * table for table calls but stay raw text for string calls.
 */
using System.Collections.Generic;
using ClinSchd.Infrastructure.Models;
using Xunit;

namespace ClinSchd.Tests
{
    /// <summary>
    /// The data layer (OVIDDataTableRepository over the broker client) against the server
    /// stand-in.
    /// </summary>
    [Collection("Back end")]
    public class DataLayerTests
    {
        private readonly BackEnd _backEnd;

        public DataLayerTests(BackEnd backEnd)
        {
            _backEnd = backEnd;
        }

        [Fact]
        public void SignOnRefusesWrongCodesAndAcceptsGoodOnes()
        {
            // The fixture tried wrong codes and then the right ones during its setup. These checks
            // read that outcome, and the signed-on user ID must equal the fixture's Duz.
            Assert.False(_backEnd.WrongCodesAccepted);
            Assert.Contains("Not a valid ACCESS CODE/VERIFY CODE pair", _backEnd.WrongCodesMessage);
            Assert.True(_backEnd.SignedOn);
            Assert.Equal(BackEnd.Duz, OVIDDataTableRepository.Instance.UserID);

            // A later sign-in checks its codes again instead of reusing the open connection.
            string message;
            Assert.False(OVIDDataTableRepository.Instance.LoginUser(BackEnd.AccessCode, "WRONG", out message));
            Assert.True(OVIDDataTableRepository.Instance.LoginUser(BackEnd.AccessCode, BackEnd.VerifyCode, out message));
        }

        [Fact]
        public void TableReplyBecomesDataTableWithUpperCasedParameters()
        {
            _backEnd.Reply("SDEC CLINSET", BackEnd.Table("T00030NAME^T00010IEN", "CARDIOLOGY^12", "DERMATOLOGY^31"));

            // " card " is sent as CARD, as the last check shows.
            var table = OVIDDataTableRepository.Instance.callOVIDRPC("SDEC CLINSET", new List<string> { " card " });

            Assert.Equal(new[] { "NAME", "IEN" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("31", table.Rows[1]["IEN"]);
            Assert.Equal("SDEC CLINSET^CARD", _backEnd.LastCall);
        }

        [Fact]
        public void LineReplyOfNonGenericRpcBecomesDataTable()
        {
            _backEnd.Reply("XWB GET VARIABLE VALUE", "520");
            _backEnd.Reply("ORQQPL PROBLEM", "T00030PROBLEM^T00010CODE\r\nASTHMA^J45\r\n");

            // A single-value call before it must not change how the next table call is read.
            OVIDDataTableRepository.Instance.CallVistaRpcString("XWB GET VARIABLE VALUE", new List<string> { "DUZ" });
            // The reply ends with a CRLF after its only row, and that row must still be read.
            var table = OVIDDataTableRepository.Instance.callOVIDRPC("ORQQPL PROBLEM", new List<string>());

            Assert.Equal("J45", table.Rows[0]["CODE"]);
        }

        [Fact]
        public void StringAndJsonCallsReturnTheReply()
        {
            _backEnd.Reply("SDEC VVS GET ID", "ABC-123");
            _backEnd.Reply("SDEC GET STATION ID JSON", "{\"StationId\":[\"442\"]}");

            Assert.Equal("ABC-123", OVIDDataTableRepository.Instance.CallVistaRpcString("SDEC VVS GET ID", new List<string> { "1" }));
            var json = OVIDDataTableRepository.Instance.CallVistaRpcJson("SDEC GET STATION ID JSON", new List<string>());
            // The JSON reply is parsed, so its StationId array can be indexed.
            Assert.Equal("442", (string)json["StationId"][0]);
        }

        [Fact]
        public void ErrorReplySurfacesAsErrorTableOrText()
        {
            _backEnd.Reply("SDEC ARSET", "-1^Request is locked by another user");

            // The error row splits the reply at the caret into RPCERRORID and RPCERRORTEXT.
            var table = OVIDDataTableRepository.Instance.callOVIDRPC("SDEC ARSET", new List<string> { "1" });
            Assert.Equal("Request is locked by another user", table.Rows[0]["RPCERRORTEXT"]);
            Assert.Equal("-1", table.Rows[0]["RPCERRORID"]);

            Assert.Equal("-1^Request is locked by another user",
                OVIDDataTableRepository.Instance.CallVistaRpcString("SDEC ARSET", new List<string> { "1" }));
        }
    }
}
